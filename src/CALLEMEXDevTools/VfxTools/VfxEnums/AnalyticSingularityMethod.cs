/*
 * Lists the ways of treating a singularity: none, or subtracting an analytic solution.
 */
namespace CALLEMEX.CALLEMEXDevTools.VfxTools.VfxEnums
{
    public enum AnalyticSingularityMethod
    {
        None,
        SubtractAnalyticSolution
    }
}
