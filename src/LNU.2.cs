namespace CALLEMEX
{
    public abstract partial class LNU
    {
        public virtual bool IsGleasonCAGELink => false;

        public virtual bool IsKimosOrGEMS => false;

        public virtual bool IsKimos => false;

        public virtual bool IsGleasonGEMS => false;

        /// <summary>
        /// Whether the geometry comes from the Gleason CAGE link.
        /// </summary>
        public override bool GTL => IsGleasonCAGELink;

        /// <summary>
        /// Whether the geometry comes from imported KIMoS or GEMS data.
        /// </summary>
        public override bool DTL => IsKimosOrGEMS;

        // The pressure angles of the drive and the coast flank (those of the wheel).
        public double MRL => System.Math.Abs(DAGT.FEL);

        public double DRL => System.Math.Abs(DAGT.CEL);
    }
}
