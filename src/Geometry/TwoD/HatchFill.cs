using System.Drawing.Drawing2D;

namespace CALLEMEX.Geometry.TwoD
{
    /// <summary>
    /// A fill of a hatch pattern at an opacity from 0 to 1.
    /// </summary>
    public class HatchFill : DYM
    {
        public HatchFill(HatchStyle pattern)
        {
            Pattern = pattern;
        }

        public HatchStyle Pattern { get; }

        public double Opacity { get; set; } = 1.0;
    }
}
