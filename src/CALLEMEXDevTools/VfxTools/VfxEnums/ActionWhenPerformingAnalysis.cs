/*
 * Lists the choices for an analysis: skip it, follow the selection, or always regenerate.
 */
namespace CALLEMEX.CALLEMEXDevTools.VfxTools.VfxEnums
{
    public enum ActionWhenPerformingAnalysis
    {
        DoNotPerformAnalysis,
        AsSelected,
        AlwaysRegenerate
    }
}
