namespace CALLEMEX
{
    public static class XGL
    {
        // Name of the chart series that shows the original design.
        public const string JCN = "Original Design";
    }
}
