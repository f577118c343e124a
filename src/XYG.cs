using System.ComponentModel;
using CALLEMEX.Gears.RatingVDI2736;

namespace CALLEMEX
{
    /// <summary>
    /// Rateable mesh geometry for a VDI 2736 metal-plastic or plastic-metal pair, with the tooth
    /// and flank data the rating reads.
    /// </summary>
    [Description("VDI 2736 Abstract Rateable Mesh")]
    public abstract class XYG : PlasticVDI2736AbstractRateableMesh
    {
        public double VXTT { get; set; }

        public bool JQMT { get; set; }

        public double XBUT { get; set; }

        public double ABUT { get; set; }

        public double NBUT { get; set; }

        public bool CQMT { get; set; }

        public bool RQMT { get; set; }

        public double QQMT { get; set; }

        public string MCUT { get; set; }

        public double FQMT { get; set; }

        public double KQMT { get; set; }

        public double FBUT { get; set; }

        public double IQB { get; set; }

        public double EBUT { get; set; }

        public double UBUT { get; set; }

        public double MBUT { get; set; }

        public double JBUT { get; set; }

        public double QBUT { get; set; }

        public double RBUT { get; set; }

        public double KBUT { get; set; }

        public double IBUT { get; set; }

        public double PBUT { get; set; }
    }
}
