namespace CALLEMEX
{
    /// <summary>
    /// The curvature of a tooth surface at a point: the point, the surface normal and a direction
    /// in the surface, the normal curvatures along that direction (IE) and across it (NE), and the
    /// geodesic torsion (PE).
    /// </summary>
    public sealed class KJD
    {
        public KJD(QZP position, EZP normal, EZP direction, double curvatureAlong, double torsion, double curvatureAcross)
        {
            UM = position;
            EM = normal;
            JM = direction;
            IE = curvatureAlong;
            PE = torsion;
            NE = curvatureAcross;
        }

        /// <summary>
        /// The same, of a point of the wheel flank at the height QX above the wheel's root (the V of
        /// its flank chart, as the control parameters give the mean contact point).
        /// </summary>
        public KJD(QZP position, EZP normal, EZP direction, double curvatureAlong, double torsion, double curvatureAcross, double heightAboveRoot)
            : this(position, normal, direction, curvatureAlong, torsion, curvatureAcross)
        {
            QX = heightAboveRoot;
        }

        public double QX { get; }

        public QZP UM { get; }

        public EZP EM { get; }

        public EZP JM { get; }

        public double IE { get; }

        public double PE { get; }

        public double NE { get; }
    }
}
