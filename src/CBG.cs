namespace CALLEMEX
{
    using System;

    /// <summary>
    /// Single stiffness c' of a cylindrical mesh per ISO 6336-1, from the stiffness without load
    /// correction c'th·C_M·C_R·C_B·cos β (scaled by E/E_st) and the specific load F_t·K_A/b.
    /// </summary>
    public sealed class CBG
    {
        private readonly double uncorrectedStiffness;
        private readonly double applicationFactor;
        private readonly double faceWidth;
        private readonly double loadCorrectionExponent;

        public CBG(double uncorrectedStiffness, double baseHelixAngle, double pinionReferenceDiameter, double wheelReferenceDiameter, double applicationFactor, double faceWidth, double loadCorrectionExponent, double transverseContactRatio)
        {
            // ISO 6336-1 corrects c' by the specific load alone; the base helix angle, the reference
            // diameters and the transverse contact ratio of the mesh enter neither c' nor its load
            // correction (c_gamma = c'·(0.75 epsilon_alpha + 0.25) is formed by the rating).
            this.uncorrectedStiffness = uncorrectedStiffness;
            this.applicationFactor = applicationFactor;
            this.faceWidth = faceWidth;
            this.loadCorrectionExponent = loadCorrectionExponent;
        }

        /// <summary>
        /// Single stiffness c' at the tangential load F_t (N). From F_t·K_A/b = 100 N/mm (100000 N/m)
        /// upward it is the uncorrected value; below, that value times (F_t·K_A/b / 100 N/mm) to the
        /// load correction exponent (0.25 in ISO 6336-1:2006).
        /// </summary>
        public double QT(double tangentialLoad)
        {
            var specificLoad = tangentialLoad * applicationFactor / faceWidth;
            if (specificLoad >= 100000)
            {
                return uncorrectedStiffness;
            }
            return uncorrectedStiffness * Math.Pow(specificLoad / 100000, loadCorrectionExponent);
        }
    }
}
