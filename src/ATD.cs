/*
 * Builds the grid collections that an abstract conical-mesh config exposes. It reads them from two
 * FTD sources, UXV and MXV, which subclasses supply. EIMT, JIMT and QIMT each merge matching grid
 * sets from both sources into a new YQE. Four SFL-labelled properties expose these merged sets.
 * The config lookups go through the owning OTD (CAMT) and the WIU mesh (CMUT).
 */
namespace CALLEMEX
{
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.Utility.Translation;
    using System.ComponentModel;

    /// <summary>
    /// Conical Mesh Micro Geometry Config Base
    /// </summary>
    [Description("Conical Mesh Micro Geometry Config Base")]
    public abstract class ATD : MKG
    {


        #region Fields



        /// <summary>
        /// These constants match the SFL labels on RIMT, KIMT, CIMT and FIMT, so keep both in step
        /// if a label changes.
        /// </summary>
        public const string LFD = "Fillet Grids";
        public const string WFD = "Wheel Flank Grids";
        public const string YFD = "Pinion Flank Grids With Added Ease Off Surface";
        public const string BFD = "Pinion Flank Grids Without Added Ease Off Surface";



        #endregion Fields

        /// <summary>
        /// Every grid collection below reads both of these, so neither may return null when those
        /// getters run.
        /// </summary>
        public abstract FTD UXV { get; }
        public abstract FTD MXV { get; }

        #region Constructors



        protected ATD(WIU P, OTD TT) : base(P, TT) { }
        protected ATD(System.Xml.XmlElement P, WIU TT, OTD GT) : base(P, TT, GT) { }



        #endregion Constructors



        public OTD CAMT => (OTD)QTGT;

        /// <summary>
        /// RAMT and MIMT both look up through CAMT.PCW with -1 as the second argument, keyed by the
        /// mesh's GAGT and DAGT respectively.
        /// </summary>
        public QTD RAMT => (QTD)CAMT.PCW(GAGT, -1);

        [ExpandableProperty("Wheel Config")]
        [Browsable(false)]
        public QTD MIMT => (QTD)CAMT.PCW(DAGT, -1);

        [Browsable(false)]
        [ExpandableProperty("Mesh")]
        public WIU CMUT => (WIU)MFW;
        public RNU GAGT => CMUT.GAGT;
        public RNU DAGT => CMUT.DAGT;


        /// <summary>
        /// The base status is applied first; WXL.DPN is added only when the mesh's EHGT() returns
        /// true.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            if (CMUT.EHGT())
                status.ET(WXL.DPN);
        }

        public YQE EIMT
        {
            get
            {
                // Each get builds a new YQE, so repeated reads give separate collections.
                YQE A = new YQE();
                A.FGO(UXV.ZFV);
                A.FGO(MXV.ZFV);
                return A;
            }
        }
        public YQE JIMT
        {
            get
            {
                YQE A = new YQE();
                // Starts with PKPT on UXV's SFV, unlike EIMT, then adds MXV's SFV and both TXV
                // sets through FGO.
                A.PKPT(UXV.SFV);
                A.FGO(MXV.SFV);
                A.FGO(UXV.TXV);
                A.FGO(MXV.TXV);
                return A;
            }
        }
        /// <summary>
        /// CIMT passes true and FIMT passes false, matching their with/without ease-off labels.
        /// </summary>
        public YQE QIMT(bool P)
        {
            YQE A = new YQE();
            A.PKPT(UXV.HXV(P));
            A.FGO(MXV.HXV(P));
            return A;
        }


        [VYV]
        [SFL("Fillet Grids")]
        public MRE RIMT => JIMT;

        [VYV]
        [SFL("Wheel Flank Grids")]
        public MRE KIMT => EIMT;

        [SFL("Pinion Flank Grids With Added Ease Off Surface")]
        [VYV]
        public MRE CIMT => QIMT(true);

        [VYV]
        [SFL("Pinion Flank Grids Without Added Ease Off Surface")]
        public MRE FIMT => QIMT(false);

    }
}
