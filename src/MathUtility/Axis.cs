/*
 * Enum of the three coordinate axes, X, Y and Z.
 */
namespace CALLEMEX.MathUtility
{
    public enum Axis
    {
        X,
        Y,
        Z
    }
}
