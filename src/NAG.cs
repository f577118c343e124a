using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// A Klingelnberg cyclo-palloid gear as its rating reads it: the values that the gear rating
    /// copies in (see JAG.SIGT), and the data of its virtual cylindrical gear.
    /// </summary>
    [Description("Klingelnberg Cyclo-Palloid Rateable Gear")]
    public class NAG : QXG
    {
        public NAG(QPG virtualGear)
        {
            VirtualGear = virtualGear;
        }

        public QPG VirtualGear { get; }

        public BSG SDV { get; set; }

        public double QEL { get; set; }

        public double NTB { get; set; }

        public double EQV { get; set; }

        public double FPGT { get; set; }

        public double IPGT { get; set; }

        public double PPGT { get; set; }

        public double NPGT { get; set; }

        public double KDL { get; set; }

        /// <summary>
        /// Whether this gear drives the mesh.
        /// </summary>
        public bool ZIGT { get; set; }

        public bool VRL { get; set; }

        public int SYO { get; set; }

        /// <summary>Reference diameter of the virtual gear.</summary>
        public double POGT => VirtualGear.YDL;

        /// <summary>Tip diameter of the virtual gear.</summary>
        public double OOGT => VirtualGear.HWO;

        /// <summary>Base diameter of the virtual gear.</summary>
        public double NOGT => VirtualGear.UYO;

        /// <summary>Number of teeth of the virtual gear.</summary>
        public double LOGT => VirtualGear.NSGT;

        public double YOGT => VirtualGear.YOGT;

        // The transverse pressure angle of the virtual cylindrical gear.
        public double WOGT => VirtualGear.DVGT;

        public double SOGT => VirtualGear.SOGT;

        public double ZOGT => VirtualGear.ZOGT;
    }
}
