/*
 * Finds the width RR and depth YQ at which GT reaches a target QOA and JZP.BT radius, then turns
 * the result through JC. The misses dx and dr are combined with OJ.XRCT and OJ.ARCT into two
 * residuals. A joint search on both runs first. If it leaves RR or YQ as NaN, a nested search
 * picks a width inside each depth trial.
 */
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// تابعی که کانتور پروفیل را مدل می کند 
    /// این تابع با وابستگی به عرض و نقطه ای از نقاط اندازه گیری مقادیر را بر می گرداند
    /// </summary>
    public sealed class ZED : TJD
    {
        #region Fields (2)

        private readonly double targetRadius;
        private readonly double targetX;

        #endregion Fields (2)

        #region Constructors (1)


        public ZED(ODD P, Gears.GearDesigns.Conical.ActiveConicalFlank TT, double GT, double DT) : base(P, TT)
        {
            targetX = GT;
            targetRadius = DT;
        }

        #endregion Constructors (1)

        #region Methods (6)

        // Protected Methods (1) 

        /// <summary>
        /// پر کردن موقعیت
        /// </summary>
        protected override void KU()
        {
            SolveBoth();
            // The joint search's return value is not read, so this check relies on what its last
            // Evaluate call left in RR and YQ.
            if (double.IsNaN(RR) || double.IsNaN(YQ)) SolveSeparately();
            JC();
        }

        // Private Methods (4) 
        /// <summary>
        /// حل پارامتری 
        /// </summary>
        private void SolveBoth()
        {
            NRN solver = new NRN(new BRN(Evaluate), EC, 1E-10, 1E-06, 1E-07);
            solver.ST = 30;
            solver.LT = 0.0;
            solver.PG();
        }

        private GRN Evaluate(double P, double TT, params object[] args)
        {
            RR = P;
            YQ = TT;
            QC();

            // For example, XRCT 1 and ARCT 0 give first = dr and second = dx.
            double first = -(GT.QOA - targetX) * OJ.XRCT + (JZP.BT(GT) - targetRadius) * OJ.ARCT;
            double second = (GT.QOA - targetX) * OJ.ARCT + (JZP.BT(GT) - targetRadius) * OJ.XRCT;

            return new GRN(P, TT, first, second);
        }

        private void SolveSeparately()
        {
            // حل پارامتری 
            IRN solver = new IRN(new CRN(EvaluateDepth), UC, 1E-06, 1E-07);
            solver.FU();
        }

        private double EvaluateDepth(double value, params object[] args)
        {
            YQ = value;
            IRN solver = new IRN(new CRN(EvaluateWidth), UQ, 1E-10, 1E-07);
            // The inner search starts at the middle of UQ and zeroes the first residual; the outer
            // search zeroes the second.
            solver.QD(UQ.Middle);
            solver.FU();
            double result = (GT.QOA - targetX) * OJ.ARCT + (JZP.BT(GT) - targetRadius) * OJ.XRCT;
            return result;
        }

        private double EvaluateWidth(double value, params object[] args)
        {
            RR = value;
            QC();
            double result = -(GT.QOA - targetX) * OJ.XRCT + (JZP.BT(GT) - targetRadius) * OJ.ARCT;
            return result;
        }
        #endregion Methods (4)
    }
}
