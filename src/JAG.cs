/*
 * Shared base for conical gear ratings of this kind. It chooses which failure modes are rated. It
 * also copies this gear's design data, together with values the mesh rating works out for this
 * gear, into an NAG target.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Utility.Property;
using FailureModes = CALLEMEX.Materials.FailureModes;

namespace CALLEMEX
{
    [Description("Klingelnberg Cyclo-Palloid Conical Gear Rating")]
    public abstract class JAG : KOG
    {
        protected JAG(WXU gear, QAG gearSetRating)
    : base(gear, gearSetRating)
        {
        }

        protected JAG(XmlElement element, WXU gear, QAG gearSetRating)
          : base(gear, gearSetRating)
        {
            // Only the design goes to the base; the saved state is loaded afterwards by WHV.
            this.WHV(element);
        }

        /// <summary>
        /// Compares by reference identity, so this is true only when the mesh's PTRT is this exact
        /// DDGT object.
        /// </summary>
        public bool ZIGT(RAG meshRating) => ReferenceEquals(this.DDGT, meshRating.DDGT.PTRT);

        public void SIGT(NAG target, RAG meshRating)
        {
            target.Name = this.Name;
            target.SDV = this.MFW.SDV;
            // TTO and TZO are worked out by the mesh rating's DDGT for this gear. NTB and EQV come
            // from this gear's DDGT, and the rest from the design.
            target.TTO = meshRating.DDGT.KGRT(this.DDGT);
            target.TZO = meshRating.DDGT.SMUT((JCU)this.MFW);
            target.QEL = this.MFW.QEL;
            target.NTB = this.DDGT.TBUT;
            target.EQV = this.DDGT.EQV;
            target.FPGT = this.MFW.VQKT.Value;
            target.IPGT = this.MFW.FQKT.Value;
            target.PPGT = this.MFW.YQKT.Value;
            target.KDL = this.MFW.KDL;
            target.ZIGT = this.ZIGT(meshRating);
            target.VRL = this.MFW.VRL;
            target.SYO = this.MFW.SYO;
            target.NPGT = this.MFW.SQKT.Value;
        }

        /// <summary>
        /// When NFGT is true only the two static modes are rated; otherwise bending, contact and
        /// scuffing are added. A new list is built on each read.
        /// </summary>
        protected override List<FailureModes> UDV => !this.NFGT ? new List<FailureModes>()
    {
      FailureModes.Bending,
      FailureModes.Contact,
      FailureModes.StaticBending,
      FailureModes.StaticContact,
      FailureModes.Scuffing
    } : new List<FailureModes>()
    {
      FailureModes.StaticBending,
      FailureModes.StaticContact
    };

        public WXU MFW => (WXU)base.MFW;

        public QAG QTGT => (QAG)base.QTGT;
    }
}
