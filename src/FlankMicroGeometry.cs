using System.Xml;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    // The micro geometry of one flank (CCG) under the names the readable modifications use.
    public abstract class FlankMicroGeometry : CCG
    {
        protected FlankMicroGeometry(TKG parentGear) : base(parentGear)
        {
        }

        protected FlankMicroGeometry(XmlElement element, TKG parentGear) : base(element, parentGear)
        {
        }

        public TKG Gear => RIV;

        // The flank that the modifications read their sense from: a profile runs from the root
        // form (0) to the tip form (1) on either flank, as the gear's mirror copy of a flank keeps
        // its profile modification unchanged (JQM).
        public FlankMicroGeometry Flank => this;

        public double DirectionFactor => 1;

        public string SummaryText => CGV;

        public MicroGeometryInputTypes InputType
        {
            get => IGV;
            set => IGV = value;
        }

        public MeasurementType ProfileMeasurementType => GGV.Type;

        public string ProfileMeasurementTitle => DGV;

        // The profile measurement at a roll parameter.
        public double ConvertFromProfileFactor(double factor) => HGV(factor);

        // The roll parameter of a profile measurement, found by bisection between tip and root.
        public double ConvertToProfileFactor(double value)
        {
            double low = 0, high = 1;
            bool rising = HGV(high) >= HGV(low);
            for (int i = 0; i < 60; i++)
            {
                double middle = (low + high) / 2;
                if (HGV(middle) < value == rising)
                    low = middle;
                else
                    high = middle;
            }
            return (low + high) / 2;
        }
    }
}
