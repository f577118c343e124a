/*
 * Chooses whether contact ratios come from design or operating values.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    public enum ContactRatioDataSource
    {
        [Description("Design")]
        Design,
        [Description("Operating")]
        Operating
    }
}
