/*
 * Abstract base for conical gear set ratings. It narrows the inherited MFW to the conical set
 * design type and names the rating method from two inherited flags.
 */
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Bevel Gear Set Rating")]
    public abstract class LAG : HVG
    {
        protected LAG(AGMAGleasonConicalGearSetDesign P, UUU TT) : base(P, TT) { }

        protected LAG(AGMAGleasonConicalGearSetDesign P, UUU TT, OverrideRatingMethods GT) : base(P, TT, GT) { }

        protected LAG(XmlElement P, AGMAGleasonConicalGearSetDesign TT) : base(P, TT) { }

        public new AGMAGleasonConicalGearSetDesign MFW => (AGMAGleasonConicalGearSetDesign)base.MFW;

        [SFL("Rating")]
        public override string DUC => VBDT ? "Gleason" : LBDT ? "ISO 10300" : "AGMA 2003";
    }
}
