/*
 * Enum of efficiency rating methods, holding only Average.
 */
namespace CALLEMEX.Materials.Efficiency
{
    public enum EfficiencyRatingMethod
    {
        Average,
    }
}
