namespace CALLEMEX
{
    /// <summary>
    /// A point of a flank surface: its position (UM), normal (EM) and the two surface tangents
    /// (JM, QM), with its surface parameters (LU, WU) and curvatures (XU, AU, IU).
    /// </summary>
    public interface KNM
    {
        QZP UM { get; set; }

        EZP EM { get; set; }

        EZP JM { get; set; }

        EZP QM { get; }

        double LU { get; }

        double WU { get; }

        // The normal curvatures of the surface along the two tangents and its twist.
        double XU { get; }

        double AU { get; }

        double IU { get; }
    }
}
