using System;
using System.ComponentModel;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Class with calculations for ISO 10300 Method B2 Virtual Cylindrical Gear Set.
    /// </summary>
    [Description("Bevel Virtual Cylindrical Gear Set ISO 10300 Method B2")]
    public sealed class BevelVirtualCylindricalGearPair : BaseCalculatorVirtualCylindricalGearPair
    {
        /// <summary>
        /// The true flag builds the pinion and false builds the wheel, both from the same gear and
        /// TT setting.
        /// </summary>
        public BevelVirtualCylindricalGearPair(XOU P, bool TT) : base(new BevelVirtualCylindricalGear(P, TT, true), new BevelVirtualCylindricalGear(P, TT, false), P)
        {
        }

        /// <summary>
        /// Length of Contact
        /// </summary>
        protected override double Length_of_Contact => VirtualWheel.Length_of_Action + VirtualPinion.Length_of_Action;

        /// <summary>
        /// Contact Ratio
        /// </summary>
        protected override double Trans_Contact => Math.Sqrt(MathUtils.Squared(Transverse_Contact_Ratio) + MathUtils.Squared(Overlap_Ratio));

        /// <summary>
        /// Face width times sin(Beta) over pi times normal module; Beta of zero gives zero.
        /// </summary>
        protected override double Length_of_Contact_Mid => Face_Width * Math.Sin(Beta) / (MathUtil.Pi * Normal_Module);
    }
}
