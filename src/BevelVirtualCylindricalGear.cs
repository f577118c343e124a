using System.ComponentModel;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Class with calculations for ISO 10300 Method B2 Virtual Cylindrical Gear.
    /// </summary>
    [Description("Bevel Virtual Cylindrical Gear ISO 10300 Method B2")]
    public sealed class BevelVirtualCylindricalGear : BaseCalculatorVirtualCylindricalGear
    {
        /// <summary>
        /// Set once at construction, so a pressure angle assigned to the gear afterwards does not
        /// switch this object between the gear's own values and the base calculation.
        /// </summary>
        readonly bool IsSetPressureAngle;

        public BevelVirtualCylindricalGear(XOU P, bool TT, bool GT)
            : base(P, TT, GT)
        {
            // Zero means no pressure angle was given; any nonzero value, including a negative one,
            // selects the gear's own mean-point values.
            IsSetPressureAngle = P.PressureAngleForValidation != 0;
        }

        /// <summary>
        /// The associated bevel gear (wheel) instance.
        /// </summary>
        protected XOU BevelWheel => (XOU)calcGear;

        protected override double CalcHelixAngle() => Beta;

        [ReportedProperty("Name", new ReportOption[] { })]
        public override string Name => $"Bevel Virtual Cylindrical { (IsPinion ? "Pinion" : "Wheel")} (ISO 10300 Method B2)";

        /// <summary>
        /// Transverse Pressure Angle, Mean Point
        /// </summary>
        protected override double AlphaN_m
        {
            get
            {
                // When a pressure angle is set, the gear's transverse mean-point angle is returned
                // here in place of the base normal angle.
                if (IsSetPressureAngle)
                    return BevelWheel.AlphaT_m;

                return base.AlphaN_m;
            }
        }

        /// <summary>
        /// Effective Transverse Circular Pitch, Mean Point
        /// </summary>
        protected override double P_te_m
        {
            get
            {
                // The pitch is derived from AlphaN_m above, so it follows the same pressure-angle
                // switch.
                if (IsSetPressureAngle)
                    return BevelWheel.P_t_m(AlphaN_m);

                return base.P_te_m;
            }
        }

        /// <summary>
        /// Virtual Cylindrical Gear, Number of Teeth
        /// </summary>
        protected override double Nc_m => ((BevelGearDoubleHelical)VirtualGear).Nc_m;
    }
}
