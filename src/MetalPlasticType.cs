/*
 * Distinguishes metal from plastic material; Metal is the default value 0.
 */
namespace CALLEMEX
{
    public enum MetalPlasticType
    {
        Metal,
        Plastic
    }
}
