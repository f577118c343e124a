/*
 * Enum of lubrication methods. Description attributes give the display text for the type and for
 * each member, with spaces between the words.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Lubrication Methods")]
    public enum LubricationMethods
    {
        [Description("Dip Lubrication")]
        DipLubrication,

        [Description("Spray Lubrication")]
        SprayLubrication,

        [Description("Additional Spray Lubrication")]
        AdditionalSprayLubrication,

        [Description("Submerged")]
        Submerged
    }
}
