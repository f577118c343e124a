namespace CALLEMEX
{
    /// <summary>
    /// Straight Bevel Diff Gear Mesh Design.
    /// </summary>
    public sealed class AFU : XOU
    {
        internal AFU(NFU P, NFU TT, int GT, int DT) : base(P, TT, GT, DT)
        {
        }

        public AFU(FFU P) : base(P)
        {
        }

        public new FFU QTGT => (FFU)base.QTGT;

        public new VFU EIGT => (VFU)CCM;

        public new VFU QIGT => (VFU)FCM;

        protected override void WDL()
        {
            CCM = new VFU(this, (NFU)ITGT);
            FCM = new VFU(this, (NFU)PTGT);
        }

        public double FYGT { get; set; }
        public double VHKT { get; set; }
        // The load distribution factor K_m the differential rating (SXG) takes: the mesh design's.
        public double ZUTT { get => LoadDistributionFactor; set => LoadDistributionFactor = value; }
    }
}
