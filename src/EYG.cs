namespace CALLEMEX
{
    using System.ComponentModel;

    /// <summary>
    /// Rateable VDI 2736 mesh geometry whose first gear carries the detailed data.
    /// </summary>
    [Description("VDI 2736 Rateable Mesh With First Gear Detail")]
    public class EYG : XYG
    {
        public QYG WAGT { get; set; }

        public LYG YAGT { get; set; }
    }
}
