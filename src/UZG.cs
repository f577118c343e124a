/*
 * Abstract base that turns stored gear geometry and operating values into a factor capped at 1.
 * The constructor fixes the geometry. TG clamps the velocity, gets the specific load from EG,
 * converts units, and multiplies by the subclass's UG. UG and TG both rely on EG, which floors the
 * load per unit width.
 */
using System;
using static CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions;

namespace CALLEMEX
{
    public abstract class UZG : WPP
    {
        /// <summary>
        /// Upper limit applied to pitchLineVelocity in TG.
        /// </summary>
        private const int MaximumPitchLineVelocity = 50;
        /// <summary>
        /// Lower limit of the specific load returned by EG.
        /// </summary>
        private const int MinimumSpecificLoad = 150;

        private readonly double surfaceRoughness;
        private readonly double faceWidth;
        private readonly double radiusOfCurvature;
        private readonly double curvatureHelixAngle;
        private readonly double pressureAngle;
        private readonly double loadHelixAngle;

        /// <summary>
        /// Subclass factor, multiplied into the TG formula for the same tangentialForce.
        /// </summary>
        protected abstract double UG(double tangentialForce);

        protected UZG(double surfaceRoughness, double faceWidth, double radiusOfCurvature, double curvatureHelixAngle, double loadHelixAngle, double pressureAngle)
        {
            this.surfaceRoughness = surfaceRoughness;
            this.faceWidth = faceWidth;
            this.radiusOfCurvature = radiusOfCurvature;
            this.curvatureHelixAngle = curvatureHelixAngle;
            this.loadHelixAngle = loadHelixAngle;
            this.pressureAngle = pressureAngle;
        }

        public bool DG(double value1, double value2, ref string message)
        {
            return true;
        }

        public double TG(double parameter1, double parameter2, 
                            double parameter3, double dynamicViscosity, double parameter5, double pitchLineVelocity,
                            double parameter7, double parameter8, double parameter9, double parameter10,
                            double parameter11, double parameter12, double parameter13, double tangentialForce)
        {
            // For example, 60 becomes 50, and 30 stays 30.
            double velocity = Math.Min(pitchLineVelocity, MaximumPitchLineVelocity);
            // Math.Sin takes radians. With velocity 10 and pressureAngle 0.349 (about 20°), this
            // gives 2·10·0.342 ≈ 6.84.
            double sumVelocity = 2.0 * velocity * Math.Sin(pressureAngle);
            double specificLoad = EG(tangentialForce);
            double radius = MetresToMillimetres(radiusOfCurvature);
            // Dividing by the cosine enlarges the radius as the helix angle grows. For example, 20
            // mm at 0.524 rad gives about 23.1 mm.
            double equivalentRadius = radius / Math.Cos(curvatureHelixAngle);
            double viscosity = 1000.0 * dynamicViscosity;
            double roughness = MetresToMicrons(surfaceRoughness);
            double lubricantFactor = UG(tangentialForce);
            // If sumVelocity is zero, the load ratio becomes infinite and v exceeds 1, so TG
            // returns 1.
            double v = 0.048 * Math.Pow(specificLoad / (sumVelocity * equivalentRadius), 0.2) * Math.Pow(viscosity, -0.05) * Math.Pow(roughness, 0.25) * lubricantFactor;

            // Any value above 1 is capped at 1, and a value for which XBP.SU is true also returns
            // 1.
            if (XBP.SU(v) || v > 1.0)
            {
                return 1.0;
            }
            else
            {
                return (v);
            }
        }

        protected double EG(double tangentialForce)
        {
            double width = MetresToMillimetres(faceWidth);
            // For example, a force of 30000 with a 0.05 m face and zero helix angle gives 30000/50
            // = 600. A force of 5000 gives 100, which is raised to 150.
            double n = Math.Max(MinimumSpecificLoad, tangentialForce / (Math.Cos(loadHelixAngle) * width));
            return n;
        }
    }
}
