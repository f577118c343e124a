namespace CALLEMEX
{
    // A member's root angles and clearance from the Gleason CAGE link stand-in.
    public sealed class GleasonMemberAngleResults
    {
        public double DedendumAngle { get; set; } = double.NaN;
        public double Clearance { get; set; } = double.NaN;
    }
}
