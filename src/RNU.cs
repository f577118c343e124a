using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    /// <summary>
    /// Conical Gear Design: a gear of a conical set, the set's pinion or one of its wheels.
    /// </summary>
    public abstract class RNU : JCU
    {
        protected RNU(DCU P, bool TT) : base(P)
        {
            NAGT = TT;
        }

        protected RNU(DCU P, XmlElement TT) : base(P, TT)
        {
        }

        public new LNU QTGT => (LNU)base.QTGT;

        /// <summary>
        /// The mesh of this gear.
        /// </summary>
        public WIU CMUT => (WIU)JTGT.FirstOrDefault();

        /// <summary>
        /// The gear this gear meshes with.
        /// </summary>
        public RNU EPGT => (RNU)CMUT.OTGT(this);

        /// <summary>
        /// The meshed gear design of this gear in its mesh.
        /// </summary>
        public BNU CQCT => CMUT.ITGT == this ? CMUT.EIGT : CMUT.QIGT;

        public bool IsPinion => NAGT;

        /// <summary>
        /// The concave flank of the pinion and the convex flank of a wheel are their drive flanks.
        /// </summary>
        public ConicalFlanks MRCT(ActiveConicalFlank P) => (P == ActiveConicalFlank.Drive) == NAGT ? ConicalFlanks.Concave : ConicalFlanks.Convex;

        public ActiveConicalFlank DRCT(ConicalFlanks P) => (P == ConicalFlanks.Concave) == NAGT ? ActiveConicalFlank.Drive : ActiveConicalFlank.Coast;

        /// <summary>
        /// Takes the imported data of this gear; each kind of gear reads what it has.
        /// </summary>
        internal virtual void ALO(XElement element)
        {
        }

        /// <summary>
        /// 1 for a left hand gear, -1 for a right hand one.
        /// </summary>
        public int YNJT => YSRT == Hand.Left ? 1 : -1;

        public abstract double AJL { get; }
        public abstract double BEL { get; }
        public abstract double CEL { get; }
        public abstract double DJL { get; }
        public abstract double EJL { get; }
        public abstract double FEL { get; }
        public abstract double KEL { get; }
        public abstract double MJL { get; }
        public abstract double NEL { get; }
        public abstract double OEL { get; }
        public abstract double UJL { get; }
        public abstract double WEL { get; }
        public abstract double YEL { get; }
        public abstract UZP XJL { get; }
        public abstract double KDL { get; }
        public bool NAGT { get; set; }
        public Hand YSRT { get; set; }
        public bool VRL { get; set; }
        public virtual double ARL { get; set; }
        public virtual double CQL { get; set; }
        public virtual double FQL { get; set; }
        public virtual double GQL { get; set; }
        public virtual double HUL { get; set; }
        public virtual double IRL { get; set; }
        public virtual double NRL { get; set; }
        public virtual double PRL { get; set; }
        public virtual double SDL { get; set; }
        public virtual double XQL { get; set; }
        public virtual FrontEndTypes DQL { get; set; }
        public virtual HNU EQL { get; set; }
        public virtual HNU MQL { get; set; }
        public double ARCT { get; set; }
        public double BQCT { get; set; }
        public double CRCT { get; set; }
        public double CVKT { get; set; }
        public double KVKT { get; set; }
        public double VWGT { get; set; }
        public double LXKT { get; set; }
        public double RRCT { get; set; }
        public double SKCT { get; set; }
        public double XRCT { get; set; }
        public UZP EKCT { get; set; }
        public UZP JKCT { get; set; }
        public UZP NKCT { get; set; }
        public UZP PKCT { get; set; }
        public UZP MKCT { get; set; }
        public UZP UKCT { get; set; }
        public COM VFV { get; set; }
    }
}
