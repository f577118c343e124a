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
    public sealed class CylindricalGearSetManufacturingConfiguration :
        GearSetManufacturingConfiguration
        ,
        IGearSetCalculationStatus,
        IChangeNotifier
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="gearSet">The parent gear set.</param>
        public CylindricalGearSetManufacturingConfiguration(CylindricalGearSet gearSet)
            : base(gearSet, false)
        {
        }

        /// <summary>
        /// Constructor to read from file.
        /// </summary>
        /// <param name="element">XmlElement to read</param>
        /// <param name="gearSet">Parent</param>
        public CylindricalGearSetManufacturingConfiguration(XmlElement element, CylindricalGearSet gearSet)
            : base(element, gearSet)
        {
        }

        [field: NotPersisted]
        public event EventHandler Changed;

        /// <summary>
        /// Listeners of this object are notified first, then the base class, then every live snap
        /// that belongs to this configuration on either gear.
        /// </summary>
        public override void OnChanged()
        {
            EventsHelper.Raise(Changed, this);
            base.OnChanged();
            foreach (var snap in this.CylindricalGearManufacturingConfigurationSnaps)
            {
                snap.OnChanged();
            }
        }

        /// <summary>
        /// Status applies only when at least one gear of the set has this configuration selected.
        /// </summary>
        public override bool calculationHasStatus
        {
            get { return Design.Gears.Any(UsesThisConfiguration); }
        }

        /// <summary>
        /// Snaps are gathered from the current configurations of Gear A and Gear B. A gear without
        /// a configuration adds nothing, so the result can be empty.
        /// </summary>
        internal IEnumerable<CylindricalGearManufacturingConfigurationSnap> CylindricalGearManufacturingConfigurationSnaps
        {
            get
            {
                List<CylindricalGearManufacturingConfigurationSnap> snaps
                    = new List<CylindricalGearManufacturingConfigurationSnap>();
                var gearA = Design.GearAManufacturingConfiguration(false);
                if (gearA != null)
                {
                    snaps.AddRange(SnapsFor(gearA.SidesToApplyTo));
                }

                var gearB = Design.GearBManufacturingConfiguration(false);
                if (gearB != null)
                {
                    snaps.AddRange(SnapsFor(gearB.SidesToApplyTo));
                }

                return snaps;
            }
        }

        List<CylindricalGearManufacturingConfigurationSnap> SnapsFor(IEnumerable<SingleFlankRating> ratings)
        {
            List<CylindricalGearManufacturingConfigurationSnap> snaps
                = new List<CylindricalGearManufacturingConfigurationSnap>();
            foreach (var rating in ratings)
            {
                // A rating is kept only if it is a snap, still exists, and its owner's set
                // configuration is this one. All other ratings are skipped.
                var snap = rating as CylindricalGearManufacturingConfigurationSnap;
                if (snap != null)
                {
                    if (snap.Exists && snap.Owner.SetConfiguration == this)
                    {
                        snaps.Add(snap);
                    }
                }
            }

            return snaps;
        }

        /// <summary>
        /// Disposes of this.
        /// </summary>
        /// <param name="disposing">True iff we're disposing of everything.</param>
        protected override void Dispose(bool disposing)
        {
            // Handlers are cleared first so that no Changed event is raised during teardown. Once
            // a snap's Exists is false, the snap no longer passes SnapsFor, so it drops out of
            // later snap lists.
            if (disposing)
            {
                Changed = null;
                foreach (var snap in CylindricalGearManufacturingConfigurationSnaps)
                {
                    snap.Exists = false;
                }

                // The configuration is removed from the parent's list only while the gear set is
                // still valid.
                if (Design.IsValid)
                {
                    Design.ManufacturingConfigurations.Remove(this);
                }
            }

            base.Dispose(disposing);
        }

        public CylindricalGearSet GearSet
        {
            get { return Design; }
        }

        /// <summary>
        /// Parent gear set.
        /// </summary>
        public new CylindricalGearSet Design
        {
            get { return (CylindricalGearSet)base.Design; }
        }

        public override IEnumerable<GearSetManufacturingConfiguration> Siblings
        {
            get
            {
                // An invalid gear set has no siblings, and its configuration list is not read.
                if (!Design.IsValid)
                {
                    return Enumerable.Empty<GearSetManufacturingConfiguration>();
                }

                return Design.ManufacturingConfigurations.Cast<GearSetManufacturingConfiguration>();
            }
        }

        protected override GearManufacturingConfigurationDetail ReadGearConfiguration(XmlElement element, Gear gear)
        {
            return new CylindricalManufacturedGear(element, (CylindricalGear)gear, this);
        }

        protected override GearMeshManufacturingConfigurationDetail ReadMeshConfiguration(
            XmlElement element,
            GearMeshDesign mesh)
        {
            return new CylindricalMftMeshedGearSetManufacturingConfiguration(
                element,
                (CylindricalGearMeshDesign)mesh,
                this);
        }

        /// <summary>
        /// Both manufacturing modes build the same analysis type. Any other mode throws.
        /// </summary>
        protected override GearSetManufacturingAnalysis AnalysisFor(GearSetAnalysis analysis, GearSetModes mode)
        {
            if (mode == GearSetModes.CylindricalManufacturingStaticAnalysis)
            {
                return new CylindricalGearSetManufacturingAnalysis(
                    this,
                    (CylindricalGearSetAnalysis)analysis);
            }

            if (mode == GearSetModes.CylindricalManufacturingPowerFlow)
            {
                return new CylindricalGearSetManufacturingAnalysis(
                    this,
                    (CylindricalGearSetAnalysis)analysis);
            }

            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// The copy belongs to the same gear set but is not added to its configuration list.
        /// CopyToParent does that.
        /// </summary>
        public override GearSetManufacturingConfiguration CopyConfig()
        {
            GearSetManufacturingConfiguration copy =
                (GearSetManufacturingConfiguration)Copy(Design);
            return copy;
        }

        public override GearSetManufacturingConfiguration CopyToParent()
        {
            CylindricalGearSetManufacturingConfiguration copy =
                (CylindricalGearSetManufacturingConfiguration)CopyConfig();
            // The name is made unique before the copy is added, so the copy never clashes with an
            // existing configuration. ' ' is the separator passed to UniqueName, and the
            // comparison is culture-sensitive.
            copy.Name = NameUtility.UniqueName(copy.Name, Design.ManufacturingConfigurations, ' ', StringComparison.CurrentCulture);
            Design.ManufacturingConfigurations.Add(copy);
            // Initialisation runs only after the copy has its final name and is in the parent's
            // list. Keep this order.
            copy.InitialiseParameters();
            return copy;
        }

        protected override GearSetRatingManufacturingConfigurationFlag NCore(string name)
        {
            return new CylindricalGearSetManufacturingConfigurationRatingFlagSnap(this, name);
        }

        public override GearManufacturingConfigurationDetail CreateConfiguration(Gear gear)
        {
            return new CylindricalManufacturedGear((CylindricalGear)gear, this);
        }

        public override GearMeshManufacturingConfigurationDetail CreateConfiguration(GearMeshDesign mesh)
        {
            return new CylindricalMftMeshedGearSetManufacturingConfiguration((CylindricalGearMeshDesign)mesh, this);
        }

        #region "Hide inherited members"

        [Browsable(false)]
        [NamedObjectListAttribute(
            "Cylindrical Mesh Manufacturing Configurations",
            new NamedObjectHandlerAttribute[] { })]
        public IReadOnlyList<CylindricalMftMeshedGearSetManufacturingConfiguration> MeshedGearConfigs
        {
            // Every mesh configuration must be of the cylindrical type, or Cast throws when the
            // list is built. Each call returns a new list.
            get
            { return base.MeshedGearConfigs.Cast<CylindricalMftMeshedGearSetManufacturingConfiguration>().ToList(); }
        }

        [NamedObjectListAttribute(
            "Cylindrical Gear Manufacturing Configurations",
            new NamedObjectHandlerAttribute[] { })]
        public IReadOnlyList<CylindricalManufacturedGear> ManufacturedGears
        {
            get
            {
                return base.ManufacturedGears.Cast<CylindricalManufacturedGear>().ToList();
            }
        }

        /// <summary>
        /// Only the gear set's status is added, and nothing is added when the gear set is null.
        /// </summary>
        protected override void updateStatus(CALLEMEX.Status status)
        {
            HHV owner;
            var gearSet = Design;
            owner = gearSet;
            if (owner != null)
            {
                status.Add(owner.Status);
            }
        }

        public override IEnumerable<HHV> RelatedStatusOwners
        {
            get
            {
                // Status also covers every manufactured gear and every mesh configuration, in
                // addition to the base owners.
                return base.RelatedStatusOwners.Concat(ManufacturedGears).Concat(MeshedGearConfigs);
            }
        }

        #endregion

        public bool IsDefault
        {
            get
            {
                // Only the exact default name, compared case-sensitively, can count as default.
                // Any rename makes IsDefault false.
                if (this.Name == "Manufacturing Configuration")
                {
                    // Each gear must use the first roughing and the first finishing method offered
                    // for it, with default options. First() throws if a method list is empty. A
                    // set with no manufactured gears counts as default.
                    return this.ManufacturedGears.All(gear => gear.CylindricalMftRoughingMethod == CylindricalMftMethods.RoughingMethodsFor(gear.Gear).First()
                        &&
                        gear.RoughingOptions.IsDefault
                        &&
                        gear.CylindricalMftFinishingMethod == CylindricalMftMethods.FinishingMethodsFor(gear.Gear).First()
                        &&
                        gear.FinishingOptions.IsDefault);
                }

                return false;
            }
        }

        public CylindricalMftRatingParams CreateRatingParams(CylindricalGearMeshDesign mesh, ReportApplyMethods applyMethod, bool overwrite, bool open)
        {
            // The configuration returned for the mesh must be the cylindrical mesh type, or the
            // cast throws.
            var ratingParams = new CylindricalMftRatingParams(
                (CylindricalMftMeshedGearSetManufacturingConfiguration)this.MeshedGearSetConfiguration(mesh),
                applyMethod,
                overwrite,
                open);

            return ratingParams;
        }

        private bool UsesThisConfiguration(CylindricalGear gear)
        {
            // The gear's parent must be valid, the gear must have a configuration, and the
            // selected configuration must belong to this set configuration.
            return gear.Parent.IsValid && gear.HasManufacturingConfiguration && gear.ManufacturingSelection.Configuration.Parent == this;
        }
    }
}
