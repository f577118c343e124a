using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Maps each deviation to a roll angle limit, with the bands depending on the accuracy grade.
    /// </summary>
    [Description("Roll Angle Range Relative to Accuracy")]
    public sealed class rollAngle : NamedObject
    {
        private readonly AccuracyType accuracyType;
        private readonly List<double> deviation;

        public enum AccuracyType
        {
            [Description("ISO 6")] ISO6 = 0,
            [Description("ISO 7")] ISO7 = 1,
        }
        /// <summary>
        /// Roll Angle Accuracy Type to display in property
        /// </summary>
        [ShortName("Accuracy")]
        public override string Name
        {
            get
            {
                return JMV.ZT(accuracyType);
            }
        }
        public rollAngle(AccuracyType type, List<double> deviation)
        {
            accuracyType = type;
            // The list is kept by reference, so later changes to the caller's list show up in
            // rollAngleRange.
            this.deviation = deviation;
        }

        /// <summary>
        /// Roll Angle Options to display in property
        /// </summary>
        [NamedObjectListAttribute("Roll Angle Range")]
        public IReadOnlyList<RangeAngle> rollAngleRange
        {
            get
            {
                // Recomputed on every read; nothing is cached.
                List<double> rollAngles = rollAngleRangeValue(deviation);
                // One deviation gives a single entry with a blank name. Otherwise the first four
                // mapped values are taken in min/min, min/max, max/min, max/max order. Fewer than
                // four throws ArgumentOutOfRangeException, and any extras are ignored.
                if (deviation.Count == 1)
                {
                    return new List<RangeAngle>() { new RangeAngle(rollAngles[0], " ") };
                }
                return new List<RangeAngle>()
                {
                    new RangeAngle(rollAngles[0], "min/min"),
                    new RangeAngle(rollAngles[1], "min/max"),
                    new RangeAngle(rollAngles[2], "max/min"),
                    new RangeAngle(rollAngles[3], "max/max"),
                };
            }
        }

        /// <summary>
        /// Roll Angle deviation value to be shown in the report object
        /// </summary>
        /// <param name="combDeviation">Deviations to map to roll angles</param>
        /// <returns>A roll angle value</returns>
        private List<double> rollAngleRangeValue(List<double> combDeviation)
        {
            List<double> rollAngleValue = new List<double>();
            foreach (double deviation in combDeviation)
            {
                // Only ISO6 has its own bands; ISO7 and any other value use the default bands.
                switch (accuracyType)
                {
                    case AccuracyType.ISO6:
                        // Band edges are lower-inclusive, so a deviation of exactly 2 or 3 falls
                        // in the higher band. For ISO6, below 2 gives 1 degree, 2 up to 3 gives 2
                        // degrees, and 3 or more gives infinity. All results are in radians.
                        if (deviation < 2)
                        {
                            rollAngleValue.Add(Utility.UnitsAndMeasurements.UnitConversions.ToRadians(1));
                        }
                        else if (2 <= deviation && deviation < 3)
                        {
                            rollAngleValue.Add(Utility.UnitsAndMeasurements.UnitConversions.ToRadians(2));
                        }
                        else if (deviation >= 3)
                        {
                            // Infinity stands for an unbounded roll angle range.
                            rollAngleValue.Add(double.PositiveInfinity);
                        }
                        break;
                    default:
                        // Bands for grades other than ISO6 are 2 degrees and 3.5 degrees. For
                        // example, a deviation of 2.5 gives 3.5 * pi / 180 ≈ 0.0611 rad.
                        if (deviation < 2)
                        {
                            rollAngleValue.Add(Utility.UnitsAndMeasurements.UnitConversions.ToRadians(2));
                        }
                        else if (2 <= deviation && deviation < 3)
                        {
                            rollAngleValue.Add(Utility.UnitsAndMeasurements.UnitConversions.ToRadians(3.5));
                        }
                        else if (deviation >= 3)
                        {
                            rollAngleValue.Add(double.PositiveInfinity);
                        }
                        break;
                }
            }
            return rollAngleValue;
        }

        /// <summary>
        /// This is a roll angle class that has the information of the strings that represents as the properties of the list objects display in the property grid tables
        /// </summary>
        [Description("Roll Angle Report Object")]
        public sealed class RangeAngle : NamedObject
        {
            private readonly string rollAngleName;
            private readonly double rollAngleValue;

            public RangeAngle(double value, string name)
            {
                rollAngleValue = value;
                rollAngleName = name;
            }
            /// <summary>
            /// The roll angle value to be assigned with the Property object
            /// </summary>
            public double rollAngleValueAccess
            {
                get
                {
                    return rollAngleValue;
                }
            }
            /// <summary>
            /// The Property object name
            /// </summary>
            [ShortName("Name", Shorthand = " ")]
            public override string Name
            {
                get
                {
                    return rollAngleName;
                }
            }
        }
    }
}
