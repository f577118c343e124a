/*
 * Whether a targeted property is to be minimised or maximised, with display descriptions.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    public enum TargetingPropertyTo
    {
        [Description("Minimise")]
        Minimise,
        [Description("Maximise")]
        Maximise
    }
}
