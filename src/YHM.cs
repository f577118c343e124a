/*
 * Profile whose fraction NT is 1 - 3 KWP.RT(P) + 2 KWP.KT(P) below P = 1 and zero from 1 on, where
 * OT gives the core value LT.
 */
namespace CALLEMEX
{
    public sealed class YHM : VHM
    {
        public YHM(double P, double TT, double GT)
            : base(P, TT, GT)
        {
        }

        public override double NT(double P)
        {
            // Written as !(P < 1), so NaN also returns 0.
            if (!(P < 1))
            {
                return 0;
            }
            return 1 - 3 * KWP.RT(P) + 2 * KWP.KT(P);
        }

        public override double OT(double P)
        {
            return BT(P);
        }
    }
}
