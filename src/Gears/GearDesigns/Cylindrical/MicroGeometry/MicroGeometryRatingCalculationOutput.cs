namespace CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry
{
    /// <summary>
    /// The rating output of a cylindrical set's micro geometry: its load distribution analysis
    /// (NDU) at a load case, whose rating (NDU.SAGT) rates the micro geometry.
    /// </summary>
    public sealed class MicroGeometryRatingCalculationOutput : CALLEMEX.Gears.LTCA.RatingCalculationOutputBase
    {
        public MicroGeometryRatingCalculationOutput(NDU analysis)
            : base(analysis)
        {
        }
    }
}
