using System;
using System.Runtime.InteropServices;

namespace CALLEMEX {
    /// <summary>
    /// Immutable record of one rack-profile position: the minimum distance to the datum point, a
    /// point on the profile, the profile offset and a second point that ToString reports as Point.
    /// </summary>
    public sealed class WGM {
        #region Fields.

        /// <summary>
        ///     Smallest distance from the datum point to the rack profile.
        /// </summary>
        private readonly double l_CorMin;

        /// <summary>
        /// Point located on the rack profile.
        /// </summary>
        private readonly QZP m_RollPoint;

        /// <summary>
        /// Point located on the rack profile.
        /// </summary>
        private readonly QZP m_RackPoint;

        /// <summary>
        /// Offset of the rack profile.
        ///</summary>
        private readonly double m_BoreOffset;
        #endregion

        /// <summary>
        /// Both points come in by read-only reference and are copied into readonly fields, so the
        /// instance keeps its own values.
        /// </summary>
        public WGM(double i_corMin, [In] [CEG] ref QZP i_RackPoint, double i_boreOffset, [In] [CEG] ref QZP RollPoint) {
            l_CorMin = i_corMin;
            m_RollPoint = RollPoint;
            m_RackPoint = i_RackPoint;
            m_BoreOffset = i_boreOffset;
        }

        /// <summary>
        ///     Minimum Z coordinate(distance between the datum point and rack profile).
        /// </summary>
        public double UT => l_CorMin;

        /// <summary>
        /// Point located on the rack profile.
        /// </summary>
        public QZP MT => m_RollPoint;

        /// <summary>
        /// Point located on the rack profile.
        /// </summary>
        public QZP ET => m_RackPoint;

        /// <summary>
        /// Offset of the rack profile.
        /// </summary>
        public double JT => m_BoreOffset;

        /// <summary>
        /// The offset is printed as Modification and the roll point as Point; the rack point is
        /// left out of the text.
        /// </summary>
        public override String ToString() {
            return String.Format("Z:{0} Modification:{1} Point:{2}", UT, JT, MT);
        }
    }

    /// <summary>
    /// Rack-profile position that also stores a roll angle; unlike the other holder, its offset
    /// stays writable after construction.
    /// </summary>
    public sealed class YGM {
        /// <summary>
        /// Distance from the datum point to the current position of the rack profile.
        /// </summary>
        private readonly double l_corMin;

        /// <summary>
        ///     Point located on the rack profile.
        /// </summary>
        private readonly QZP m_rollPoint;

        /// <summary>
        ///     Point located on the rack profile.
        /// </summary>
        private readonly QZP m_rackPoint;

        /// <summary>
        /// Roll angle.
        /// </summary>
        private readonly double m_rollAngle;

        /// <summary>
        /// Not readonly, because QT can overwrite the offset after construction.
        /// </summary>
        private double m_boreOffset;

        public YGM(double i_corMin, in QZP i_rackPoint, double i_boreOffset, double i_rollAngle, in QZP i_rollPoint) {
            l_corMin = i_corMin;
            m_rollPoint = i_rollPoint;
            m_rackPoint = i_rackPoint;

            m_boreOffset = i_boreOffset;
            m_rollAngle = i_rollAngle;
        }

        /// <summary>
        /// Distance from the datum point to the current position of the rack profile.
        /// </summary>
        public double MT => l_corMin;

        /// <summary>
        /// Point located on the rack profile.
        /// </summary>
        public QZP ET => m_rollPoint;

        /// <summary>
        /// Point located on the rack profile.
        /// </summary>
        public QZP JT => m_rackPoint;

        /// <summary>
        /// Origin to the rack profile offset.
        /// </summary>
        public double QT {
            get { return m_boreOffset; }
            set { m_boreOffset = value; }
        }

        /// <summary>
        /// Roll angle.
        /// </summary>
        public double RT => m_rollAngle;

        /// <summary>
        /// Angle of the rack profile.
        /// </summary>
        public double KT {
            // JT is copied into a local because JZP.YT takes its argument by reference and a
            // property result cannot be passed that way.
            get {
                var tmpP = JT;
                return JZP.YT(ref tmpP);
            }
        }

        /// <summary>
        /// The offset QT is printed as Modification and the roll point ET as Point; the rack point
        /// JT is left out of the text.
        /// </summary>
        public override String ToString() {
            return String.Format("Z:{0} Modification:{1} Point:{2} RollAngle:{3}",
                                 MT, QT, ET, RT);
        }
    }
}
