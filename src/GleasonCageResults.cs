namespace CALLEMEX
{
    /// <summary>
    /// The results of the Gleason CAGE link for a conical set: each member's dimensions (pinion
    /// VZIT, wheel LZIT), the pitch (IZIT diametral, NZIT circular) and each member's cutting
    /// results (pinion BZIT, wheel YZIT).
    /// </summary>
    public class GleasonCageResults
    {
        public LUE VZIT { get; set; } = new LUE();

        public LUE LZIT { get; set; } = new LUE();

        public GleasonCagePitch IZIT { get; set; } = new GleasonCagePitch();

        public GleasonCagePitch NZIT { get; set; } = new GleasonCagePitch();

        public XUE BZIT { get; set; } = new XUE();

        public XUE YZIT { get; set; } = new XUE();

        // Each member's rating results: geometry and strength factors, durability factor.
        public GleasonCageMemberRating PinionRating { get; set; } = new GleasonCageMemberRating();

        public GleasonCageMemberRating WheelRating { get; set; } = new GleasonCageMemberRating();
    }
}
