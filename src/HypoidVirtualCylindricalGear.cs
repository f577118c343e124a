using System;
using System.ComponentModel;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Class with calculations for ISO 10300 Method B2 Virtual Cylindrical Gear.
    /// </summary>
    [Description("Hypoid Virtual Cylindrical Gear ISO 10300 Method B2")]
    public sealed class HypoidVirtualCylindricalGear : BaseCalculatorVirtualCylindricalGear
    {
        /// <summary>
        /// These fields must be assigned before ChiAngle runs, because it reads them through the
        /// accessors below.
        /// </summary>
        readonly double Alpha_c;
        readonly double epsilon_m;
        readonly double Chi;

        public HypoidVirtualCylindricalGear(QAU P, bool TT, bool GT)
            : base(P, TT, GT)
        {
            Alpha_c = GearData.MeanSpiralAngle;
            epsilon_m = MateData.LeadAngle;
            // Computed once here, so CalcHelixAngle returns a value fixed at construction.
            Chi = ChiAngle();
        }

        private double Epsilon_m => epsilon_m;

        private double Alpha_c1 => Alpha_c;

        protected override double CalcHelixAngle() => Chi;

        [ReportedProperty("Name", new ReportOption[] { })]
        public override string Name => $"Hypoid Virtual Cylindrical { (IsPinion ? "Pinion" : "Wheel")} (ISO 10300 Method B2)";

        private double ChiAngle()
        {
            double alpha = AlphaN_m;
            double pitch = P_te_m;
            // Mixes Psi and Beta, weighted by the pressure angle against the spiral angle and the
            // pitch against the lead angle.
            double numerator = alpha * Math.Tan(Alpha_c1) * Math.Tan(Psi) + pitch * Math.Tan(Epsilon_m) * Math.Tan(Beta);
            double denominator = alpha * Math.Tan(Alpha_c1) + pitch * Math.Tan(Epsilon_m);
            // Atan2 keeps the angle defined when the denominator is zero, for example when both
            // tangent terms vanish.
            return Math.Atan2(numerator, denominator);
        }

        /// <summary>
        /// Virtual Cylindrical Gear, Number of Teeth
        /// </summary>
        protected override double Nc_m => ((HypoidGearDoubleHelical)VirtualGear).Nc_m;
    }
}
