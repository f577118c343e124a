using System.ComponentModel;
using System.Xml;

namespace CALLEMEX
{
    [Description("Bevel Gear Rating")]
    public abstract class VAG : BOG
    {
        protected VAG(YOU P, LAG TT) : base(P, TT) { }

        protected VAG(XmlElement P, YOU TT, LAG GT) : base(P, TT, GT) { }

        public new YOU MFW => (YOU)base.MFW;

        public new LAG QTGT => (LAG)base.QTGT;
    }
}
