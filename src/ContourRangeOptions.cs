using System;
using System.Drawing;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// The value range that a contour plot colours, taken from the data, and how values outside
    /// it are drawn.
    /// </summary>
    public sealed class ContourRangeOptions
    {
        public enum OutOfRange
        {
            ColourOfLimit,
            Transparent
        }

        // Blue for the lowest value through cyan, green and yellow to red for the highest.
        private static readonly Color[] Gradient = { Color.Blue, Color.Cyan, Color.Lime, Color.Yellow, Color.Red };

        private double minimum = double.NaN;

        private double maximum = double.NaN;

        public GFV MeasurementBase { get; set; }

        public bool SupportsTransparency { get; set; }

        public OutOfRange ValuesBelowMinimumSetting { get; set; }

        public OutOfRange ValuesAboveMaximumSetting { get; set; }

        public bool HasSomeNonOpaqueElementsToDrawOutsideContourRange =>
            SupportsTransparency && (ValuesBelowMinimumSetting == OutOfRange.Transparent || ValuesAboveMaximumSetting == OutOfRange.Transparent);

        public void SetMinimumValueForContourAuto(double P) => minimum = P;

        public void SetMaximumValueForContourAuto(double P) => maximum = P;

        public DoubleRange ContourRange() => new DoubleRange(minimum, maximum);

        // The range in the values themselves, not as fractions of the contour range.
        public DoubleRange DenormalisedContourRange() => ContourRange();

        // Values beyond a limit whose outside values are transparent are not plotted.
        public DoubleRange ContourValueRangeThatWillBePlotted()
        {
            bool clipBelow = SupportsTransparency && ValuesBelowMinimumSetting == OutOfRange.Transparent;
            bool clipAbove = SupportsTransparency && ValuesAboveMaximumSetting == OutOfRange.Transparent;
            return new DoubleRange(clipBelow ? minimum : double.NegativeInfinity, clipAbove ? maximum : double.PositiveInfinity);
        }

        /// <summary>
        /// The colour scale over the contour range, highest value first when P is set, each colour
        /// with the opacity TT (0 to 1).
        /// </summary>
        public VVP GetColorGradientForChart(bool P, double TT)
        {
            int alpha = (int)Math.Round(255 * Math.Max(0.0, Math.Min(1.0, TT)));
            Color[] colours = Gradient.Select(c => Color.FromArgb(alpha, c)).ToArray();
            if (P)
            {
                Array.Reverse(colours);
            }
            return new VVP(ContourRange(), colours);
        }
    }
}
