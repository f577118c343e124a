/*
 * Computes composite, pitch-variation and runout tolerances from a pitch diameter scaled by
 * CGM.CT, using a quality variant supplied at construction. Each tolerance evaluates a power
 * formula in that diameter and XU, scales it by 1e-6 and passes it through ZUM's static
 * RoundTolerance.
 */
using System;

namespace CALLEMEX
{
    public sealed class TMM : ZUM
    {
        private readonly KMM m_methodVariant;

        public TMM(JMM design, KMM methodVariant)
            : base(design)
        {
            this.m_methodVariant = methodVariant;
        }


        /// <summary>
        /// Replaces ZUM's cast of NU, so every formula here uses the variant passed in.
        /// </summary>
        internal override KMM MethodVariant
        {
            get
            {
                return m_methodVariant;
            }
        }
        double ScaledPitchDiameter
        {
            get
            {
                // FU.RBO is multiplied by CGM.CT of the design and by 1000, and every formula in
                // this class uses this value in place of ZUM's AveragePitchDiameter.
                return CGM.CT(FU) * FU.RBO * 1000d;
            }
        }
        /// <summary> Total Composite Tolerance F''i
        /// </summary>
        public double TotalCompositeToothToothDifference
        {
            get
            {
                double millMi = GetMillimicrons();
                double returnValue = RoundTolerance(millMi);
                return returnValue;
            }
        }

        double GetMillimicrons()
        {
            // Each step of XSXT below 8 multiplies the tolerance by 1.4 and each step above
            // divides by it: XSXT 10 gives 1.4^-2 ≈ 0.51, and XSXT 6 gives 1.96.
            double returnValue = (14.255d * Math.Pow(ScaledPitchDiameter, 0.238d) * Math.Pow(XU, 0.484d) * Math.Pow(1.4d, (double)(8 - MethodVariant.XSXT)));
            double millimicrons = returnValue * 0.000001d;
            return millimicrons;
        }

        /// <summary> Tooth-to-Tooth Composite Tolerance fi''
        /// </summary>
        public double ToothToothTotalCompositeElement
        {
            get
            {
                double nminternalvalue = Math.Pow(1.4d, (double)(8 - MethodVariant.FSXT));
                double returnValue = nminternalvalue;
                // The branches test FU.RBO directly. A value of exactly 20 falls into the middle
                // branch and 32 into the last, which drops the diameter term.
                if (FU.RBO < 20d)
                {
                    returnValue *= (63.923d * Math.Pow(XU, 0.48d) * Math.Pow(ScaledPitchDiameter, -0.24d));
                }
                else if (FU.RBO < 32d)
                {
                    returnValue *= (45.867d * Math.Pow(XU, 0.36d) * Math.Pow(ScaledPitchDiameter, -0.13d));
                }
                else
                {
                    returnValue *= (29.216d * Math.Pow(XU, 0.24d));
                }


                double millimicrons = returnValue * 0.000001d;
                double targetValue = RoundTolerance(millimicrons);
                return targetValue;
            }
        }


        /// <summary> adjacent pitch error Total ( Sum ) F' p
        /// </summary>
        public double PitchVariationTolerance
        {
            get
            {
                double returnValue = 0.0d;
                double commanvalue = ((5.0337d * Math.Log10(25.4d / XU)) - 0.5153d);
                double derivedEleven = 0.1477d * Math.Pow(XU, 0.15d);
                // Here the boundary is inclusive, so an RBO of exactly 20 uses the first formula;
                // commanvalue and derivedEleven depend only on XU.
                if (FU.RBO <= 20d)
                {
                    returnValue = (1.5d * (Math.Pow(513d, derivedEleven) / ScaledPitchDiameter) * Math.Pow(1.16d, 10d - commanvalue) * Math.Pow(1.4d, (double)(8 - MethodVariant.XSXT))) - (1.905 * (20d - 25.4d / XU) * ((20d * XU) - ScaledPitchDiameter));
                }
                else
                {
                    returnValue = 36.83d * Math.Pow(ScaledPitchDiameter / 25.4, derivedEleven) * Math.Pow(1.16d, 10d - commanvalue) * Math.Pow(1.4d, (double)(8 - MethodVariant.XSXT));
                }

                double millimicrons = returnValue * 0.000001d;
                double targetValue = RoundTolerance(millimicrons);
                return targetValue;
            }
        }

        /// <summary> Tooth-to-Tooth Tolerance Fi'
        /// </summary>
        public double ToothToothTolerance
        {
            get
            {
                double returnValue = GetMillimicrons2();
                double targetValue = RoundTolerance(returnValue);
                return targetValue;
            }
        }

        double GetMillimicrons2()
        {
            // Follows the same pattern as GetMillimicrons, but the per-grade factor is 1.42 and
            // the grade comes from FSXT.
            double returnValue = 7.2892d * Math.Pow(ScaledPitchDiameter, 0.177d) * Math.Pow(XU, 0.224d) * Math.Pow(1.42d, (double)(8 - MethodVariant.FSXT));
            double millimicrons = returnValue * 0.000001d;
            return millimicrons;
        }


        /// <summary> Runout Tolerance Fr
        /// </summary>
        public double RunoutTolerance
        {
            get
            {
                double ntemp = 0d;
                // The multiplier depends on PU: 21.59 below 25.4, and 25.4 from 25.4 upward. The
                // CSXT polynomial is then divided by 39.37.
                if (PU < 25.4d)
                {
                    ntemp = 21.59d;
                }
                else
                {
                    ntemp = 25.4d;
                }

                double returnValue = ntemp * ((-0.00244d * KWP.KT(MethodVariant.CSXT)) + (0.13638d * KWP.RT(MethodVariant.CSXT)) - (2.69177d * MethodVariant.CSXT) + 18.955d) / 39.37d;
                double millimicrons = returnValue * 0.000001d;
                double targetValue = RoundTolerance(millimicrons);
                return targetValue;
            }
        }
    }
}
