using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // The rating of a cylindrical gear set in one load case by one rating method.
    [Description("Cylindrical Gear Set Rating")]
    public sealed class YLG : CXG
    {
        [BJV("RatingMethod")]
        private CylindricalGearRatingMethods ratingMethod = PLG.LYY.MJUT;

        public YLG(DCU P, LDU TT) : base(P, TT)
        {
        }

        public YLG(XmlElement P, DCU TT) : base(P, TT)
        {
        }

        // The rating of the micro geometry P of a set in the load case TT by the method GT.
        public YLG(CKG P, LDU TT, CylindricalGearRatingMethods GT) : base(P, TT)
        {
            ratingMethod = GT;
        }

        [SFL("Rating Method")]
        public CylindricalGearRatingMethods XKUT => ratingMethod;

        [SFL("Rating")]
        public override string DUC => JMV.ZT(XKUT);

        [ExpandableProperty("Cylindrical Gear Set"), Browsable(false)]
        public new PWU MFW => (PWU)base.MFW;

        [NamedObjectList("Cylindrical Mesh Ratings"), Browsable(false)]
        public new IReadOnlyList<VLG> JTGT => base.JTGT.Cast<VLG>().ToList();

        protected override PEU YDV() => new WJU(this);

        public override NRG HTV(JCU P) => new ALG((DZU)P, this);

        public override ORG HTV(CCU P) => new VLG((QYU)P, this);

        protected override NRG TTV(XmlElement P, JCU TT) => new ALG(P, (DZU)TT, this);

        protected override ORG GTV(XmlElement P, CCU TT) => new VLG(P, (QYU)TT, this);
    }
}
