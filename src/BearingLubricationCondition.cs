/*
 * Lists the bearing lubrication conditions, each with a display description.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    public enum BearingLubricationCondition
    {
        [Description("None")]
        None,
        [Description("Flinger/Carrier")]
        FlingerCarrier
    }
}
