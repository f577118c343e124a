namespace CALLEMEX
{
    /// <summary>
    /// What a cylindrical gear mesh asks of a gear that is to mesh in it, taken from the mesh to
    /// be given to another: normal module, normal pressure angle and helix angle.
    /// </summary>
    public sealed class GOJ
    {
        public GOJ(QYU P)
        {
            NormalModule = P.UBO;
            NormalPressureAngle = P.JBO;
            HelixAngle = P.QTGT.MBO;
        }

        public double NormalModule { get; }

        public double NormalPressureAngle { get; }

        public double HelixAngle { get; }

        /// <summary>
        /// Whether a gear made to P can mesh where this is asked: the same normal module, normal
        /// pressure angle and size of helix angle.
        /// </summary>
        public (bool IsValid, string Reason) AXFT(GOJ P)
        {
            if (!NormalModule.AX(P.NormalModule))
            {
                return (false, "Normal module differs");
            }
            if (!NormalPressureAngle.AX(P.NormalPressureAngle))
            {
                return (false, "Normal pressure angle differs");
            }
            if (!System.Math.Abs(HelixAngle).AX(System.Math.Abs(P.HelixAngle)))
            {
                return (false, "Helix angle differs");
            }
            return (true, null);
        }
    }
}
