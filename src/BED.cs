using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// تابعی که کانتور پروفیل را مدل می کند 
    /// این تابع با وابستگی به عرض و نقطه ای از نقاط اندازه گیری مقادیر را بر می گرداند
    /// </summary>
    public sealed class BED : TJD
    {
        #region Fields (1)

        private readonly double position;

        #endregion Fields (1)

        #region Constructors (2)


        public BED(ODD P, ActiveConicalFlank TT, double GT, double DT) : base(P, TT, GT)
        {
            position = DT;
        }

        public BED(ODD P, ActiveConicalFlank TT, Sections GT, double DT) : base(P, TT, GT)
        {
            position = DT;
        }

        #endregion Constructors (2)

        #region Methods (6)

        // Protected Methods (1) 

        /// <summary>
        /// پر کردن موقعیت
        /// </summary>
        protected override void KU()
        {
            // Base setup runs first, then a search over depth within UC for the point where KC,
            // the section measurement, is zero.
            base.KU();
            // حل پارامتری
            YRN solver = new YRN(new CRN(EvaluateAt), UC, 1E-07, 1E-10);
            solver.FU();
            // The solved point and normal are put into the output frame through HOMT.
            JC();
        }

        // Private Methods (3) 

        private double EvaluateAt(double value, params object[] args)
        {
            YQ = value;
            NK(position);
            double result = KC;
            return result;
        }


        /// <summary>
        /// داده بردار و بردار واحد
        /// </summary>
        protected void NK(double P)
        {
            // Depth is passed negated. The position comes from the constructor, and the Coast flag
            // picks the flank.
            JE = GC.YECT(-YQ, P, RM == ActiveConicalFlank.Coast);
            EE = GC.ZECT(-YQ, P, RM == ActiveConicalFlank.Coast, OJ.YSRT);
            QZP point = JE;
            EZP normal = EE;
            RC(in point, in normal);
        }
        #endregion Methods (3)
    }
}
