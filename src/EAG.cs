/*
 * Rates a spiral bevel gear set by building typed gear and mesh ratings on top of LAG. The HTV
 * overloads create MAG and UAG ratings from design objects, and TTV and GTV create them from saved
 * XML. JTGT and NTGT return those children under their concrete types.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Spiral Bevel Gear Set Rating")]
    public sealed class EAG : LAG
    {
        public EAG(WFU gearSet, UUU context)
          : base((AGMAGleasonConicalGearSetDesign)gearSet, context)
        {
        }

        public EAG(WFU gearSet, UUU context, Gears.GearDesigns.Bevel.OverrideRatingMethods overrideRatingMethod)
          : base((AGMAGleasonConicalGearSetDesign)gearSet, context, overrideRatingMethod)
        {
        }

        public EAG(XmlElement element, WFU gearSet)
          : base(element, (AGMAGleasonConicalGearSetDesign)gearSet)
        {
        }

        /// <summary>
        /// Returns a new LJU bound to this rating on each call.
        /// </summary>
        protected override PEU YDV() => (PEU)new LJU(this);

        [ExpandableProperty("Spiral Bevel Gear Set")]
        [Browsable(false)]
        public new WFU MFW => (WFU)base.MFW;

        [NamedObjectList("Spiral Bevel Mesh Ratings")]
        [Browsable(false)]
        public IReadOnlyList<UAG> JTGT => (IReadOnlyList<UAG>)base.JTGT.Cast<UAG>().ToList<UAG>();

        [NamedObjectList("Spiral Bevel Gear Ratings")]
        [Browsable(false)]
        public IReadOnlyList<MAG> NTGT => (IReadOnlyList<MAG>)base.NTGT.Cast<MAG>().ToList<MAG>();

        /// <summary>
        /// These design casts throw InvalidCastException when given a design of another kind.
        /// </summary>
        public override NRG HTV(JCU design) => (NRG)new MAG((SFU)design, this);

        public override ORG HTV(CCU design) => (ORG)new UAG((YFU)design, this);

        protected override NRG TTV(XmlElement element, JCU design) => (NRG)new MAG(element, (SFU)design, this);

        protected override ORG GTV(XmlElement element, CCU design) => (ORG)new UAG(element, (YFU)design, this);
    }
}
