namespace CALLEMEX
{
    using System.ComponentModel;

    [Description("Cylindrical Mesh Linear Backlash Specification")]
    public class RGM : VZU<KHM>, OEV
    {
        public RGM(TEM P) : base(P)
        {
        }
        /// <summary>
        /// The name comes from the measured values, and ToString returns it so lists and property
        /// grids show it.
        /// </summary>
        public string Name => measuredRelativeValues.LT;
        public override string ToString() => Name;
    }
}
