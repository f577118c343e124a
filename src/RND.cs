/*
 * Holds the cutter head slide error: an on/off flag plus an x and a y deviation, each with the
 * length along the axis it is taken over. Every setter stores its field and then calls OnChanged,
 * with no check for an unchanged value, so any assignment raises a change.
 */
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;

namespace CALLEMEX
{
    // The tilt of the cutter head slide from the machining axis: a deviation across the axis in
    // each direction over a length along it.
    [Description("Cutter Head Slide Error")]
    public sealed class RND : CALLEMEXObjectBase
    {
        /// <summary>
        /// False until set, so by default no slide error is included.
        /// </summary>
        [BJV("IncludeSlideError")] private bool include;
        [BJV("XLength")] private double xLength;
        [BJV("XDeviation")] private double xDeviation;
        [BJV("YLength")] private double yLength;
        [BJV("YDeviation")] private double yDeviation;

        [SFL("Include Slide Error")]
        public bool OHJT { get => include; set { include = value; OnChanged(); } }

        [SFL("Length For X Deviation", MeasurementType.Length)]
        public double AHJT { get => xLength; set { xLength = value; OnChanged(); } }

        /// <summary>
        /// Measured in the short length unit, unlike its length above.
        /// </summary>
        [SFL("X Deviation", MeasurementType.LengthShort)]
        public double PHJT { get => xDeviation; set { xDeviation = value; OnChanged(); } }

        [SFL("Length For Y Deviation", MeasurementType.Length)]
        public double IHJT { get => yLength; set { yLength = value; OnChanged(); } }

        [SFL("Y Deviation", MeasurementType.LengthShort)]
        public double NHJT { get => yDeviation; set { yDeviation = value; OnChanged(); } }
    }
}
