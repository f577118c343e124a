using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// تابعی که کانتور پروفیل را مدل می کند 
    /// این تابع با وابستگی به عرض و نقطه ای از نقاط اندازه گیری مقادیر را بر می گرداند
    /// </summary>
    public sealed class SED : TJD
    {
        #region Constructors (2)


        public SED(ODD P, ActiveConicalFlank TT, double GT, double DT) : base(P, TT, GT)
        {
            // Width stays fixed from the constructor, so KU only has to search depth.
            RR = DT;
        }

        public SED(ODD P, ActiveConicalFlank TT, Sections GT, double DT) : base(P, TT, GT)
        {
            RR = DT;
        }

        #endregion Constructors (2)

        #region Methods (6)

        // Protected Methods (1) 
        /// <summary>
        /// پر کردن موقعیت
        /// </summary>
        protected override void KU()
        {
            //  حل پارامتری   
            YRN solver = new YRN(new CRN(EvaluateAt), UC, 1E-07, 1E-10);
            solver.FU();
            JC();
        }

        // Private Methods (3) 
        private double EvaluateAt(double value, params object[] args)
        {
            // Setting YQ before QC matters, since QC reads depth when it builds the point.
            YQ = value;
            QC();
            double result = KC;
            return result;
        }
        #endregion Methods (3)
    }
}
