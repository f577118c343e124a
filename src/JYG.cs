namespace CALLEMEX
{
    using System.ComponentModel;

    /// <summary>
    /// Rateable VDI 2736 mesh geometry whose second gear carries the detailed data.
    /// </summary>
    [Description("VDI 2736 Rateable Mesh With Second Gear Detail")]
    public class JYG : XYG
    {
        public LYG WAGT { get; set; }

        public QYG YAGT { get; set; }
    }
}
