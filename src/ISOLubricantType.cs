/*
 * Lists lubricant types, including a custom set, each with a display description that can differ
 * from its name, as PolyaGlycol's does.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("ISO Lubricant Type")]
    public enum ISOLubricantType
    {
        [Description("Mineral")]
        Mineral,

        [Description("Polyalkylene Glycol")]
        PolyaGlycol,

        [Description("Oil 1")]
        Oil1,

        [Description("Oil FF1")]
        OilFF1,

        [Description("Custom Set")]
        CustomSet
    }
}
