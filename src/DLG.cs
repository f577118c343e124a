using System;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// A cylindrical gear as a rating reads it: the values that the rating builder copies from the
    /// gear design, its manufacture and its load case, held for the rateable mesh (CMUT) it
    /// belongs to.
    /// </summary>
    public abstract class DLG : QXG, EYM, JMM
    {
        protected DLG(BLG rateableMesh)
        {
            CMUT = rateableMesh;
        }

        public BLG CMUT { get; }

        /// <summary>
        /// Accuracy grades of the gear; null for a gear that has none.
        /// </summary>
        public virtual FMM QRV => null;

        /// <summary>
        /// Tolerances of the gear worked out from its accuracy grades; null for a gear that has
        /// none.
        /// </summary>
        public virtual CMM RRV => null;

        /// <summary>
        /// Where the geometry of the rating comes from.
        /// </summary>
        public CylindricalGearRatingGeometryDataSource VGUT { get; set; }

        public double QHTT { get; set; }

        public double JBO { get; set; }

        public double MBO { get; set; }

        public double UBO { get; set; }

        public double JRV { get; set; }

        public double HWO { get; set; }

        public double TWO { get; set; }

        public bool EBO { get; set; }

        /// <summary>
        /// Whether the gear is internal.
        /// </summary>
        public bool AGY { get; set; }

        public InternalExternalType QBO => AGY ? InternalExternalType.Internal : InternalExternalType.External;

        /// <summary>
        /// Number of teeth.
        /// </summary>
        public double RBO => Math.Abs(QHTT);

        public MetalPlasticType OHUT { get; set; }

        public bool VHUT { get; set; }

        public bool FMUT { get; set; }

        public double ZDL { get; set; }

        public double WHUT { get; set; }

        public bool XMUT { get; set; }

        public double RTUT { get; set; }

        public double PMUT { get; set; }

        public Overridable<double> XGUT { get; set; }

        public double NSGT { get; set; }

        public double GTUT { get; set; }

        public double DTUT { get; set; }

        public double ZHUT { get; set; }

        public double SHUT { get; set; }

        public double IPGT { get; set; }

        public double WPGT { get; set; }

        public double YHUT { get; set; }

        public double JTUT { get; set; }

        public double AMUT { get; set; }

        public double NTB { get; set; }

        public double EQV { get; set; }

        public bool ZIGT { get; set; }

        public double YTUT { get; set; }

        public bool HUV { get; set; }

        public double HTUT { get; set; }

        public double TTUT { get; set; }

        public Overridable<double> CGUT { get; set; }

        public int VTL { get; set; }

        public double IMUT { get; set; }

        public double TJV { get; set; }

        public double GJV { get; set; }

        public double DJV { get; set; }
    }
}
