using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    // The mounting error of the cutter: the runout of its axis and the axial runout of its face.
    [Description("Cutter Mounting Error")]
    public sealed class FND : NND
    {
        [BJV("IncludeAxialRunout")] private bool includeAxialRunout;
        [BJV("AxialRunout")] private double axialRunout;
        [BJV("AxialRunoutAngle")] private double axialRunoutAngle;

        [SFL("Include Axial Runout")]
        public bool HTJT { get => includeAxialRunout; set { includeAxialRunout = value; OnChanged(); } }

        [SFL("Axial Runout", MeasurementType.LengthShort)]
        public double BHJT { get => axialRunout; set { axialRunout = value; OnChanged(); } }

        [SFL("Angle Of Axial Runout", MeasurementType.Angle)]
        public double ZHJT { get => axialRunoutAngle; set { axialRunoutAngle = value; OnChanged(); } }

        // Whether the runout of the axis is applied.
        public bool SHJT => LTJT;
    }
}
