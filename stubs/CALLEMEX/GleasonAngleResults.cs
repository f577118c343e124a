namespace CALLEMEX
{
    // The set's pressure angle and diametral pitch from the Gleason CAGE link stand-in.
    public sealed class GleasonAngleResults
    {
        public double PressureAngle { get; set; } = double.NaN;
        public double DiametralPitch { get; set; } = double.NaN;
    }
}
