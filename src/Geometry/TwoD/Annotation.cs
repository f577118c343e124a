using System.Drawing;

namespace CALLEMEX.Geometry.TwoD
{
    /// <summary>
    /// A text label (ZBM) of a height, left-aligned, centred or right-aligned on its point.
    /// </summary>
    public class Annotation : ZBM
    {
        public enum Alignment
        {
            Left,
            Centre,
            Right
        }

        public Annotation(string text, UZP position, double height, Alignment alignment) : base(text, position)
        {
            LC = height;
            NC = alignment == Alignment.Left ? StringAlignment.Near : alignment == Alignment.Right ? StringAlignment.Far : StringAlignment.Center;
            OC = StringAlignment.Center;
        }
    }
}
