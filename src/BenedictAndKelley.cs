namespace CALLEMEX
{
    /// <summary>
    /// Benedict and Kelley's mesh coefficient of friction, f = 0.0127 C<sub>R</sub> log10(3.17e8 ...),
    /// with the roughness factor C<sub>R</sub> = 50 / (50 - R<sub>a</sub> in microinches), for a
    /// mean roughness and a face width. The calculation is MaterialDatabaseCoreDiameterUnit's.
    /// </summary>
    public sealed class BenedictAndKelley : WPP
    {
        private readonly MaterialDatabaseCoreDiameterUnit calculation;

        public BenedictAndKelley(double roughness, double faceWidth)
        {
            calculation = new MaterialDatabaseCoreDiameterUnit(roughness, faceWidth);
        }

        /// <summary>
        /// Valid while the roughness factor is at most 3.
        /// </summary>
        public bool DG(double relativeSpecificFilmThickness, double pitchLineVelocity, ref string invalidReason) =>
            calculation.VerifyRootDiameter(relativeSpecificFilmThickness, pitchLineVelocity, ref invalidReason);

        /// <summary>
        /// The coefficient of friction at one point of the line of action.
        /// </summary>
        public double RG(double P, double TT, double GT, double DT, double UT, double MT) =>
            calculation.CalculateRootDiameter(P, TT, GT, DT, UT, MT);

        /// <summary>
        /// The coefficient of friction averaged over the part of the line of action between the
        /// seventh and the eighth values, at most 1.
        /// </summary>
        public double TG(double relativeSpecificFilmThickness, double pitchLineVelocity, double isTangential, double angleMultiplier,
            double fullFilmThreshold, double fullFilmMaxThreshold, double oilReferencePoint1 = 0, double oilReferencePoint1ViscosityValue = 0,
            double oilReferencePoint2 = 0, double oilViscosityReferenceTemperature = 0, double referenceCoefficientOfFriction = 0,
            double ambientTemperature = 0, double dedendumCircleDiameter = 0, double driven = 0) =>
            calculation.CalculateMinimumSafetyFactor(relativeSpecificFilmThickness, pitchLineVelocity, isTangential, angleMultiplier,
                fullFilmThreshold, fullFilmMaxThreshold, oilReferencePoint1, oilReferencePoint1ViscosityValue, oilReferencePoint2,
                oilViscosityReferenceTemperature, referenceCoefficientOfFriction, ambientTemperature, dedendumCircleDiameter, driven);
    }
}
