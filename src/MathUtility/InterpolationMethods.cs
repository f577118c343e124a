/*
 * Names the interpolation and root-finding methods that can be chosen.
 */
namespace CALLEMEX.MathUtility
{
    public enum InterpolationMethods
    {
        Linear,
        Brent,
        Newton,
        Akima,
        Combi,
        FindBestX
    }
}
