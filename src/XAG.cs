using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// This class contains all the attributes and methods for a Klingelnberg Cyclo-Palloid Hypoid Gear,
    /// inheriting from KAG (Octoid Gear). This class is meant to be used for SINGLE FLANK RATING.
    /// </summary>
    [Description("Klingelnberg Cyclo-Palloid Hypoid Gear Single Flank Rating")]
    public sealed class XAG : KAG
    {
        #region constructors

        public XAG(NAG P, CAG TT) : base(P, TT)
        {
        }
        #endregion constructors


        /// <summary>
        /// Pinion Tangential Speed
        /// </summary>
        [SFL("Tangential Speed", "V<sub>mt</sub>", MeasurementType.Speed, new UVL[] { })]
        public override double IUV
        {
            get
            {
                double result = 0;

                if (this.IKGT.VRL)
                {
                    // When VRL is set, the speed is half of QEL times TTO, e.g. 4 and 10 give 20.
                    result = this.QEL * this.TTO / 2;
                }
                else
                {
                    // Otherwise the speed comes from the mating gear's IUV scaled by cos of its
                    // KDL over cos of this gear's KDL; equal KDL values leave it unchanged.
                    result = this.FUV.SKGT.IUV * Math.Cos(FUV.SKGT.IKGT.KDL) / Math.Cos(this.IKGT.KDL);
                }

                return result;
            }
        }

        /// <summary>
        /// The back-cone distance of the pinion
        /// </summary>
        public double BUV
        {
            get
            {
                // A JBO of zero makes the divisor zero.
                double result = this.IKGT.POGT / 2 * (KWP.RT(Math.Sin(this.IKGT.WOGT)) / Math.Sin(this.PKGT.JBO));
                return result;
            }
        }
    }
}
