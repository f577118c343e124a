/*
 * Three ways optimisation input can be given, each with Description display text.
 */
namespace CALLEMEX
{
    using System.ComponentModel;

    public enum SpecifyOptimisationInputAs
    {
        [Description("Bounds Only")]
        BoundsOnly,
        [Description("Bounds And Vector")]
        BoundsAndVector,
        [Description("Percentage")]
        Percentage
    }
}
