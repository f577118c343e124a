/*
 * Supplies one fixed friction coefficient for the whole mesh: DG checks it and TG returns it,
 * whatever operating inputs are passed.
 */
namespace CALLEMEX
{
    /// <summary>
    /// A user-specified mesh coefficient of friction, the same at every point of the mesh.
    /// </summary>
    public sealed class ConstantMeshFrictionCoefficient : WPP
    {
        private readonly double coefficient;

        public ConstantMeshFrictionCoefficient(double coefficient)
        {
            this.coefficient = coefficient;
        }

        /// <summary>
        /// The film thickness and velocity are not used; only a NaN or negative coefficient fails,
        /// with the reason written to invalidReason.
        /// </summary>
        public bool DG(double relativeSpecificFilmThickness, double pitchLineVelocity, ref string invalidReason)
        {
            if (double.IsNaN(coefficient) || coefficient < 0)
            {
                invalidReason = "The user-specified coefficient of friction must be a number that is not negative.";
                return false;
            }
            return true;
        }

        public double TG(double P1, double P2, double P3, double P4, double P5, double P6, double P7, double P8, double P9, double P10, double P11, double P12, double P13, double P14) => coefficient;
    }
}
