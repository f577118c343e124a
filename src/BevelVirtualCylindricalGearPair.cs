using System;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Class with calculations for ISO 10300 Method B2 Virtual Cylindrical Gear Set.
    /// </summary>
    [Description("Bevel Virtual Cylindrical Gear Set ISO 10300 Method B2")]
    public sealed class BevelVirtualCylindricalGearPair : JPG
    {
        /// <summary>
        /// The true flag builds the pinion and false builds the wheel, both from the same gear and
        /// TT setting.
        /// </summary>
        public BevelVirtualCylindricalGearPair(XOU P, bool TT) : base(new BevelVirtualCylindricalGear(P, TT, true), new BevelVirtualCylindricalGear(P, TT, false), P)
        {
        }

        /// <summary>
        /// Length of Contact: the pinion's and the wheel's lengths of action from tip to pitch circle
        /// (ISO 10300-1:2014 B 19).
        /// </summary>
        protected override double LMV => VirtualWheel.LHDT + VirtualPinion.LHDT;

        /// <summary>
        /// Contact Ratio: the transverse and the face contact ratios combined (ISO 10300-1:2014 B 23).
        /// </summary>
        protected override double WMV => Math.Sqrt(KWP.RT(FYGT) + KWP.RT(ZHDT));

        /// <summary>
        /// Face contact ratio: face width times sin(Beta) over pi times normal module (ISO
        /// 10300-1:2014 B 4a); Beta of zero gives zero.
        /// </summary>
        protected override double YMV => DAGT.JRV * Math.Sin(YHDT) / (Math.PI * DTDT);
    }
}
