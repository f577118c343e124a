/*
 * Choices for handling values that fall outside a data range. Each member carries a Description
 * attribute whose display text equals its name.
 */
using System.ComponentModel;

namespace CALLEMEX.MathUtility
{
    public enum ExtrapolationOptions
    {
        [Description("None")]
        None,
        [Description("Extrapolate")]
        Extrapolate,
        [Description("Flat")]
        Flat,
        [Description("Clip")]
        Clip,
        [Description("Shield")]
        Shield
    }
}
