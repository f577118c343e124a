/*
 * Decides how many neighbouring tooth indices a contact search tries at a given ratio, choosing
 * between two counts fixed at construction. The forwarding constructors take the counts from the
 * feasible range, or from the pair's DXFT and UXFT at one ratio. The main constructor stores a
 * range Z pitches wide and a phase offset. CalculateNumberOfToothCombinations then folds the input
 * ratio by that range and tests it against a threshold.
 */
using CALLEMEX.MathUtility;
using System;

namespace CALLEMEX
{
    /// <summary>
    /// Calculates how many tooth combinations are checked for contact at a given ratio.
    /// </summary>
    public sealed class BUM
    {
        private readonly int m_lowerLimit;
        private readonly int m_upperLimit;
        private readonly DoubleRange m_validRange;
        private readonly int m_Z;
        private readonly double m_pitch;
        private readonly double m_threshold;
        private readonly double m_initialRatio;
        private readonly bool m_isInternal;

        public BUM(QYU parent, FTM feasibleRange)
            : this(parent, feasibleRange.ET, feasibleRange.QT, feasibleRange.RT)
        {
        }

        public BUM(QYU parent, double startRatio, double thresholdRatio, double ratio)
            : this(parent, startRatio, thresholdRatio, parent.DXFT(ratio), parent.UXFT(ratio))
        {
        }

        public BUM(QYU parent, double startRatio, double thresholdRatio, int lowerLimit, int upperLimit)
        {
            this.m_lowerLimit = lowerLimit;
            this.m_upperLimit = upperLimit;
            double endRatio = startRatio + parent.ITGT.ZBV * parent.QTGT.KTUT;
            this.m_validRange = new DoubleRange(startRatio, endRatio);
            this.m_Z = parent.ITGT.ZBV;
            this.m_pitch = parent.QTGT.KTUT;
            this.m_threshold = thresholdRatio;
            this.m_isInternal = parent.ITGT.AGY;
            // The offset starts at lowerLimit whole spans of Z pitches and is then reduced by
            // UVGT·tan(XSGT)·Z, the same term LUM uses for its circle point.
            this.m_initialRatio = this.m_Z * this.m_lowerLimit * this.m_pitch;
            this.m_initialRatio -= parent.UVGT * Math.Tan(parent.QTGT.XSGT) * this.m_Z;
        }

        /// <summary>
        /// Gets the number of tooth combinations for the given ratio.
        /// </summary>
        public int CalculateNumberOfToothCombinations(double ratio)
        {
            double wrappedRatio = this.m_validRange.Wrap(ratio);
            // turns is the number of range spreads that separate ratio from its wrapped value.
            double turns = (ratio - wrappedRatio) / this.m_validRange.Spread;
            // The ratio is moved back by that many pitches (not spreads) and shifted by the stored
            // offset before the threshold test.
            ratio = ratio - this.m_pitch * turns + this.m_initialRatio;
            // For an external gear, a shifted ratio below the threshold selects the upper count
            // and any other ratio the lower count; an internal gear reverses this through the
            // inequality with m_isInternal.
            int count = (ratio < this.m_threshold) != this.m_isInternal ? this.m_upperLimit : this.m_lowerLimit;
            return count;
        }
    }
}
