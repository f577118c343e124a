namespace CALLEMEX
{
    /// <summary>
    /// One point of an S-N curve: the stress number FDY reached at GRDG load cycles.
    /// </summary>
    public abstract class HXP
    {
        public double FDY { get; set; }

        public double GRDG { get; set; }
    }
}
