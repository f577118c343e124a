namespace CALLEMEX
{
    /// <summary>
    /// Contact line of a conical contact stiffness node: its start, end and middle points on the
    /// tooth surface.
    /// </summary>
    public sealed class XGU
    {
        public ZDD MT { get; set; }

        public ZDD UT { get; set; }

        public ZDD DT { get; set; }
    }
}
