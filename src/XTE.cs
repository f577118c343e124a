using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public static class XTE
    {
        // A sharp corner: an arc of no radius at the point whose tangent turns from one direction angle
        // to the other, to the left (anticlockwise, the radius a quarter turn behind the tangent) when
        // the end angle is the larger, else to the right.
        public static IZM PN(UZP corner, double startAngle, double endAngle)
        {
            double quarter = endAngle >= startAngle ? -System.Math.PI / 2.0 : System.Math.PI / 2.0;
            return new IZM(corner, 0.0, startAngle + quarter, endAngle + quarter);
        }
    }
}
