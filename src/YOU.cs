using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Bevel Gear Design.
    /// </summary>
    public abstract class YOU : XVU
    {
        protected YOU(LNU P, bool TT) : base(P, TT)
        {
        }

        protected YOU(LNU P, XmlElement TT) : base(P, TT)
        {
        }

        public new XOU CMUT => (XOU)base.CMUT;

        public new YOU EPGT => (YOU)base.EPGT;

        public double FOCT { get; set; }
        public double GOCT { get; set; }
        public double GRCT { get; set; }
        public double TRCT { get; set; }
        public double JEL { get; set; }
        public double KRCT { get; set; }
        public double MBGT { get; set; }
        public double TOCT { get; set; }
        public double WDET { get; set; }
    }
}
