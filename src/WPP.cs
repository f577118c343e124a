namespace CALLEMEX
{
    /// <summary>
    /// A model of the coefficient of friction of a gear mesh.
    /// </summary>
    public interface WPP
    {
        /// <summary>
        /// Whether the model applies to the given conditions; if not, the reason is given.
        /// </summary>
        bool DG(double relativeSpecificFilmThickness, double pitchLineVelocity, ref string invalidReason);

        /// <summary>
        /// The coefficient of friction. Callers that give only the first six values leave the
        /// others at zero.
        /// </summary>
        double TG(double relativeSpecificFilmThickness, double pitchLineVelocity, double isTangential, double angleMultiplier,
            double fullFilmThreshold, double fullFilmMaxThreshold, double oilReferencePoint1 = 0, double oilReferencePoint1ViscosityValue = 0,
            double oilReferencePoint2 = 0, double oilViscosityReferenceTemperature = 0, double referenceCoefficientOfFriction = 0,
            double ambientTemperature = 0, double dedendumCircleDiameter = 0, double driven = 0);
    }
}
