/*
 * Lists chart kinds, each with a Description attribute giving its display text, such as "Safety
 * Factor" for SafetyFactor.
 */
using System.ComponentModel;

namespace CALLEMEX.Gears
{
    public enum ChartType
    {
        [Description("Damage")]
        Damage,
        [Description("Safety Factor")]
        SafetyFactor,
        [Description("Reliability")]
        Reliability,
        [Description("Highest Stress")]
        HighestStress
    }
}
