/*
 * Plot options with their defaults: a y-axis title and measurement, a profile measurement type, a
 * micro-geometry convention, a measurement system, two counts of 20 and several flags. GWXT and
 * MWXT are aliases of the y-axis title and measurement.
 */
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public class YDM
    {
        /// <summary>
        /// Both static instances are single shared objects with public setters, so a change made
        /// through one is seen everywhere it is used.
        /// </summary>
        public static YDM LYY { get; } = new YDM();

        public static YDM PlungingPolynomial { get; } = new YDM { YAxisTitle = "Plunging Polynomial", YAxisMeasurement = SCV.SD };

        public string YAxisTitle { get; set; } = "Relief";

        public GFV YAxisMeasurement { get; set; } = SCV.VU;

        public string GWXT { get => YAxisTitle; set => YAxisTitle = value; }

        public GFV MWXT { get => YAxisMeasurement; set => YAxisMeasurement = value; }

        /// <summary>
        /// Not linked to YAxisTitle; the two only start with the same text, and UGV likewise only
        /// starts equal to YAxisMeasurement.
        /// </summary>
        public string DWXT { get; set; } = "Relief";

        public GFV UGV { get; set; } = SCV.VU;

        public CylindricalGearProfileMeasurementType EWXT { get; set; } = CylindricalGearProfileMeasurementType.Diameter;

        public MicroGeometryConvention XWXT { get; set; } = MicroGeometryConvention.Material;

        public MeasurementSystem JWXT { get; set; } = MeasurementSystem.Metric;

        public CALLEMEX.Gears.QualityGradeTypes VZTT { get; set; }

        public int WWXT { get; set; } = 20;

        public int SLXT { get; set; } = 20;

        public bool VWXT { get; set; }

        public bool LWXT { get; set; }

        public bool FWXT { get; set; }

        public bool HWXT { get; set; }

        public bool NWXT { get; set; }

        public bool PHFT { get; set; } = true;
    }
}
