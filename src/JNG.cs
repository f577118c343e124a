/*
 * Hypoid gear rating that only forwards its constructors and narrows the base MFW and QTGT to OAU
 * and RNG by casting.
 */
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Hypoid Gear Rating")]
    public sealed class JNG : BOG
    {
        public JNG(OAU P, RNG TT) : base(P, TT) { }

        public JNG(XmlElement P, OAU TT, RNG GT) : base(P, TT, GT) { }

        [ExpandableProperty("Hypoid Gear")]
        [Browsable(false)]
        public new OAU MFW => (OAU)base.MFW;

        public new RNG QTGT => (RNG)base.QTGT;
    }
}
