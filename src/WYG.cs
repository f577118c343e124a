namespace CALLEMEX
{
    using System.ComponentModel;

    /// <summary>
    /// Rateable VDI 2736 mesh of two plastic gears, in WAGT and YAGT.
    /// </summary>
    [Description("VDI 2736 Plastic Plastic Rateable Mesh")]
    public sealed class WYG : Gears.RatingVDI2736.PlasticVDI2736RateableMesh
    {
        public WYG()
        {
            WAGT = new LYG(this);
            YAGT = new LYG(this);
        }

        public new LYG WAGT { get => (LYG)base.WAGT; set => base.WAGT = value; }

        public new LYG YAGT { get => (LYG)base.YAGT; set => base.YAGT = value; }
    }
}
