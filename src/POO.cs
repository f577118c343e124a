namespace CALLEMEX
{
    /// <summary>
    /// A material property set of a solver's model: Young's modulus (ELO), Poisson's ratio
    /// (DWHT) and the coefficient of thermal expansion (XTT, none unless set).
    /// </summary>
    public sealed class POO
    {
        public POO(GIP P)
        {
            ELO = P.ELO;
            DWHT = P.DWHT;
        }

        public double ELO { get; set; }

        public double DWHT { get; set; }

        public double XTT { get; set; }
    }
}
