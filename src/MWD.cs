/*
 * Pairs an angle in radians with the point the supplied RVM computes from it; that point is
 * computed on the first read of DT, kept in the nullable field, and reused on every later read,
 * including by ToString.
 */
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class MWD : VOM
    {
        readonly RVM P;
        QZP? TT;
        readonly double GT;

        public MWD(RVM P, double TT)
        {
            GT = TT;
            this.P = P;
        }

        public override QZP DT
        {
            get
            {
                if (!TT.HasValue)
                    TT = P.GT(UT);
                return TT.Value;
            }
        }

        public double UT { get { return GT; } }

        public override string ToString()
        {
            return $"{UnitConversions.ToDegrees(UT)} : {DT}";
        }
    }
}
