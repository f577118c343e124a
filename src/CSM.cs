using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // The Catmull-Rom spline piece from the second point (t = 0) to the third (t = 1), with the
    // first and fourth points setting the tangents at its ends.
    public class CSM : ETE
    {
        private readonly UZP p0, p1, p2, p3;

        public CSM(UZP P, UZP TT, UZP GT, UZP DT)
        {
            p0 = P;
            p1 = TT;
            p2 = GT;
            p3 = DT;
        }

        public override DoubleRange TRange => new DoubleRange(0.0, 1.0);

        public override UZP VQ(double t) => Derivative(t, 0);

        // The curvature vector (second derivative) at the parameter: its callers' edge limits are where it turns
        // horizontal at the tip end (past the maximum blade control distance the edge sags below the tip line)
        // and along the blade at the blade end (past the maximum tip control distance it bulges past the blade,
        // a protuberance); the tangent there is set by one control point alone, whatever the other's distance.
        public new UZP YQ(double t) => Derivative(t, 2);

        protected internal override UZP Derivative(double t, int order) =>
            new UZP(Component(p0.QOA, p1.QOA, p2.QOA, p3.QOA, t, order), Component(p0.ROA, p1.ROA, p2.ROA, p3.ROA, t, order));

        private static double Component(double a, double b, double c, double d, double t, int order)
        {
            double c1 = 0.5 * (c - a), c2 = 0.5 * (2.0 * a - 5.0 * b + 4.0 * c - d), c3 = 0.5 * (-a + 3.0 * b - 3.0 * c + d);
            switch (order)
            {
                case 0: return b + t * (c1 + t * (c2 + t * c3));
                case 1: return c1 + t * (2.0 * c2 + 3.0 * t * c3);
                case 2: return 2.0 * c2 + 6.0 * t * c3;
                case 3: return 6.0 * c3;
                default: return 0.0;
            }
        }
    }
}
