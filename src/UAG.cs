/*
 * Typed spiral bevel mesh rating over ZAG: the constructors cast the mesh and set rating to base
 * types, and MFW casts the mesh back to YFU.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Spiral Bevel Gear Mesh Rating")]
    public sealed class UAG : ZAG
    {
        public UAG(YFU mesh, EAG gearSetRating)
          : base((XOU)mesh, (LAG)gearSetRating)
        {
        }

        public UAG(XmlElement element, YFU mesh, EAG gearSetRating)
          : base(element, (XOU)mesh, (LAG)gearSetRating)
        {
        }

        [ExpandableProperty("Spiral Bevel Gear Mesh")]
        [Browsable(false)]
        public YFU MFW => (YFU)base.MFW;

        [Browsable(false)]
        [NamedObjectList("Spiral Bevel Gear Ratings")]
        public IReadOnlyList<MAG> NTGT => (IReadOnlyList<MAG>)base.NTGT.Cast<MAG>().ToList<MAG>();
    }
}
