namespace CALLEMEX
{
    /// <summary>
    /// The cutter the Gleason CAGE link gives for one member of a conical set, in its own signs:
    /// blade angles (MT convex, UT concave), nominal point width PointWidth, cutter radius ET, edge radii
    /// (AT concave, IT convex), point radii (QT convex, RT concave), toprem angles (CT concave,
    /// XT convex) and the blade angles at the toprem start (KT concave, FT convex).
    /// </summary>
    public class GleasonCageCutter
    {
        public double MT { get; set; }

        public double UT { get; set; }

        public double PointWidth { get; set; }

        public double ET { get; set; }

        public double AT { get; set; }

        public double IT { get; set; }

        public double QT { get; set; }

        public double RT { get; set; }

        public double CT { get; set; }

        public double XT { get; set; }

        public double KT { get; set; }

        public double FT { get; set; }
    }
}
