namespace CALLEMEX
{
    /// <summary>
    /// The raw flank and fillet data of one member as the Gleason CAGE link gives it, in CAGE's
    /// coordinate system: point grids and their normals for each flank, concave and convex.
    /// </summary>
    public class HUE
    {
        // Concave flank: points and normals.
        public QZP[,] CT { get; set; } = new QZP[0, 0];

        public EZP[,] IT { get; set; } = new EZP[0, 0];

        // Convex flank: points and normals.
        public QZP[,] KT { get; set; } = new QZP[0, 0];

        public EZP[,] AT { get; set; } = new EZP[0, 0];

        // Concave fillet: points and normals.
        public QZP[,] XT { get; set; } = new QZP[0, 0];

        public EZP[,] NT { get; set; } = new EZP[0, 0];

        // Convex fillet: points and normals.
        public QZP[,] FT { get; set; } = new QZP[0, 0];

        public EZP[,] PT { get; set; } = new EZP[0, 0];
    }
}
