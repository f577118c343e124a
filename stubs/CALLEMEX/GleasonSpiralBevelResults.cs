namespace CALLEMEX
{
    /// <summary>
    /// The results of the Gleason CAGE link stand-in (GleasonSpiralBevelDesign): NaN throughout, as
    /// the engine that would fill them is not here.
    /// </summary>
    public sealed class GleasonSpiralBevelResults
    {
        public GleasonAngleResults Angles { get; } = new GleasonAngleResults();
        public GleasonAngleResults Pitch { get; } = new GleasonAngleResults();
        public GleasonMemberDepthResults Pinion { get; } = new GleasonMemberDepthResults();
        public GleasonMemberDepthResults Wheel { get; } = new GleasonMemberDepthResults();
        public GleasonMemberAngleResults PinionRoot { get; } = new GleasonMemberAngleResults();
        public GleasonMemberAngleResults WheelRoot { get; } = new GleasonMemberAngleResults();
    }
}
