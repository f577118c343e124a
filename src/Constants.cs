/*
 * Exposes pi as a compile-time constant equal to Math.PI.
 */
namespace CALLEMEX
{
    public static class Constants
    {
        public const double Pi = System.Math.PI;
    }
}
