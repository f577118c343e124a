namespace CALLEMEX
{
    // The rating values of the gear of a VDI 2736 mesh that carries the detailed data, with its materials.
    public class QYG : HZG
    {
        public QYG(XYG rateableMesh) : base(rateableMesh)
        {
        }

        public JHD JIUT { get; set; }

        public AHD FYUT { get; set; }
    }
}
