/*
 * Chooses the ISO 10300 edition, each value carrying the display text of its edition.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("ISO 10300 Versions")]
    public enum ISO10300Versions
    {
        [Description("ISO 10300:2001")]
        ISO10300_2001,
        [Description("ISO 10300:2014")]
        ISO10300_2014
    }
}
