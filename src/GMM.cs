/*
 * Derives two ranges from a parent design: GT is symmetric about zero, and DT runs from a lower
 * pitch bound to a point part-way towards the upper bound.
 */
using CALLEMEX.MathUtility;
using System;
using System.Linq;

namespace CALLEMEX
{
    public sealed class GMM
    {
        private readonly DoubleRange m_clocation;

        private readonly KGM m_parentDesigns;

        /// <summary>
        /// Without explicit pitch bounds, DT falls back to bounds from the parent design.
        /// </summary>
        public GMM(KGM parentDesign, DoubleRange pitchDims = null)
        {
            this.m_parentDesigns = parentDesign;
            this.m_clocation = pitchDims;
        }

        public DoubleRange GT
        {
            get
            {
                // The half-width is half of JRV less the smaller of 5% of JRV and UBO; for JRV 40
                // and UBO 1 that is 20 − 1 = 19, giving −19 to 19.
                double val = m_parentDesigns.JRV / 2d - Math.Min(m_parentDesigns.JRV * 0.05, m_parentDesigns.UBO);

                return new DoubleRange(-val, val);
            }
        }

        public DoubleRange DT
        {
            get
            {
                DoubleRange pitchDiam;
                if (m_clocation == null)
                {
                    pitchDiam = new DoubleRange(m_parentDesigns.QWO / 2d, m_parentDesigns.LOV);
                }
                else
                {
                    pitchDiam = m_clocation;
                }

                double val1 = CGM.MD(m_parentDesigns, pitchDiam.Min);
                // The upper end is placed 92% of the way from Min to Max in CGM.MD terms and then
                // passed through CGM.CD, so DT.Max follows from the MD values rather than from the
                // raw bounds.
                double val2 = 0.92 * (CGM.MD(m_parentDesigns, pitchDiam.Max) - val1);

                return new DoubleRange(pitchDiam.Min, CGM.CD(m_parentDesigns, val2 + val1));
            }
        }
    }
}
