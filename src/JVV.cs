/*
 * Adds nothing to ChartLegendDefinition except a distinct type.
 */
namespace CALLEMEX
{
    using CALLEMEX.UtilityGUI.Charts;

    public class JVV : ChartLegendDefinition
    {
    }
}
