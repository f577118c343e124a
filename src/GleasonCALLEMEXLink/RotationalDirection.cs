namespace CALLEMEX.GleasonCALLEMEXLink
{
    // The directions of rotation the Gleason CAGE link designs the set for.
    public enum RotationalDirection
    {
        Clockwise,
        CounterClockwise,
        Both,
    }
}
