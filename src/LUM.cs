using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using System;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// A class used to calculate the point of intersection between the involutes contained
    /// by a given tips course with the path of contact.
    /// </summary>
    public sealed class LUM
    {
        private readonly bool m_leftActive;
        private readonly double m_P;
        private readonly double m_Q;
        private readonly DoubleRange m_validRange;
        private readonly int m_Z;
        private readonly int m_Z2;
        private readonly double m_X;
        private readonly double m_PHP;
        private readonly bool m_isExternal;
        /// <summary>
        /// Uses the feasible range's QT as the low bound and ET as the high bound.
        /// </summary>
        public LUM(QYU design, DZU toothB, CylindricalFlanks flanks, FTM feasibleRange)
            : this(design, toothB, flanks, feasibleRange.QT, feasibleRange.ET)
        {
        }
        public LUM(QYU design, DZU toothB, CylindricalFlanks flanks, double lowRatio, double highRatio)
        {
            // The left line end is active when gear A's hand flag matches whether the left flank
            // was requested.
            this.m_leftActive = design.ITGT.EBO == (flanks == CylindricalFlanks.Left);
            this.m_P = design.UVGT;
            this.m_Z = design.ITGT.ZBV;
            this.m_Z2 = toothB.ZBV;
            // Offset between the two ends of the contact line, proportional to the tan of the
            // angle, P and tooth count Z.
            this.m_Q = -this.m_P * Math.Tan(design.QTGT.XSGT) * this.m_Z;
            this.m_validRange = new DoubleRange(lowRatio, highRatio);
            this.m_PHP = design.BCFT(design.TDUT);
            // Successive teeth are shifted by Z times the tooth pitch along the line.
            this.m_X = this.m_Z * toothB.KTUT;
            this.m_isExternal = toothB == design.ITGT;
        }


        /// <summary>
        /// Calculates the contact points between two teeth rigid body teeth.
        /// </summary>
        /// <param name="ratio">The current ratio. Used to calculate the rolling angle of the involute.</param>
        /// <param name="j">The tooth index relative to the angular location of the involutes.</param>
        public EBM CalculateContactPoints(double ratio, int j)
        {
            // Tooth j is found by shifting the ratio by j whole tooth steps.
            double y = ratio + (j * m_X);
            var pointOnLine = new UZP(m_leftActive ? m_P : 0.0, y);
            var pointOnCircle = new UZP(m_leftActive ? 0.0 : m_P, y + m_Q);
            var contactLine = new EBM(pointOnLine, pointOnCircle);

            // Null when the whole segment lies beyond the valid range, so callers must handle null
            // lines.
            if (pointOnLine.ROA > m_validRange.Max && pointOnCircle.ROA > m_validRange.Max)
                return null;

            if (pointOnLine.ROA < m_validRange.Min && pointOnCircle.ROA < m_validRange.Min)
                return null;

            // Clips the line to the valid range before any remapping, so the internal transform
            // below sees only the in-range part.
            contactLine.SE(m_validRange.Max);
            contactLine.HJ(m_validRange.Min);
            // For the other gear of the pair, both ends are remapped through Z2 and the pitch
            // value so the result is in that gear's terms.
            if (m_isExternal == false)
            {
                contactLine.IM(new UZP(contactLine.FM().QOA, m_Z2 * (m_PHP - m_Z * contactLine.FM().ROA)));
                contactLine.PM(new UZP(contactLine.AM().QOA, m_Z2 * (m_PHP - m_Z * contactLine.AM().ROA)));
            }
            return contactLine;
        }
    }
}
