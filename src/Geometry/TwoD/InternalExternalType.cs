/*
 * Marks a geometry as either External or Internal.
 */
namespace CALLEMEX.Geometry.TwoD
{
    public enum InternalExternalType
    {
        External,
        Internal
    }
}
