namespace CALLEMEX
{
    /// <summary>
    /// The Gleason CAGE link's results on the cutting of one member of a conical set.
    /// </summary>
    public class XUE
    {
        // Mean cone distance, front crown to crossing point and mean spiral angle.
        public double HG { get; set; }

        public double TG { get; set; }

        public double UG { get; set; }
    }
}
