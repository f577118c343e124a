namespace CALLEMEX
{
    /// <summary>
    /// The flank data that one call of the Gleason CAGE link gives for a mesh: the wheel's (DT)
    /// and the pinion's (GT).
    /// </summary>
    public class TUE
    {
        public HUE DT { get; set; } = new HUE();

        public HUE GT { get; set; } = new HUE();
    }
}
