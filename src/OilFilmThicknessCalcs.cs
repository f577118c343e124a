/*
 * Three WPP implementations, each computing a dimensionless friction coefficient in TG from a few
 * of its arguments and its constructor values. Each returns 1 when XBP.SU is true for the result
 * or when the result exceeds 1. ASG works in inches, FSG in millimetres and microns, and XSG uses
 * its inputs as given. ASG and FSG accept every input in DG, while XSG's DG bounds its computed
 * coefficient.
 */
namespace CALLEMEX
{
    public sealed class ASG : WPP
    {
        private readonly double pinionEffectiveFaceWidth_;
        private readonly double longitudinalPinionLoad_;

        public ASG(double pinionEffectiveFaceWidth, double longitudinalPinionLoad)
        {
            pinionEffectiveFaceWidth_ = pinionEffectiveFaceWidth;
            longitudinalPinionLoad_ = longitudinalPinionLoad;
        }

        public bool DG(double relativeSpecificFilmThickness, double pitchLineVelocity, ref string invalidReason)
        {
            return true;
        }

        public double TG(double relativeSpecificFilmThickness, double pitchLineVelocity, double isTangential, double angleMultiplier, double fullFilmThreshold, double fullFilmMaxThreshold, double oilReferencePoint1, double oilReferencePoint1ViscosityValue, double oilReferencePoint2, double oilViscosityReferenceTemperature, double referenceCoefficientOfFriction, double ambientTemperature, double dedendumCircleDiameter, double driven)
        {
            // The stored value is converted to inches and then scaled by 10^6. For example,
            // 2.54e-5 m is 0.001 in, which gives 1000.
            double roughness = 1000000.0 * CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.MetresToInches(longitudinalPinionLoad_);
            double velocityInches = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.MetresToInches(pitchLineVelocity);
            double filmThicknessInches = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.MetresToInches(relativeSpecificFilmThickness);
            // ASG and FSG both take this value from SCV.GM.KOQG.QXY of angleMultiplier, whereas
            // XSG uses SCV.PG.VXQG.QXY of fullFilmThreshold.
            double viscosity = SCV.GM.KOQG.QXY(angleMultiplier);
            double faceWidthInches = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.MetresToInches(pinionEffectiveFaceWidth_);
            // With roughness ≥ 0 the numerator is positive. A zero velocity, film thickness, face
            // width or viscosity then makes the denominator 0, which gives +∞, and the cap below
            // turns that into 1.
            double coefficient = 0.6 * ((roughness + 22) / 35) / (System.Math.Pow(viscosity, 0.125) * System.Math.Pow(velocityInches, 1.0 / 3.0) * System.Math.Pow(filmThicknessInches, 1.0 / 6.0) * System.Math.Sqrt(faceWidthInches));

            if (XBP.SU(coefficient) || coefficient > 1) return 1;
            return coefficient;
        }
    }

    public sealed class FSG : WPP
    {
        private readonly double meshVirtualCylinderCurvatureRadius_;
        private readonly double pinionEffectiveFaceWidth_;
        private readonly double longitudinalPinionLoad_;

        public FSG(double meshVirtualCylinderCurvatureRadius, double pinionEffectiveFaceWidth, double longitudinalPinionLoad)
        {
            meshVirtualCylinderCurvatureRadius_ = meshVirtualCylinderCurvatureRadius;
            pinionEffectiveFaceWidth_ = pinionEffectiveFaceWidth;
            longitudinalPinionLoad_ = longitudinalPinionLoad;
        }

        public bool DG(double relativeSpecificFilmThickness, double pitchLineVelocity, ref string invalidReason)
        {
            return true;
        }

        public double TG(double relativeSpecificFilmThickness, double pitchLineVelocity, double isTangential, double angleMultiplier, double fullFilmThreshold, double fullFilmMaxThreshold, double oilReferencePoint1, double oilReferencePoint1ViscosityValue, double oilReferencePoint2, double oilViscosityReferenceTemperature, double referenceCoefficientOfFriction, double ambientTemperature, double dedendumCircleDiameter, double driven)
        {
            // dedendumCircleDiameter divided by the stored load in millimetres; for example, 0.02
            // m becomes 20 mm.
            double loadRatio = dedendumCircleDiameter / CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.MetresToMillimetres(longitudinalPinionLoad_);
            double curvatureMicrons = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.MetresToMicrons(meshVirtualCylinderCurvatureRadius_);
            double filmThickness = relativeSpecificFilmThickness;
            double viscosity = SCV.GM.KOQG.QXY(angleMultiplier);
            double faceWidthMillimetres = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.MetresToMillimetres(pinionEffectiveFaceWidth_);
            // 0.12 times the fourth root of the combined ratio; a ratio of 16 gives 0.12 × 2 =
            // 0.24. A zero denominator gives +∞, which is capped to 1.
            double coefficient = 0.12 * System.Math.Pow(loadRatio * curvatureMicrons / (faceWidthMillimetres * filmThickness * viscosity), 0.25);
            if (XBP.SU(coefficient) || coefficient > 1) return 1;
            return coefficient;
        }
    }

    public sealed class XSG : WPP
    {
        public XSG()
        { }

        public bool DG(double relativeSpecificFilmThickness, double pitchLineVelocity, ref string invalidReason)
        {
            double radiusA = 0;
            double radiusB = 0;
            if (radiusA > 0.4 || radiusA > 1.3)
                return false;
            if (radiusB > 0.4 || radiusB > 1.3)
                return false;
            double geometricalParameter = 0;
            if (geometricalParameter > 2500)
                return false;
            // EPP.P is called with this instance and the two arguments. Only results from 0.02 to
            // 0.08 inclusive are accepted.
            double coefficient = EPP.P(this, relativeSpecificFilmThickness, pitchLineVelocity);
            if (coefficient < 0.02 || coefficient > 0.08)
                return false;
            return true;
        }

        public double TG(double relativeSpecificFilmThickness, double pitchLineVelocity, double isTangential, double angleMultiplier, double fullFilmThreshold, double fullFilmMaxThreshold, double oilReferencePoint1, double oilReferencePoint1ViscosityValue, double oilReferencePoint2, double oilViscosityReferenceTemperature, double referenceCoefficientOfFriction, double ambientTemperature, double dedendumCircleDiameter, double driven)
        {
            double velocity = pitchLineVelocity;
            double filmThickness = relativeSpecificFilmThickness;
            double lubricantValue = SCV.PG.VXQG.QXY(fullFilmThreshold);
            // A product of 16 gives 16^−0.25 = 0.5, so the coefficient is 0.325 × 0.5 = 0.1625. A
            // zero product gives +∞, which the cap returns as 1.
            double coefficient = 0.325 * System.Math.Pow(velocity * filmThickness * lubricantValue, -0.25);
            if (XBP.SU(coefficient) || coefficient > 1) return 1;
            return coefficient;
        }
    }
}
