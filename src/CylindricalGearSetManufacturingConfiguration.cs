using System;
using System.Xml;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Manufacturing configuration of a cylindrical gear set.
    /// </summary>
    [Description("Cylindrical Set Manufacturing Config")]
    public sealed class KKD :
        CKG
        ,
        TTV
    {
        [BJV("IsTemporary")]
        private bool isTemporary;

        /// <summary>
        /// Constructor. Named by the set that makes it (PWU.KSV, PWU.HRFT), once it is in the
        /// set's list: naming it here checked the name against that list, which made another one.
        /// </summary>
        /// <param name="gearSet">The parent gear set.</param>
        public KKD(PWU gearSet)
            : base(gearSet, false)
        {
        }

        /// <summary>
        /// Constructor to read from file.
        /// </summary>
        /// <param name="element">XmlElement to read</param>
        /// <param name="gearSet">Parent</param>
        public KKD(XmlElement element, DCU gearSet)
            : base(element, gearSet)
        {
        }

        // True for a configuration that is not kept when a design is opened.
        public bool FKET
        {
            get => isTemporary;
            set => isTemporary = value;
        }

        [field: Serialisation.Transient]
        public event EventHandler Changed;

        /// <summary>
        /// Listeners of this object are notified first, then the base class.
        /// </summary>
        public override void OnChanged()
        {
            QEV.LT(Changed, this);
            base.OnChanged();
        }

        /// <summary>
        /// Disposes of this.
        /// </summary>
        /// <param name="disposing">True iff we're disposing of everything.</param>
        protected override void UTV(bool disposing)
        {
            // Handlers are cleared first so that no Changed event is raised during teardown.
            if (disposing)
            {
                Changed = null;

                // The configuration is removed from the parent's list only while the gear set is
                // still valid.
                if (Design.SBRT())
                {
                    Design.KSV.Remove(this);
                }
            }

            base.UTV(disposing);
        }

        public PWU GearSet
        {
            get { return Design; }
        }

        /// <summary>
        /// Parent gear set.
        /// </summary>
        public PWU Design
        {
            get { return (PWU)base.MFW; }
        }

        public new PWU MFW => Design;

        public override IEnumerable<CKG> ITV
        {
            get
            {
                // An invalid gear set has no siblings, and its configuration list is not read;
                // nor is that of a set that has none yet (reading KSV would make its default one).
                if (!Design.SBRT() || !Design.CXCT)
                {
                    return Enumerable.Empty<CKG>();
                }

                return Design.KSV.Cast<CKG>();
            }
        }

        protected override NRG TTV(XmlElement element, JCU gear)
        {
            return new JKD(element, (DZU)gear, this);
        }

        protected override ORG GTV(
            XmlElement element,
            CCU mesh)
        {
            return new RKD(
                element,
                (QYU)mesh,
                this);
        }

        // A load case of the set rated on this configuration's gears (the power flow mode's analysis).
        protected override RKG PTV(LDU P, GearSetModes TT) => new ManufacturedGearSetLoadCase(this, (HUU)P);

        protected override KKG NTV(string P) => new CylindricalManufacturedGearSetDutyCycle(this, P);

        /// <summary>
        /// The copy belongs to the same gear set but is not added to its configuration list.
        /// CopyToParent does that.
        /// </summary>
        public override CKG OTV()
        {
            CKG copy =
                (CKG)MJY(Design);
            return copy;
        }

        public override CKG VTV()
        {
            KKD copy =
                (KKD)OTV();
            // The name is made unique before the copy is added, so the copy never clashes with an
            // existing configuration. ' ' is the separator passed to UniqueName, and the
            // comparison is culture-sensitive.
            copy.Name = LJV.CU(copy.Name, Design.KSV, ' ', StringComparison.CurrentCulture);
            Design.KSV.Add(copy);
            return copy;
        }

        public override NRG HTV(JCU gear)
        {
            return new JKD((DZU)gear, this);
        }

        public override ORG HTV(CCU mesh)
        {
            return new RKD((QYU)mesh, this);
        }

        #region "Hide inherited members"

        [Browsable(false)]
        [NamedObjectListAttribute(
            "Cylindrical Mesh Manufacturing Configurations",
            new NamedObjectHandlerAttribute[] { })]
        public new IReadOnlyList<RKD> JTGT
        {
            // Every mesh configuration must be of the cylindrical type, or Cast throws when the
            // list is built. Each call returns a new list.
            get
            { return base.JTGT.Cast<RKD>().ToList(); }
        }

        [NamedObjectListAttribute(
            "Cylindrical Gear Manufacturing Configurations",
            new NamedObjectHandlerAttribute[] { })]
        public new IReadOnlyList<JKD> NTGT
        {
            get
            {
                return base.NTGT.Cast<JKD>().ToList();
            }
        }

        /// <summary>
        /// Only the gear set's status is added, and nothing is added when the gear set is null.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            HHV owner;
            var gearSet = Design;
            owner = gearSet;
            if (owner != null)
            {
                status.FZRG(owner.Status);
            }
        }

        public override IEnumerable<HHV> RelatedStatusOwners
        {
            get
            {
                // Status also covers every manufactured gear and every mesh configuration, in
                // addition to the base owners.
                return base.RelatedStatusOwners.Concat(NTGT).Concat(JTGT);
            }
        }

        #endregion
    }
}
