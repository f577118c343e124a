using CALLEMEX.Geometry.TwoD;

namespace CALLEMEX
{
    /// <summary>
    /// A cylindrical gear design seen with its AGMA 2015 accuracy grades (the AGMA grader reads
    /// the grades of the gear it is given; the design itself gives its ISO 1328 grades).
    /// </summary>
    public sealed class AgmaGradedGear : JMM
    {
        private readonly DZU gear;

        public AgmaGradedGear(DZU gear)
        {
            this.gear = gear;
        }

        public FMM QRV => gear.PLUT;

        public double HWO => gear.HWO;

        public double JRV => gear.JRV;

        public double MBO => gear.MBO;

        public double RBO => gear.RBO;

        public double UBO => gear.UBO;

        public double JBO => gear.JBO;

        public bool EBO => gear.EBO;

        public InternalExternalType QBO => gear.QBO;
    }
}
