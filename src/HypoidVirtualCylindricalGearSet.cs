using System;
using System.ComponentModel;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Class with calculations for ISO 10300 Method B1 Virtual Cylindrical Gear Set.
    /// </summary>
    [Description("Hypoid Virtual Cylindrical Gear Set ISO 10300 Method B1")]
    public sealed class HypoidVirtualCylindricalGearSet : BaseCalculatorVirtualCylindricalGearSet
    {
        public HypoidVirtualCylindricalGearSet(QAU P, bool TT, double GT) : base(P, TT, GT)
        {
        }

        protected override double Backlash
        {
            get
            {
                double halfAngle = WheelData.AngularPitch / 2;
                // The denominator tends to zero as tan(Pressure_Angle)·tan(halfAngle) approaches
                // 1, and the result then grows without bound.
                double backlash = (Mean_Diameter / Math.Cos(halfAngle) - Addendum * Math.Cos(VirtualPinion.Tip_Pressure_Angle) * Math.Tan(halfAngle))
                    / (1 - Math.Tan(Pressure_Angle) * Math.Tan(halfAngle));
                return backlash;
            }
        }

        /// <summary>
        /// Pinion tooth count times tooth thickness over mean diameter; zero mean diameter divides
        /// by zero.
        /// </summary>
        protected override double Effective_Face_Width => PinionData.NumberOfTeeth * Tooth_Thickness / Mean_Diameter;
    }
}
