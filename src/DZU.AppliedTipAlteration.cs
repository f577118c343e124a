namespace CALLEMEX
{
    public partial class DZU
    {
        // Tip alteration coefficient k in force (the given one, or the one the rack's proportion
        // system calculates), as the tip diameter d + 2 m_n (x + k + h_a*) takes it.
        public double HVFT => RSFT.QCL;
    }
}
