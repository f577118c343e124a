using System;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// The accuracy of a conical gear (its Quality): the AGMA quality number Q (AGMA 390.03, higher
    /// is finer) that the gear saves and the AGMA ratings take, the grade of the newer standards that
    /// stands for it (AGMA 2009 and ISO 17485: B = 17 - Q, lower is finer) and its single pitch
    /// deviation, worked out from that grade unless the user gives it.
    /// </summary>
    public class KVU
    {
        private readonly XVU gear;

        private readonly Overridable<double> singlePitchDeviation = new Overridable<double>();

        public KVU(XVU P)
        {
            gear = P;
        }

        /// <summary>
        /// AGMA quality number Q.
        /// </summary>
        public int WBDT
        {
            get => gear.AgmaQualityNumber;
            set => gear.AgmaQualityNumber = value;
        }

        public int AGMAQualityNumber
        {
            get => WBDT;
            set => WBDT = value;
        }

        public int AccuracyGradeNumber => WBDT;

        public int AccuracyGradeRange => 17 - WBDT;

        /// <summary>
        /// Single pitch deviation; its calculated value is set by the rating from AHFT.
        /// </summary>
        public Overridable<double> VCDT => singlePitchDeviation;

        /// <summary>
        /// Single pitch tolerance of the gear for its grade B (ISO 17485): the value for grade 4
        /// from the tolerance diameter and the mean normal module, growing by √2 a grade, the
        /// inverse of the grade that the rating works out from a deviation.
        /// </summary>
        public double AHFT(XVU P)
        {
            double meanNormalModule = P.CQL / P.SYO * Math.Cos(P.KDL);
            // ISO 17485: f_pt = (0.003 d_T + 0.3 m_mn + 5) um for d_T, m_mn in mm; in metres
            // (0.003 d_T + 0.3 m_mn + 0.005) mm, so a thousandth of that in metres.
            return (0.003 * P.IIUT + 0.3 * meanNormalModule + 0.005) * 1e-3 * Math.Pow(2.0, (AccuracyGradeRange - 4) / 2.0);
        }
    }
}
