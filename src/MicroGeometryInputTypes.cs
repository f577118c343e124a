/*
 * Whether micro geometry is given as modifications or as measurements.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    public enum MicroGeometryInputTypes
    {
        [Description("Modifications")]
        Modifications,
        [Description("Measurements")]
        Measurements
    }
}
