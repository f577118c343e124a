using System;
using System.Drawing;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A colour scale: the value range ET spread over the colours MT.
    public class VVP
    {
        public VVP()
        {
            MT = new Color[0];
        }

        public VVP(DoubleRange range, System.Collections.Generic.IEnumerable<Color> colours)
        {
            ET = range;
            MT = System.Linq.Enumerable.ToArray(colours);
        }

        public DoubleRange ET { get; }
        public Color[] MT { get; }

        // How values below (JT) and above (QT) the range are coloured.
        public ContourRangeOptions.OutOfRange JT { get; set; }
        public ContourRangeOptions.OutOfRange QT { get; set; }

        public Color get_XT(double value)
        {
            if (MT.Length == 0 || ET == null) return Color.Empty;
            if ((value < ET.Min && JT == ContourRangeOptions.OutOfRange.Transparent) || (value > ET.Max && QT == ContourRangeOptions.OutOfRange.Transparent))
                return Color.Transparent;
            double f = ET.Spread == 0.0 ? 0.0 : ET.Normalised(value);
            int index = (int)Math.Round(Math.Max(0.0, Math.Min(1.0, f)) * (MT.Length - 1));
            return MT[index];
        }
    }
}
