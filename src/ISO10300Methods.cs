/*
 * Picks ISO 10300 method B1 or B2, fixed at values 0 and 1.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    public enum ISO10300Methods
    {
        [Description("Method B1")]
        MethodB1 = 0,

        [Description("Method B2")]
        MethodB2 = 1
    }
}
