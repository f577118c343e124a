/*
 * Sets a TJD position at a fixed parameter by searching depth YQ over UC until KC is zero, then
 * turning the result through JC. Each trial builds JE from FU.SECT and EE from FU.HJCT, with the
 * depth negated and the coast flag taken from the flank.
 */
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// تابعی که کانتور پروفیل را مدل می کند
    /// </summary>
    public sealed class GJD : TJD
    {
        #region Fields (1)

        private readonly double position;

        #endregion Fields (1)

        #region Constructors (2)


        public GJD(ODD P, ActiveConicalFlank TT, double GT, double DT) : base(P, TT, GT)
        {
            position = DT;
        }

        public GJD(ODD P, ActiveConicalFlank TT, Sections GT, double DT) : base(P, TT, GT)
        {
            position = DT;
        }

        #endregion Constructors (2)

        #region Methods (4)

        // Protected Methods (1) 

        /// <summary>
        /// پر کردن موقعیت
        /// </summary>
        protected override void KU()
        {
            // Unlike some sibling classes, this KU does not call base.KU before the search.
            YRN solver = new YRN(new CRN(EvaluateAt), UC, 1E-07, 1E-10);
            solver.FU();
            JC();
        }

        // Private Methods (2) 

        private double EvaluateAt(double value, params object[] args)
        {
            YQ = value;
            FC(position);
            double result = KC;
            return result;
        }

        protected void FC(double P)
        {
            JE = FU.SECT(-YQ, P, RM == ActiveConicalFlank.Coast);
            // The normal takes the depth, flank and hand but not the stored position.
            EE = FU.HJCT(-YQ, RM == ActiveConicalFlank.Coast, OJ.YSRT);
            QZP point = JE;
            EZP normal = EE;
            RC(in point, in normal);
        }
        #endregion Methods (2)
    }
}
