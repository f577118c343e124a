/*
 * Enum of lubricant delivery kinds. Description attributes give the display text for the type and
 * for each member.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Lubricant Delivery")]
    public enum LubricantDelivery
    {
        [Description("Oil")]
        Oil,

        [Description("Spray Cooling")]
        SprayCooling,

        [Description("Splash")]
        Splash
    }
}
