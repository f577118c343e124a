namespace CALLEMEX
{
    /// <summary>
    /// The FE program that runs the analysis scripts.
    /// </summary>
    public enum FeAnalysisTool
    {
        Ansys
    }
}
