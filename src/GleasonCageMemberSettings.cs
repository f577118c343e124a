namespace CALLEMEX
{
    /// <summary>
    /// The Gleason CAGE link's manufacturing data for one member of a conical set: its finish
    /// cutter (XT) and the basic machine settings to cut it (IT).
    /// </summary>
    public class GleasonCageMemberSettings
    {
        public GleasonCageCutter XT { get; set; } = new GleasonCageCutter();

        public YDE IT { get; set; } = new YDE();
    }
}
