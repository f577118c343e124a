namespace CALLEMEX
{
    using System.ComponentModel;
    using CALLEMEX.Gears;

    [Description("Cylindrical Mesh Linear Backlash Specification")]
    public class RGM : TolerancedMetalValue<BacklashSpecification>, IBacklash<BacklashSpecification>, OEV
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

        public double ValueFor(RelativeMeasurements measurement) => ROZ(measurement);

        // The values are worked out on each read, so only the cached properties go stale.
        public void Invalidate() => ClearCache();
    }
}
