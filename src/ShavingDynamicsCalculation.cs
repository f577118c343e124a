/*
 * Abstract HDV subclass with no members, described as Shaving Dynamics Calculation.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Shaving Dynamics Calculation")]
    public abstract class ShavingDynamicsCalculation : HDV
    {
    }
}
