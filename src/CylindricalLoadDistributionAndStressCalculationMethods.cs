/*
 * An enum of two values: Minimum (0) and Average (1), in declaration order.
 */
namespace CALLEMEX
{
    public enum CylindricalLoadDistributionAndStressCalculationMethods
    {
        Minimum,
        Average
    }
}
