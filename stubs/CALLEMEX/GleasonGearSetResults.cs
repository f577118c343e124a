namespace CALLEMEX
{
    // The results of the Gleason CAGE link gear set stand-in: its cutter geometry, NaN.
    public sealed class GleasonGearSetResults
    {
        public GleasonCutterGeometry CutterGeometry { get; } = new GleasonCutterGeometry();
    }
}
