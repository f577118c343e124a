/*
 * Lists the AGMA tolerance standards a user can pick, each with a display description.
 */
namespace CALLEMEX
{
    using System.ComponentModel;

    public enum AGMAToleranceStandard
    {
        [Description("AGMA 2015")]
        AGMA2015,
        [Description("AGMA 2000")]
        AGMA2000
    }
}
