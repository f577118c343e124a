/*
 * An enumeration of four ways of choosing NURBS interpolator parameters.
 */
namespace CALLEMEX
{
    public enum NurbsInterpolatorParameterMethod
    {
        Uniform,
        ChordLength,
        Centripetal,
        EqualSpan,
    }
}
