/*
 * A plastic stress cycle labelled for bending, adding no members.
 */
namespace CALLEMEX
{
    [System.ComponentModel.Description("Plastic Bending Stress Cycle")]
    public sealed class PlasticBendingStressCycle : PlasticStressCycle
    {
    }
}
