namespace CALLEMEX
{
    public abstract partial class LNU
    {
        public virtual bool IsGleasonCAGELink => false;

        public virtual bool IsKimosOrGEMS => false;

        public virtual bool IsKimos => false;

        public virtual bool IsGleasonGEMS => false;

        // The KIMoS or GEMS design the geometry is imported from, while DTL holds.
        public KimosXmlData HTL => ImportedXmlData;

        public virtual KimosXmlData ImportedXmlData => null;

        /// <summary>
        /// Whether the geometry comes from the Gleason CAGE link.
        /// </summary>
        public override bool GTL => IsGleasonCAGELink;

        // The Gleason CAGE link gear set the geometry comes from while GTL holds; the link sets it.
        public override GleasonGearSet SHL { get; set; }

        /// <summary>
        /// Whether the geometry comes from imported KIMoS or GEMS data.
        /// </summary>
        public override bool DTL => IsKimosOrGEMS;

        // The pressure angles of the drive and the coast flank (those of the wheel).
        public double MRL => System.Math.Abs(DAGT.FEL);

        public double DRL => System.Math.Abs(DAGT.CEL);

        // A flag of the kind of set that the Klingelnberg and the straight bevel differential sets
        // turn off.
        public virtual bool RHL => true;

        /// <summary>
        /// Whether the set is in bevel manufacturing mode: a manufacturing configuration is the
        /// active one of the mode (so its machine settings, not micro geometry, make the flanks).
        /// </summary>
        public bool IsBevelManufacturing() => HHL(CALLEMEX.Gears.GearSetModes.BevelManufacturing) != null;

        /// <summary>
        /// The ratings of the set by other methods than the one chosen, by name; none unless the
        /// kind of set offers them.
        /// </summary>
        public virtual System.Collections.Generic.Dictionary<string, CXG> BHL(LDU ratingMethod) => new System.Collections.Generic.Dictionary<string, CXG>();
    }
}
