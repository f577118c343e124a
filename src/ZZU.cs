using CALLEMEX.Geometry.TwoD;

namespace CALLEMEX
{
    /// <summary>
    /// The involute data of a gear section with a given normal tooth thickness. The values are
    /// copied from the gear when the section is made and may be changed afterwards.
    /// </summary>
    public class ZZU : EYM
    {
        public ZZU() { }

        public ZZU(EYM gear, double normalThickness)
        {
            UBO = gear.UBO;
            JBO = gear.JBO;
            EBO = gear.EBO;
            MBO = gear.MBO;
            RBO = gear.RBO;
            QBO = gear.QBO;
            XNV = normalThickness;
        }

        /// <summary>Normal tooth thickness.</summary>
        public double XNV { get; set; }

        public double UBO { get; set; }

        public double JBO { get; set; }

        public bool EBO { get; set; }

        public double MBO { get; set; }

        public double RBO { get; set; }

        public InternalExternalType QBO { get; set; }
    }
}
