namespace CALLEMEX
{
    // A member's depths and inner spiral angle from the Gleason CAGE link stand-in.
    public sealed class GleasonMemberDepthResults
    {
        public double OuterAddendum { get; set; } = double.NaN;
        public double OuterDedendum { get; set; } = double.NaN;
        public double WholeDepth { get; set; } = double.NaN;
        public double WorkingDepth { get; set; } = double.NaN;
        public double InnerSpiralAngle { get; set; } = double.NaN;
    }
}
