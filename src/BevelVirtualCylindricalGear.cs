using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Class with calculations for ISO 10300 Method B2 Virtual Cylindrical Gear.
    /// </summary>
    [Description("Bevel Virtual Cylindrical Gear ISO 10300 Method B2")]
    public sealed class BevelVirtualCylindricalGear : DPG
    {
        public BevelVirtualCylindricalGear(XOU P, bool TT, bool GT)
            : base(P, TT, GT)
        {
        }

        /// <summary>
        /// Helix angle: the mean spiral angle, which pinion and wheel of a bevel pair share; the
        /// wheel's is taken so that both virtual gears hold the same value.
        /// </summary>
        protected override double AMV() => EHDT;

        [SFL("Name")]
        public override string Name => $"Bevel Virtual Cylindrical {(NAGT ? "Pinion" : "Wheel")} (ISO 10300 Method B2)";

        /// <summary>
        /// Mean normal circular tooth thickness of the member.
        /// </summary>
        protected override double NMV => MHDT.CVKT;
    }
}
