namespace CALLEMEX
{
    /// <summary>
    /// A member's drive and coast pressure angles as the Gleason CAGE link stand-in takes them.
    /// </summary>
    public sealed class GleasonPressureAngles
    {
        public double Drive { get; set; }
        public double Coast { get; set; }
    }
}
