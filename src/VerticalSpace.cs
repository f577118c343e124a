/*
 * Renders an empty HTML div whose CSS height is Pixels, so 12 gives height:12px.
 */
namespace CALLEMEX
{
    public class VerticalSpace : MRE
    {
        public VerticalSpace(int pixels)
        {
            Pixels = pixels;
        }

        public int Pixels { get; }

        public override string JCPT => "<div style=\"height:" + Pixels + "px\"></div>";
    }
}
