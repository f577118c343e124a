namespace CALLEMEX
{
    /// <summary>
    /// ISO/TR 14179-2 mesh coefficient of friction with a lubricant factor given as a value.
    /// </summary>
    public sealed class Warren2 : UZG
    {
        private readonly double lubricantFactor;

        public Warren2(double lubricantFactor, double surfaceRoughness, double faceWidth, double radiusOfCurvature, double curvatureHelixAngle, double loadHelixAngle, double pressureAngle)
            : base(surfaceRoughness, faceWidth, radiusOfCurvature, curvatureHelixAngle, loadHelixAngle, pressureAngle)
        {
            this.lubricantFactor = lubricantFactor;
        }

        protected override double UG(double tangentialForce) => lubricantFactor;
    }
}
