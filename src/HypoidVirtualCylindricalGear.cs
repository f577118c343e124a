using System;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Class with calculations for ISO 10300 Method B2 Virtual Cylindrical Gear.
    /// </summary>
    [Description("Hypoid Virtual Cylindrical Gear ISO 10300 Method B2")]
    public sealed class HypoidVirtualCylindricalGear : DPG
    {
        public HypoidVirtualCylindricalGear(QAU P, bool TT, bool GT)
            : base(P, TT, GT)
        {
        }

        /// <summary>
        /// Helix angle: the mean of the pinion's and the wheel's spiral angles, taken through their
        /// tangents and weighted by their mean back cone distances R<sub>m</sub> tan δ; both virtual
        /// gears hold the same value, and for equal spiral angles it is that angle.
        /// </summary>
        protected override double AMV()
        {
            double pinionBackCone = PMV * Math.Tan(UHDT.GQL);
            double wheelBackCone = IMV * Math.Tan(DHDT.GQL);
            // Atan2 keeps the angle defined when both weights vanish.
            return Math.Atan2(pinionBackCone * Math.Tan(JHDT) + wheelBackCone * Math.Tan(EHDT), pinionBackCone + wheelBackCone);
        }

        [SFL("Name")]
        public override string Name => $"Hypoid Virtual Cylindrical {(NAGT ? "Pinion" : "Wheel")} (ISO 10300 Method B2)";

        /// <summary>
        /// Mean normal circular tooth thickness of the member, as the hypoid gear design computes it.
        /// </summary>
        protected override double NMV => NAGT ? ((QAU)ISGT).GAGT.CVKT : ((QAU)ISGT).DAGT.CVKT;
    }
}
