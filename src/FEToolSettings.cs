namespace CALLEMEX
{
    /// <summary>
    /// The FE program that an FE model's analyses run in.
    /// </summary>
    public sealed class FEToolSettings
    {
        public FEToolSettings(FeAnalysisTool tool)
        {
            Tool = tool;
        }

        public FeAnalysisTool Tool { get; set; }
    }
}
