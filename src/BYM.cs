/*
 * Describes a circle by centre and radius and yields its outline as points.
 */
namespace CALLEMEX
{
    /// <summary>
    /// A circle.
    /// </summary>
    public class BYM : WYM
    {
        public BYM(UZP P, double TT)
        {
            Centre = P;
            Radius = TT;
        }

        public UZP Centre { get; }

        public double Radius { get; }

        public override System.Collections.Generic.IEnumerable<UZP> Outline
        {
            get
            {
                for (int i = 0; i < 72; i++)
                {
                    // Yields 72 points, 5° apart, in order of rising angle from the positive x
                    // direction; the first point is not repeated at the end.
                    double angle = 2.0 * System.Math.PI * i / 72;
                    yield return Place(new UZP(Centre.QOA + Radius * System.Math.Cos(angle), Centre.ROA + Radius * System.Math.Sin(angle)));
                }
            }
        }
    }
}
