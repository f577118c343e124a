using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public static class XTE
    {
        // A sharp corner: an arc of no radius at the point, turning from one direction angle to the other.
        public static IZM PN(UZP corner, double startAngle, double endAngle) => new IZM(corner, 0.0, new DoubleRange(startAngle, endAngle));
    }
}
