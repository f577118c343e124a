using System.ComponentModel;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Class with calculations for ISO 10300 Method B1 Virtual Cylindrical Gear Set.
    /// </summary>
    [Description("Bevel Virtual Cylindrical Gear Set ISO 10300 Method B1")]
    public sealed class BevelVirtualCylindricalGearSet : BaseCalculatorVirtualCylindricalGearSet
    {
        /// <summary>
        /// Fixed in the constructor; later changes to the gear's validation pressure angle are not
        /// seen.
        /// </summary>
        readonly bool IsSetPressureAngle;

        public BevelVirtualCylindricalGearSet(XOU P, bool TT, double GT) : base(P, TT, GT)
        {
            // Only an exactly zero pressure angle falls back to the base calculations.
            IsSetPressureAngle = P.PressureAngleForValidation != 0;
        }

        /// <summary>
        /// The associated bevel gear (wheel) instance.
        /// </summary>
        protected XOU BevelWheel => (XOU)calcGear;

        /// <summary>
        /// Effective Face Width
        /// </summary>
        protected override double Effective_Face_Width => calcGear.Face_Width;

        /// <summary>
        /// Scales with mean diameter per pinion tooth, for example factor 0.05, diameter 100 and 20
        /// teeth give 0.25; zero pinion teeth divides by zero.
        /// </summary>
        protected override double Backlash => Backlash_Factor * Mean_Diameter / PinionData.NumberOfTeeth;

        /// <summary>
        /// Transverse Pressure Angle, Mean Point
        /// </summary>
        protected override double AlphaN_m
        {
            get
            {
                // Same switch as the single-gear class, so both report one mean-point pressure
                // angle for the same gear.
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
                if (IsSetPressureAngle)
                    return BevelWheel.P_t_m(AlphaN_m);

                return base.P_te_m;
            }
        }
    }
}
