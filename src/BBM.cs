using CALLEMEX.Geometry.TwoD;

namespace CALLEMEX
{
    // The style of a drawn element: its pen, its fill and whether it is stroked, filled or both.
    public class BBM
    {
        public PYM DT { get; set; }

        public DYM UT { get; set; }

        public DrawAction MT { get; set; } = DrawAction.Draw;
    }
}
