using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Gleason spiral bevel gear rating: S<sub>t</sub> = 2 T K<sub>o</sub> K<sub>s</sub> K<sub>m</sub> / (K<sub>v</sub> F D m J K<sub>x</sub>),
    /// S<sub>c</sub> = C<sub>p</sub> √(2 T C<sub>o</sub> C<sub>s</sub> C<sub>m</sub> C<sub>f</sub> / (C<sub>v</sub> F D² I)), with the dynamic factor at most 1.
    /// </summary>
    [Description("Gleason Spiral Bevel Gear Single Flank Rating")]
    public sealed class DIG : EIG
    {
        public DIG(QIG P, UIG TT) : base(P, TT) { }

        public new UIG FUV { get => (UIG)base.FUV; set => base.FUV = value; }

        /// <summary>Set by the scoring calculation for the gear's flank; read as a ratio with AWGT.</summary>
        public double FLGT { get; set; } = double.NaN;

        [SFL("Thermal Constant", "C<sub>1</sub>", MeasurementType.Number)]
        public double XWGT => SDV.XWGT;

        private double Torque => Math.Abs(PKGT.WAGT.TZO);

        private double Diameter => PKGT.WAGT.MYO;

        [SFL("Calculated Bending Stress", "S<sub>t</sub>", MeasurementType.Stress)]
        public override double MMV => 2 * Torque * OverridableBase<double>.TGUG(FUV.ZYGT) * OverridableBase<double>.TGUG(FUV.HLGT) * FUV.ZUTT
            / (OverridableBase<double>.TGUG(FUV.PUV) * PKGT.HYGT * Diameter * PKGT.GBO * LWGT * PKGT.ZBDT);

        [SFL("Calculated Contact Stress", "S<sub>c</sub>", MeasurementType.Stress)]
        public override double EMV => FUV.SYGT * Math.Sqrt(2 * Torque * OverridableBase<double>.TGUG(FUV.BYGT) * OverridableBase<double>.TGUG(PKGT.TLGT) * FUV.ZUTT * SWGT
            / (OverridableBase<double>.TGUG(FUV.PUV) * PKGT.HYGT * Diameter * Diameter * FUV.VYGT));

        [SFL("Life Factor (Bending)", "K<sub>L</sub>", MeasurementType.Number)]
        public double ZWGT => SDV.ZWGT(OKGT);

        [SFL("Life Factor (Contact)", "C<sub>L</sub>", MeasurementType.Number)]
        public double BWGT => SDV.BWGT(OKGT);

        private double TemperatureFactor => OverridableBase<double>.TGUG(FUV.UBGT);

        [SFL("Working Bending Stress", "S<sub>wt</sub>", MeasurementType.Stress)]
        public double QLGT => BBO * ZWGT / (TemperatureFactor * OverridableBase<double>.TGUG(PKGT.SBDT));

        [SFL("Working Contact Stress", "S<sub>wc</sub>", MeasurementType.Stress)]
        public double RLGT => NBO * BWGT * JMV / (TemperatureFactor * OverridableBase<double>.TGUG(PKGT.HZDT));

        public override double QMV => EMV * TemperatureFactor * OverridableBase<double>.TGUG(PKGT.HZDT) / JMV;

        public override double RMV => MMV * TemperatureFactor * OverridableBase<double>.TGUG(PKGT.SBDT);

        [SFL("Contact Safety Factor for Fatigue", "S<sub>H</sub>", MeasurementType.SafetyFactor)]
        public override double KMV => Math.Abs(RLGT / EMV);

        [SFL("Bending Safety Factor for Fatigue", "S<sub>F</sub>", MeasurementType.SafetyFactor)]
        public override double CMV => Math.Abs(QLGT / MMV);
    }
}
