namespace CALLEMEX.GleasonCALLEMEXLink
{
    // The pinion's hand of spiral as the Gleason CAGE link takes it.
    public enum SpiralHand
    {
        Left,
        Right,
    }
}
