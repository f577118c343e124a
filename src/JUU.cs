using System.ComponentModel;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Load case of a bevel gear set: its gears and meshes get bevel load cases.
    /// </summary>
    [Description("Bevel Set Load Case")]
    public sealed class JUU : UUU
    {
        public JUU(JVU P) : base(P)
        {
        }

        public JUU(XmlElement P, JVU TT) : base(P, TT)
        {
        }

        public override ORG HTV(CCU P) => new EUU(P, this);

        public override NRG HTV(JCU P) => new MUU(P, this);

        protected override NRG TTV(XmlElement P, JCU TT) => new MUU(P, (YOU)TT, this);

        protected override ORG GTV(XmlElement P, CCU TT) => new EUU(P, (XOU)TT, this);

        public new JVU MFW => (JVU)base.MFW;
    }
}
