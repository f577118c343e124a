/*
 * Runs a hobbing process simulation over a TND built from the given design and exposes its lead,
 * pitch, profile, gear shape, mark-on-shaft and total modification sub-calculations. Each
 * protected override getter creates a fresh sub-calculation from PYET, stores it in a field and
 * returns that object's result. The matching public property returns whatever instance the latest
 * such read stored. KIV runs the base step and then calls each sub-calculation's KIV in a fixed
 * order.
 */
namespace CALLEMEX
{
    using System.Collections.Generic;

    using System.ComponentModel;



    using CALLEMEX.Utility.Property;

    [DescriptionAttribute("Hobbing Process Simulation New")]

    public sealed class ZPD : UXD<TND>
    {
        private OPD pitchCalculation;
        private KPD gearShapeCalculation;
        private MFD markOnShaftCalculation;

        private QND totalModification;

        private APD leadCalculation;

        private YPD profileCalculation;

        /// <summary>
        /// Mark on shaft is the only sub-calculation created here; the getter assigns the field
        /// itself, and the constructor then assigns the same instance again.
        /// </summary>
        public ZPD(JKD design) : base(new TND(design)) { this.markOnShaftCalculation = NewMarkOnShaftCalculation; }

        /// <summary>
        /// Each read replaces leadCalculation, so GHJT is null until this getter has run and
        /// afterwards returns the instance from the latest read.
        /// </summary>
        protected override ZFD IIV { get { this.leadCalculation = new APD(this.PYET); return this.leadCalculation.NYET; } }

        [ExpandablePropertyAttribute("Hobbing Process Lead Calculation", new UVL[] { })]
        public APD GHJT { get { return this.leadCalculation; } }
        protected override SFD PIV { get { this.pitchCalculation = new OPD(this.PYET); return this.pitchCalculation.VYET; } }

        [ExpandablePropertyAttribute("Hobbing Process Pitch Calculation", new UVL[] { })]
        public OPD DHJT { get { return this.pitchCalculation; } }
        /// <summary>
        /// Returns the new YPD's shared HXD wrapper rather than a separate copy, so that wrapper
        /// keeps being refreshed by that YPD's later property changes.
        /// </summary>
        protected override HXD NIV { get { this.profileCalculation = new YPD(this.PYET); return this.UHJT.OYET; } }

        [ExpandablePropertyAttribute("Hobbing Process Profile Calculation", new UVL[] { })]
        public YPD UHJT { get { return this.profileCalculation; } }
        protected override BFD OIV { get { this.gearShapeCalculation = new KPD(this.PYET); return this.gearShapeCalculation.YZET; } }

        [ExpandablePropertyAttribute("Hobbing Process Gear Shape Calculation", new UVL[] { })]
        public KPD MHJT { get { return this.gearShapeCalculation; } }
        private MFD NewMarkOnShaftCalculation { get { this.markOnShaftCalculation = new MFD(this.PYET); return this.markOnShaftCalculation; } }

        [ExpandablePropertyAttribute("Hobbing Process Mark On Shaft Calculation", new UVL[] { })]
        public MFD JHJT { get { return this.markOnShaftCalculation; } }
        protected override MXD VIV { get { this.totalModification = new QND(this.PYET); return this.totalModification.LSET; } }

        [ExpandablePropertyAttribute("Hobbing Process Total Modification", new UVL[] { })]
        public QND QHJT { get { return this.totalModification; } }

        public override void KIV()
        {
            // Every sub-calculation is dereferenced after base.KIV, so each field must already
            // hold an instance by then, or a null reference exception follows.
            base.KIV();
            this.pitchCalculation.KIV();
            this.gearShapeCalculation.KIV();
            this.markOnShaftCalculation.KIV();
            this.totalModification.KIV();
            this.leadCalculation.KIV();
            this.profileCalculation.KIV();
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Passes the base entries through unchanged and adds none of its own.
                foreach (var property in base.invalidReportableProperties) { yield return property; }
            }
        }

        /// <summary>
        /// Matches the DescriptionAttribute text on the class.
        /// </summary>
        public override string Name { get { return "Hobbing Process Simulation New"; } }
    }
}
