/*
 * Typed spiral bevel gear rating over VAG: the constructors cast the gear and set rating to base
 * types, and MFW and QTGT cast them back to SFU and EAG, throwing if the base holds another type.
 */
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Spiral Bevel Gear Rating")]
    public sealed class MAG : VAG
    {
        public MAG(SFU gear, EAG gearSetRating)
          : base((YOU)gear, (LAG)gearSetRating)
        {
        }

        public MAG(XmlElement element, SFU gear, EAG gearSetRating)
          : base(element, (YOU)gear, (LAG)gearSetRating)
        {
        }

        [ExpandableProperty("Spiral Bevel Gear")]
        [Browsable(false)]
        public SFU MFW => (SFU)base.MFW;

        public EAG QTGT => (EAG)base.QTGT;
    }
}
