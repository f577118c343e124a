/*
 * Sets one profile position for a KDD design. It places (VQL, 0, 0) through JZP.JT with the given
 * factor and LQUG with WPMT, takes ZVOT signed by hand as EE, and passes the object to
 * design.ZPMT.HG.
 */
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// تابعی که کانتور پروفیل را مدل می کند
    /// </summary>
    public sealed class YED : QED
    {
        #region Fields (2) 

        private readonly KDD design;
        private readonly double factor;

        #endregion Fields 

        #region Constructors (1) 

        /// <summary>
        /// سازنده
        /// </summary>
        public YED(KDD P, double TT)
            : base(P.ZRGT)
        {
            design = P;
            factor = TT;
        }

        #endregion Constructors 

        #region Properties (2) 

        public override HNU FU
        {
            get { return design.MQL; }
        }

        public KDD VQ
        {
            get { return design; }
        }

        /// <summary>
        /// پر کردن موقعیت
        /// </summary>
        protected override void KU()
        {
            JE = JZP.JT(new QZP(design.VQL, 0d, 0d), factor).LQUG(design.WPMT);
            // Left hand gives +1 and any other hand gives -1, so EE is ZVOT or its reverse.
            int h = design.GAGT.YSRT == Hand.Left ? 1 : -1;
            {
                EE = EZP.SOIT(h, EZP.ZVOT);
                design.ZPMT.HG(this);
            }
        }
        #endregion Methods 
    }
}
