/*
 * Sources of tip relief; None is the only member, with its display description.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    public enum TipReliefSource
    {
        [Description("None")]
        None
    }
}
