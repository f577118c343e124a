using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    // A mounting error given by the runout, and its angle, measured on two check planes a distance apart.
    public class NND : CALLEMEXObjectBase
    {
        [BJV("IncludeMountingError")] private bool include;
        // 50 mm apart, as the first commit's gear runout sections (the shaping simulation's "Distance Between Two
        // Sections"): the axis tilts by the runouts' difference over it, which a distance of 0 leaves undefined.
        [BJV("CheckPlaneDistance")] private double checkPlaneDistance = 0.05;
        [BJV("UpperRunout")] private double upperRunout;
        [BJV("UpperRunoutAngle")] private double upperRunoutAngle;
        [BJV("LowerRunout")] private double lowerRunout;
        [BJV("LowerRunoutAngle")] private double lowerRunoutAngle;

        [SFL("Include Mounting Error")]
        public bool LTJT { get => include; set { include = value; OnChanged(); } }

        [SFL("Distance Between Check Planes", MeasurementType.Length)]
        public double VTJT { get => checkPlaneDistance; set { checkPlaneDistance = value; OnChanged(); } }

        [SFL("Runout At Upper Check Plane", MeasurementType.LengthShort)]
        public double ITJT { get => upperRunout; set { upperRunout = value; OnChanged(); } }

        [SFL("Angle Of Runout At Upper Check Plane", MeasurementType.Angle)]
        public double NTJT { get => upperRunoutAngle; set { upperRunoutAngle = value; OnChanged(); } }

        [SFL("Runout At Lower Check Plane", MeasurementType.LengthShort)]
        public double PTJT { get => lowerRunout; set { lowerRunout = value; OnChanged(); } }

        [SFL("Angle Of Runout At Lower Check Plane", MeasurementType.Angle)]
        public double OTJT { get => lowerRunoutAngle; set { lowerRunoutAngle = value; OnChanged(); } }
    }
}
