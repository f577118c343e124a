/*
 * A hypoid gear set rating that creates its gear and mesh ratings as JNG and ANG, either from
 * design objects or from XML elements, and reports Gleason or ISO 10300 as its method according to
 * VBDT.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Hypoid Gear Set Rating")]
    public sealed class RNG : HVG
    {
        public RNG(UAU P, UUU TT) : base(P, TT) { }

        public RNG(UAU P, UUU TT, OverrideRatingMethods GT) : base(P, TT, GT) { }

        public RNG(XmlElement P, UAU TT) : base(P, TT) { }

        protected override PEU YDV() => new OJU(this);

        [SFL("Rating")]
        public override string DUC => VBDT ? "Gleason" : "ISO 10300";

        [ExpandableProperty("Hypoid Gear Set")]
        [Browsable(false)]
        public new UAU MFW => (UAU)base.MFW;

        /// <summary>
        /// Every read copies the base list into a new list, and an item that is not an ANG makes
        /// Cast throw InvalidCastException; NTGT behaves the same way for JNG.
        /// </summary>
        [NamedObjectList("Hypoid Mesh Ratings")]
        [Browsable(false)]
        public new IReadOnlyList<ANG> JTGT => base.JTGT.Cast<ANG>().ToList();

        [NamedObjectList("Hypoid Gear Ratings")]
        [Browsable(false)]
        public new IReadOnlyList<JNG> NTGT => base.NTGT.Cast<JNG>().ToList();

        /// <summary>
        /// The design object must be an OAU, or the cast throws; the new gear rating is built with
        /// this set as its owner.
        /// </summary>
        public override NRG HTV(JCU P) => new JNG((OAU)P, this);

        public override ORG HTV(CCU P) => new ANG((QAU)P, this);

        protected override NRG TTV(XmlElement P, JCU TT) => new JNG(P, (OAU)TT, this);

        protected override ORG GTV(XmlElement P, CCU TT) => new ANG(P, (QAU)TT, this);
    }
}
