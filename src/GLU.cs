using System.ComponentModel;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.GleasonCALLEMEXLink;

namespace CALLEMEX
{
    [Description("AGMA Gleason Conical Gear Set Design")]
    public abstract class GLU : ConicalGearSetDesign
    {
        protected GLU(int P, params int[] TT) : base(P, TT)
        {
        }

        protected GLU(XmlElement P) : base(P)
        {
        }

        protected GLU(XElement P, AGMAGleasonConicalGearGeometryMethods TT) : base(P, TT)
        {
        }

        public new XVU DAGT => (XVU)base.DAGT;

        // How the cutters are chosen.
        public CutterMethod XUFT { get; set; }

        // The pressure angles of the coast (ERL) and the drive (JRL) flank, as the rating takes them.
        public double ERL => DRL;

        public double JRL => MRL;
    }
}
