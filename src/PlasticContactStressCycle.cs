/*
 * A plastic stress cycle labelled for contact, adding no members.
 */
namespace CALLEMEX
{
    [System.ComponentModel.Description("Plastic Contact Stress Cycle")]
    public sealed class PlasticContactStressCycle : PlasticStressCycle
    {
    }
}
