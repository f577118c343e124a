/*
 * Selects which statistic to take (maximum, minimum or mean), each with a display description.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Max Min Mean")]
    public enum MaxMinMean
    {
        [Description("Maximum")]
        Max,
        [Description("Minimum")]
        Min,
        [Description("Mean")]
        Mean
    }
}
