/*
 * Builds a JID from a JKD and exposes a set of sub-calculations, each constructed from PYET. The
 * cutter and shaft-mark calculations are created in the constructor. The other five are created
 * inside the overridden getters IIV, PIV, NIV, OIV and VIV, which build a fresh object on each
 * read, keep it in a field and return one of its members. The public ExpandableProperty getters
 * return those stored fields, so they give null until the matching override has been read at least
 * once. KIV forwards to the base and then to every sub-calculation.
 */
namespace CALLEMEX
{
    using CALLEMEX.Utility.Property;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;

    [Description("Worm Grinding Process Simulation New")]
    public sealed class WXD : UXD<JID>
    {
        private SAD pitchCalculation;

        private IAD gearShapeCalculation;

        private NID totalModificationCalculation;

        private WAD leadCalculation;

        private WormProfileModification profileCalculation;

        //cutter calculation
        private NXD cutterCalculation;

        private VXD markOnShaftCalculation;

        public WXD(JKD source)
            : base(new JID(source))
        {
            // Each New... getter assigns its own field as well as returning the object, so the
            // assignment stores the same instance again. PYET is already available because the
            // base constructor has run.
            cutterCalculation = NewCutterCalculation;
            markOnShaftCalculation = NewMarkOnShaftCalculation;
        }

        /// <summary>
        /// Adds no entries of its own and yields exactly the base list.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var e in base.invalidReportableProperties)
                {
                    yield return e;
                }
            }
        }

        public override string Name
        {
            get { return "Worm Gringding Process Simulation New"; }
        }

        protected override ZFD IIV
        {
            get
            {
                // Every read of IIV replaces leadCalculation, so UZET shows the object from the
                // most recent read.
                leadCalculation = new WAD(PYET);
                return leadCalculation.NYET;
            }
        }

        [ExpandableProperty("Worm Grinding Process Lead Calculation")]
        public WAD UZET
        {
            get
            {
                return leadCalculation;
            }
        }

        protected override SFD PIV
        {
            get
            {
                // A new SAD is built on each read, and FZET returns the latest one.
                pitchCalculation = new SAD(PYET);
                return pitchCalculation.VYET;
            }
        }

        protected override HXD NIV
        {
            get
            {
                // NIV keeps the newest WormProfileModification for MZET.
                profileCalculation = new WormProfileModification(PYET);
                return profileCalculation.OYET;
            }
        }

        [ExpandableProperty("Worm Grinding Process Profile Calculation")]
        public WormProfileModification MZET
        {
            get
            {
                return profileCalculation;
            }
        }

        protected override BFD OIV
        {
            get
            {
                // OIV replaces gearShapeCalculation on each read, and EZET exposes it.
                gearShapeCalculation = new IAD(PYET);
                return gearShapeCalculation.YZET;
            }
        }

        [ExpandableProperty("Worm Grinding Process Gear Shape Calculation")]
        public IAD EZET
        {
            get
            {
                return gearShapeCalculation;
            }
        }

        private VXD NewMarkOnShaftCalculation
        {
            get
            {
                // Reading this getter again would replace the object that QZET returns.
                markOnShaftCalculation = new VXD(PYET);
                return markOnShaftCalculation;
            }
        }

        [ExpandableProperty("Worm Grinding Process Mark On Shaft Calculation")]
        public VXD QZET
        {
            get
            {
                return markOnShaftCalculation;
            }
        }

        protected override MXD VIV
        {
            get
            {
                // VIV refreshes totalModificationCalculation, which CZET returns.
                totalModificationCalculation = new NID(PYET);
                return totalModificationCalculation.LSET;
            }
        }

        private NXD NewCutterCalculation
        {
            get
            {
                cutterCalculation = new NXD(PYET);
                return cutterCalculation;
            }
        }

        [ExpandableProperty("Worm Grinding Cutter Calculation")]
        public NXD KZET
        {
            get
            {
                return cutterCalculation;
            }
        }

        [ExpandableProperty("Worm Grinding Process Total Modification Calculation")]
        public NID CZET
        {
            get
            {
                return totalModificationCalculation;
            }
        }

        [ExpandableProperty("Worm Grinding Process Pitch Calculation")]
        public SAD FZET
        {
            get
            {
                return pitchCalculation;
            }
        }

        public override void KIV()
        {
            base.KIV();
            // The five getter-filled fields are dereferenced here, so PIV, OIV, VIV, IIV and NIV
            // must already have been read (within base.KIV or earlier). Otherwise a
            // NullReferenceException is thrown.
            pitchCalculation.KIV();
            gearShapeCalculation.KIV();
            totalModificationCalculation.KIV();
            leadCalculation.KIV();
            profileCalculation.KIV();
            cutterCalculation.KIV();
            markOnShaftCalculation.KIV();
        }
    }
}
