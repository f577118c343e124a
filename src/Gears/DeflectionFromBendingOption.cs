/*
 * Options for how deflection from bending is found, including None.
 */
namespace CALLEMEX.Gears
{
    public enum DeflectionFromBendingOption
    {
        AccurateCalculation,
        BasicISO,
        EstimatedFromFEModel,
        None,
    }
}
