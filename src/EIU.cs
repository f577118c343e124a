using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Face Gear Design.
    /// </summary>
    public abstract class EIU : JCU
    {
        protected EIU(DCU P) : base(P)
        {
        }

        protected EIU(DCU P, XmlElement TT) : base(P, TT)
        {
        }

        public double GQL { get; set; }
        public double ZDL { get; set; }
        public bool VRL { get; set; }
        public COM VFV { get; set; }
    }
}
