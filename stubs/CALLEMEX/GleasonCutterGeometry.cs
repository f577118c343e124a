namespace CALLEMEX
{
    // The CAGE link's cutter geometry ratios; NaN, as the link is not here.
    public sealed class GleasonCutterGeometry
    {
        public double InvoluteToOuterConeDistanceRatio { get; set; } = double.NaN;
        public double InvoluteToMeanConeDistanceRatio { get; set; } = double.NaN;
    }
}
