using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Bevel Gear Set Rating")]
    public abstract class LAG : HVG
    {
        protected LAG(JVU P, UUU TT) : base(P, TT) { }

        protected LAG(JVU P, UUU TT, OverrideRatingMethods GT) : base(P, TT, GT) { }

        protected LAG(XmlElement P, JVU TT) : base(P, TT) { }

        public new JVU MFW => (JVU)base.MFW;

        [SFL("Rating")]
        public override string DUC => VBDT ? "Gleason" : LBDT ? "ISO 10300" : "AGMA 2003";
    }
}
