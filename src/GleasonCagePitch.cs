namespace CALLEMEX
{
    /// <summary>
    /// The pitch of a conical set as the Gleason CAGE link gives it: outer diametral pitch (teeth
    /// per inch of diameter) and outer circular pitch.
    /// </summary>
    public class GleasonCagePitch
    {
        public double FT { get; set; }

        public double DT { get; set; }
    }
}
