/*
 * Represents a tooth surface built from four point lists, which are copied once at construction,
 * and lets callers swap two behaviours by assigning delegates. A range query uses the range
 * delegate when one is set. Otherwise it takes the range of JZP.YT over the face-line points in
 * detail mode, or over the head-plane points. A point lookup returns the base result unless a
 * correction delegate exists and that result misses the requested values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX {
    /// <summary>
    ///     Specified tooth surface.
    /// </summary>
    [ Description("Specified Tooth Surface") ]
    public sealed class BGM : XDM {
        public BGM(IEnumerable<QZP> profile, IEnumerable<QZP> allProfile, IEnumerable<QZP> faceLine, IEnumerable<QZP> headPlane) {
            // ToList enumerates each input sequence once, so later changes to the caller's sources
            // are not seen here.
            m_profile = profile.ToList();
            m_allProfile = allProfile.ToList();
            m_faceLine = faceLine.ToList();
            m_headPlane = headPlane.ToList();
        }
        /// <summary>
        /// Function that supplies a corrected point when the computed point does not match the requested parameters.
        /// </summary>
        public Func<Double, Double, Boolean, QZP> PVXT {
            get { return m_correctionFunc; }
            set { m_correctionFunc = value; }
        }

        /// <summary>
        /// Function that supplies the range of the parameter.
        /// </summary>
        public Func<Double, Boolean, DoubleRange> NVXT {
            get { return m_rangeFunc; }
            set { m_rangeFunc = value; }
        }

        protected override DoubleRange SFL(double i_value, bool i_detail) {
            if ( null != NVXT )
                return NVXT(i_value, i_detail);
            return i_detail ? KWP.MT(TXL.Select(z => JZP.YT(ref z))) : KWP.MT(GXL.Select(z => JZP.YT(ref z)));
        }

        public override QZP HXL(double i_line, double i_dot, Boolean i_oriented) {
            var basePoint = base.HXL(i_line, i_dot, i_oriented);
            // Because && binds tighter than ||, the base point is kept either when there is no
            // correction delegate or when both its IOA and its JZP.YT value lie within 1e-09 of
            // the request.
            if ( PVXT == null
              || Math.Abs(basePoint.IOA - i_line) < 1e-09
              && Math.Abs(JZP.YT(ref basePoint) - i_dot) < 1e-09 )
                return basePoint;
            return PVXT(i_line, i_dot, i_oriented);
        }

        public override List<QZP> DXL() { return m_profile; }
        public override List<QZP> UXL() { return m_allProfile; }

        /// <summary>
        /// The getters hand out these list instances directly, so a caller's edits change the
        /// surface's own data.
        /// </summary>
        private readonly List<QZP> m_profile, m_allProfile, m_faceLine, m_headPlane;
        public override IEnumerable<QZP> TXL => m_faceLine;
        public override IEnumerable<QZP> GXL => m_headPlane;
        private Func<Double, Double, Boolean, QZP> m_correctionFunc;
        private Func<Double, Boolean, DoubleRange> m_rangeFunc;
    }
}
