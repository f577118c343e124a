/*
 * Collects rows of type CVG and turns them into sorted views, one position value per row, or a
 * data series for one numeric row property. AddRow appends and the list keeps insertion order
 * until SortRows sorts it in place. ResultsRows sorts a copy and leaves the stored order alone.
 * ZeroPositions and ResultsData both walk the stored list in its current order, so call SortRows
 * first if the output should be ordered. ZeroPositions reads the row value chosen by the global
 * YDM.LYY settings, and ResultsData reads the property named in a PropertyDataDescriptor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Micro Pitting Results")]
    public class MicroPittingResults
    {
        private readonly List<CVG> m_rows;

        public MicroPittingResults()
        {
            m_rows = new List<CVG>();
        }

        public List<CVG> Rows { get { return m_rows; } }

        [Browsable(false)]
		[Utility.Property.NamedObjectList("MicroPitting Results Row")]
        public IReadOnlyList<CVG> ResultsRows
        {
            get
            {
                // Builds a new sorted list with the rows' default comparison on every read, so
                // callers can't reorder or change m_rows through it.
                var rows = m_rows.OrderBy(x => x).ToList();
                return rows;
            }
        }

        public void ClearRows()
        {
            m_rows.Clear();
        }

        public double[] ZeroPositions
        {
            get
            {
                var result = new double[m_rows.Count];
                for (var i = 0; i < m_rows.Count; i++)
                {
                    var row = m_rows[i];
                    // The setting is read again for each row. RollDistance and any value not
                    // listed fall through to PSDT.
                    switch (YDM.LYY.EWXT)
                    {
                        case CylindricalGearProfileMeasurementType.Diameter:
                            result[i] = row.EEW;
                            break;
                        case CylindricalGearProfileMeasurementType.Radius:
                            result[i] = row.OXV;
                            break;
                        case CylindricalGearProfileMeasurementType.RollAngle:
                            result[i] = row.NSDT;
                            break;
						case CylindricalGearProfileMeasurementType.RollDistance:
                        default:
                            result[i] = row.PSDT;
                            break;
                    }
                }
                return result;
            }
        }

        public void AddRow(CVG row)
        {
            m_rows.Add(row);
        }

        public void SortRows()
        {
            m_rows.Sort();
        }

        public CylindricalGearProfileMeasurementResult ResultsData(PropertyDataDescriptor description)
        {
            // Uses CylindricalGearProfileMeasurement as the position basis.
            return ResultsData(description, ScuffingMeshPointMeasurement.CylindricalGearProfileMeasurement);
        }
		
        public CylindricalGearProfileMeasurementResult ResultsData(PropertyDataDescriptor description, ScuffingMeshPointMeasurement measurementType)
        {
            // The property is resolved on the first row only, so an empty list throws here, and
            // all rows are read as if they share that row's property.
            var info = PropertyDataInfo.GetPropertyDataInfo(m_rows[0], description.PropertyName);
            if (info == null) return null;
            var type = info.PropertyInfo.PropertyType;
            if (type != typeof(double) && type != typeof(int)) return null;

            GFV physicalType;
            string pointType;
            // LineOfActionParameter uses a fixed physical type and label. Every other measurement
            // type takes them from the YDM.LYY settings, with "Pinion " before the label.
            if (measurementType == ScuffingMeshPointMeasurement.LineOfActionParameter)
            {
                physicalType = SCV.VU;
                pointType = "Line Of Action Parameter";
            }
            else
            {
                physicalType = YDM.LYY.MWXT;
                pointType =  "Pinion " + YDM.LYY.GWXT;
            }
			
            var result = new CylindricalGearProfileMeasurementResult
            {
                Name = info.LocalisedName,
                PhysicalType = physicalType,
                PhysicalTypeNameIdentifier = info.Measurement,
                PointType = pointType,
                DataType = description.PropertyName
            };

            foreach (var row in m_rows)
            {
                // One point per row, in stored order; the x value comes from QHUT for the chosen
                // measurement type.
                result.AddData(row.QHUT(measurementType), Convert.ToDouble(info.GetValue(row)));
            }
		
            return result;
        }
    }
}
