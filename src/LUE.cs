namespace CALLEMEX
{
    /// <summary>
    /// The Gleason CAGE link's results for one member (pinion or wheel) of a conical set.
    /// </summary>
    public class LUE
    {
        // Hand of spiral ("LH" or "RH").
        public string EG { get; set; }

        // Pitch angle, outer cone distance, mean cone distance and mean spiral angle.
        public double TG { get; set; }

        public double JG { get; set; }

        public double QG { get; set; }

        public double FG { get; set; }

        // Mean normal topland.
        public double HG { get; set; }

        // Mean dedendum, outer dedendum and outer working depth.
        public double BT { get; set; }

        public double ZT { get; set; }

        public double WT { get; set; }
    }
}
