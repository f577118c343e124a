namespace CALLEMEX
{
    /// <summary>
    /// The Gleason CAGE link's rating results for one member of a conical set: the bending
    /// strength geometry factors J and strength factors Q of its concave and convex flanks, and
    /// its durability factor Z.
    /// </summary>
    public class GleasonCageMemberRating
    {
        // Geometry factor J, concave and convex flank.
        public double YT { get; set; } = double.NaN;

        public double BT { get; set; } = double.NaN;

        // Strength factor Q, concave and convex flank.
        public double LT { get; set; } = double.NaN;

        public double WT { get; set; } = double.NaN;

        // Durability factor Z.
        public double UT { get; set; } = double.NaN;
    }
}
