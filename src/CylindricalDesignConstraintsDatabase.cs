/*
 * Checks design values of gear objects against user-set limits. Each constraint ties one property
 * stub to an allowed real or integer range and a severity, reads the property from an object, and
 * reports a formatted message when the value falls outside. A collection groups constraints and
 * runs all of them over one object. A named database holds the collections: it seeds one read-only
 * default collection and prunes read-only collections after a restore. A selection object stores
 * the chosen collection by name, falls back to the database's default, and stays subscribed to the
 * chosen collection's changes.
 */
using System.Linq;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility;
using CALLEMEX.Utility.ModelValidation;
using System.Collections.Generic;
using CALLEMEX.Utility.Databases;
using CALLEMEX.MathUtility;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CALLEMEX.Utility.Reflection;
using CALLEMEX.UtilityGUI.Databases;

namespace CALLEMEX
{
    /// <summary>
    /// One constraint starts with the range 0 to 1, the integer range 1 to 2 and Error severity
    /// until edited.
    /// </summary>
    [Description("Design Constraint")]
    public sealed class CylindricalGearDesignConstraint : DynamicReportablePropertyCached,
        IPersistable<CylindricalGearDesignConstraint>, INamed, IValidatable
    {
        /// <summary>
        /// Only the one-argument constructor sets this; ToString, PropertyIsValid and the UI
        /// getters dereference it without a null check.
        /// </summary>
        [Persistence("PropertyDefinition")]
        readonly PropertyStub propertyDefinition;

        /// <summary>
        /// Held in SI units, as UserVisibleRange shows by converting to and from them; used for
        /// every property type except Int32.
        /// </summary>
        [Persistence("Range")]
        DoubleRange range = new DoubleRange(0d, 1d);

        /// <summary>
        /// Consulted only when the resolved property's type is exactly Int32.
        /// </summary>
        [Persistence("IntegerRange")]
        IntRange integerRange = new IntRange(1, 2);

        [Persistence("Severity")]
        Severity severity = Severity.Error;

        public CylindricalGearDesignConstraint(PropertyStub definition)
        {
            propertyDefinition = definition;
        }

        [Obsolete("Required for persistence")]
        public CylindricalGearDesignConstraint()
        {
        }

        /// <summary>
        /// Built once from every Severity value and shared by all instances as the choices
        /// SeverityChoice offers.
        /// </summary>
        protected static readonly List<Severity> severityChoices = EnumHelper.GetValues<Severity>().ToList();

        [PropertyDescriptionAttribute("Type")]
        public string GetPropertyContainerTypeName
        {
            get
            {
                return TypeNameHelper.GetQualifiedName(this.propertyDefinition.TargetType, false);
            }
        }

        /// <summary>
        /// Returns false only after reporting a violation; every case where the constraint does not
        /// apply or the value cannot be read returns true silently.
        /// </summary>
        public bool PropertyIsValid(object gear, IReporter report)
        {
            // Objects outside the stub's target type are not governed by this constraint, so they
            // pass.
            if (!this.propertyDefinition.TargetType.IsInstanceOfType(gear)) return true;

            // Error and Warning map to their status equivalents; any other Severity value reports
            // as a Note.
            var reportSeverity = (this.severity == Severity.Error) ? 
                                    StatusItemSeverity.Error :
                                    (this.severity == Severity.Warning) ? StatusItemSeverity.Warning :
                                    StatusItemSeverity.Note;

            // If the stub itself does not apply, the first matching property on the object's
            // runtime type stands in for it.
            bool isStatic = PropertyDefinition.AppliesTo(gear);
            var propInfo = isStatic ? PropertyDefinition : PropertyDefinition.GetFirstMatchingProperty(gear.GetType(), true);

            // No matching property, one that does not apply, or a value that cannot be read all
            // count as satisfied.
            if (!(propInfo?.AppliesTo(gear) == true && propInfo.TryGetValue(gear, out var propValue, false))) return true;

            if (propInfo.PropertyType == typeof(Int32))
            {
                if (this.integerRange.Contains((int)propValue)) return true;
                report.Report(reportSeverity, FormatMessages.ConstraintNotSatisfied,
                    propInfo.Name, propValue.ToString(), this.integerRange.Min.ToString(), this.integerRange.Max.ToString());
                return false;
            }

            // Without unit info, InternalUnits supplies both the comparison tolerance and the
            // message formatting.
            var unitInfo = propInfo.GetUnitInfo() ?? Units.InternalUnits;

            // The bounds are compared with a margin given by the unit's tolerance, not exactly.
            if (this.Range.ContainsApproximately(Convert.ToDouble(propValue), unitInfo.Tolerance)) return true;

            // The value and both bounds are formatted in the same unit, so the message is
            // consistent.
            report.Report(reportSeverity, FormatMessages.ConstraintNotSatisfied,
                          propInfo.Name, unitInfo.FormatValue(Convert.ToDouble(propValue), true)
                          , unitInfo.FormatValue(this.Range.Min, true)
                          , unitInfo.FormatValue(this.Range.Max, true));

            return false;
        }

        /// <summary>
        /// The (possibly stub) implementation of the property that this constraint applies to.
        /// </summary>
        public PropertyStub PropertyDefinition { get => propertyDefinition; }

        /// <summary>
        /// The permissible range for this property.
        /// </summary>
        public DoubleRange Range { get => range; set => range = value; }

        [PropertyDescriptionAttribute("Severity")]
        public EnumWithSelectedValue<Severity> SeverityChoice
        {
            // Each read builds a new wrapper; writing goes through Severity, so change
            // notification fires.
            get => new EnumWithSelectedValue<Severity>(this.Severity, severityChoices);
            set => Severity = value.SelectedItem;
        }

        public Severity Severity
        {
            get => this.severity;
            set { this.severity = value; onPropertyChanged(); }
        }

        [PropertyDescriptionAttribute("Property")]
        public string GetPropertyName
        {
            get { return this.PropertyDefinition.Name; }
        }

        [PropertyDescriptionAttribute("Range")]
        public DoubleRange UserVisibleRange
        {
            // The range is stored in SI units and converted for display; the setter converts back.
            // With no unit info, it passes through unchanged.
            get { var unit = this.PropertyDefinition.GetUnitInfo(); return unit == null ? this.range : this.range.FromSIUnitsToCurrentUnitFor(unit); }
            set
            {
                var unit = this.PropertyDefinition.GetUnitInfo();
                range = unit == null ? value : value.ToSIUnitsFromCurrentUnitFor(unit);
                onPropertyChanged();
            }
        }


        [PropertyDescriptionAttribute("Integer Range")]
        public IntRange IntegerRange
        {
            get { return this.integerRange; }
            set { this.integerRange = value; onPropertyChanged(); }
        }

        [PropertyDescriptionAttribute("Unit")]
        public string PropertyUnitName
        {
            get
            {
                var unitInfo = this.PropertyDefinition.GetUnitInfo();
                return unitInfo.Symbol.SymbolWithBrackets;
            }
        }

        /// <summary>
        /// Hides whichever range does not apply: Int32 properties hide the real range and all
        /// others hide the integer range. The unit name is hidden when there is no unit info,
        /// because PropertyUnitName would dereference null.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var prop in base.invalidReportableProperties) yield return prop;

                if (this.PropertyDefinition.PropertyType == typeof(int))
                {
                    yield return () => this.UserVisibleRange;
                }
                else
                {
                    yield return () => this.IntegerRange;
                }

                if (this.PropertyDefinition.GetUnitInfo() == null)
                {
                    yield return () => this.PropertyUnitName;
                }
            }
        }

        protected override IEnumerable<string> invalidReportablePropertyStrings
        {
            get
            {
                // In that case, every name returned by PropertyReference.GetAll is listed,
                // replacing the base list rather than adding to it.
                if (!this.PropertyDefinition.TargetGuaranteedToBeSameType)
                {
                    // if the TargetType is not invariant, then we don't know which of some set of properties is represented by this stub.  Therefore if not required we can't really presume we know anything else about the stub.
                    return PropertyReference.GetAll(this, true).Select(x =>
                    x.Name);
                }

                return base.invalidReportablePropertyStrings;
            }
        }

        public override string ToString()
        {
            return this.propertyDefinition.ToString();
        }

        /// <summary>
        /// Built from ToString, so it carries the stub's text.
        /// </summary>
        public string Name => "Constraint for " + this;
    }


    /// <summary>
    /// An ordered, named list of constraints that can be edited and checked as a group.
    /// </summary>
    [Description("Design Constraints Collection")]
    public sealed class CylindricalDesignConstraintsCollection : NamedDatabaseItem,
                                      IEnumerable<CylindricalGearDesignConstraint>
    {
        #region Fields
        /// <summary>
        /// Owned here; the NamedObject wrappers exposed by Constraints are handed this same list.
        /// </summary>
        [Persistence("DesignConstraints")]
        readonly List<CylindricalGearDesignConstraint> constraints = new List<CylindricalGearDesignConstraint>();
        #endregion

        #region Construction
        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        public CylindricalDesignConstraintsCollection()
        {
        }

        public CylindricalDesignConstraintsCollection(CylindricalDesignConstraintsCollection copyFrom) : base(copyFrom)
        { }

        #endregion

        #region UI Properties

        /// <summary>
        /// Rebuilt on every read, so each access yields a new list of new wrappers.
        /// </summary>
        [NamedObjectList("Design Constraints")]
        public IReadOnlyList<NamedObject<CylindricalGearDesignConstraint>> Constraints =>
                    this.constraints.Select(this.createNamedObject).ToList();

        #endregion

        /// <summary>
        /// Each stub gets a fresh constraint carrying the default ranges and Error severity.
        /// </summary>
        public void AddRange(IEnumerable<PropertyStub> definitions)
        {
            this.constraints.AddRange(definitions.Select(x => new CylindricalGearDesignConstraint(x)));
        }

        public void AddItem(CylindricalGearDesignConstraint constraint)
        {
            this.constraints.Add(constraint);
        }

        public void RemoveItem(CylindricalGearDesignConstraint constraint)
        {
            // Removes the first equal entry; a constraint not in the list is ignored.
            this.constraints.Remove(constraint);
        }

        public IEnumerator<CylindricalGearDesignConstraint> GetEnumerator()
        {
            return this.constraints.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Every constraint runs even after one fails, so each violation gets its own report; the
        /// boolean results are discarded.
        /// </summary>
        public void CheckValid<T>(T item, IStatusReporter report)
        {
            foreach (var constraint in this)
            {
                constraint.PropertyIsValid(item, report);
            }
        }

        private NamedObject<CylindricalGearDesignConstraint> createNamedObject(CylindricalGearDesignConstraint constraint)
        {
            return new NamedObject<CylindricalGearDesignConstraint>(constraint, this.constraints);
        }
    }

    /// <summary>
    /// A collection of design constraint collections.
    /// </summary>
    [Description("Design Constraint Collection Database")]
    public sealed class CylindricalDesignConstraintsCollectionDatabase : NamedDatabase<CylindricalDesignConstraintsCollection>
    {
        #region Construction
        public CylindricalDesignConstraintsCollectionDatabase()
        {
        }

        [Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
        protected CylindricalDesignConstraintsCollectionDatabase(CylindricalDesignConstraintsCollectionDatabase copyFrom) : base(copyFrom)
        { }

        #endregion

        #region Static Properties
        /// <summary>
        /// Expression-bodied, so each read resolves the instance again rather than caching it.
        /// </summary>
        public static CylindricalDesignConstraintsCollectionDatabase Instance => XGW.OT.GT<CylindricalDesignConstraintsCollectionDatabase>();

        #endregion

        /// <summary>
        /// The editor type is named by string within the Gears assembly and is created by
        /// reflection.
        /// </summary>
        private static readonly TypeReference editorControlType = new TypeReference(CallemexAssembly.Gears, "CALLEMEX.GearsGUI.Cylindrical.CylindricalDesignConstraintsDatabaseEditorControl");

        /// <summary>
        /// A single read-only collection holding the default constraints.
        /// </summary>
        protected override IEnumerable<CylindricalDesignConstraintsCollection> GetInitialItems()
        {
            // The single default collection, marked read-only. (Its constraints on an AGMA transmission's pinion
            // bending safety factor and a tip and root analysis's protuberance margins are left out: no class holds them.)
            var material = this.CreateItem(this.DefaultItemName);

            // The read-only flag also selects this collection for the pruning in
            // doPostRestoreHouseKeeping.
            material.IsReadOnly = true;
            yield return material;
        }

        /// <summary>
        /// After a restore, read-only collections lose every constraint whose stub's target type is
        /// guaranteed invariant.
        /// </summary>
        protected override void doPostRestoreHouseKeeping()
        {
            base.doPostRestoreHouseKeeping();

            foreach (var col in this.Items.Where(x => x.IsReadOnly))
            {
                // ToList takes a snapshot first; removing from the list while enumerating it
                // directly would throw.
                foreach (var constraint in col.Where(x => x.PropertyDefinition.TargetGuaranteedToBeSameType).ToList())
                {
                    col.RemoveItem(constraint);
                }
            }
        }

        public override string DefaultItemName => "Constraints";
        public override string Name => "DesignConstraintsDatabase";
        public override string NewItemName => "New Constraints Collection";
        public override string ReadableName => "Design Constraints Database";
        public override IDatabaseEditorControl EditorControlTemplate
        {
            get
            {
                // A new editor is created on every read; the cast throws if the created type does
                // not implement the interface.
                var editor = (IDatabaseEditorControl)editorControlType.CreateInstance();
                return editor;
            }
        }

        public override DatabaseCategory DatabaseCategory => DatabaseCategory.Materials;
    }

    /// <summary>
    /// The DesignConstraints chosen in the Chosen Options.
    /// </summary>
    [Description("Selected Design Constraints Collection")]
    public sealed class SelectedCylindricalDesignConstraints : YJV, IDatabaseItemDependant
    {
        /// <summary>
        /// Null means nothing has been chosen; PickedConstraints then returns the database's
        /// default item.
        /// </summary>
        private CylindricalDesignConstraintsCollection designConstraints;

        public SelectedCylindricalDesignConstraints()
        {
        }

        protected SelectedCylindricalDesignConstraints(SelectedCylindricalDesignConstraints copyFrom) : base(copyFrom)
        {
        }

        protected override string fileName => "DesignConstraints";

        public override UpdateRequirements DefaultUpdateRequirement => UpdateRequirements.ModelledGeometry;

        public string FullName => this.Name;

        /// <summary>
        /// oldItem is not consulted; newItem must be a constraints collection, or the cast throws.
        /// </summary>
        public void ReplaceItem(object oldItem, object newItem)
        {
            this.PickedConstraints = (CylindricalDesignConstraintsCollection)newItem;
        }

        /// <summary>
        /// Persisted by name. Saving writes the default's name when nothing is chosen. On load, a
        /// name with no match stores null, so the default is used; more than one match makes
        /// SingleOrDefault throw.
        /// </summary>
        [Persistence("ConstraintsName")]
        private string constraintsName
        {
            get => this.PickedConstraints.Name;
            set => this.PickedConstraints = CylindricalDesignConstraintsCollectionDatabase.Instance.Items.SingleOrDefault(x => x.Name == value);
        }

        [ExpandablePropertyAttribute("Design Constraints")]
        public CylindricalDesignConstraintsCollection PickedConstraints
        {
            get 
            {
                if (this.designConstraints == null) return CylindricalDesignConstraintsCollectionDatabase.Instance.DefaultItem;
                return this.designConstraints; 
            }
            private set
            {
                // Detach from the previous collection before switching, so its changes stop
                // reaching this object.
                if (this.designConstraints != null)
                {
                    this.designConstraints.RemoveDependant(this, this.Recouple);
                    this.designConstraints.Changed -= this.Recouple;
                }
                this.designConstraints = value;
                if (this.designConstraints != null)
                {
                    this.designConstraints.AddDependant(this, this.Recouple);
                    // Removing the handler before adding it leaves exactly one subscription, even
                    // if one already existed.
                    this.designConstraints.Changed -= this.Recouple;
                    this.designConstraints.Changed += this.Recouple;
                }
                // Every assignment, including null, ends by passing DefaultUpdateRequirement to
                // ZFY.
                ZFY(this.DefaultUpdateRequirement);
            }
        }

        /// <summary>
        /// Raised when the chosen collection changes; it signals a property change and passes
        /// ExternalCost to ZFY.
        /// </summary>
        private void Recouple(object sender, EventArgs e)
        {
            this.onPropertyChanged();
            ZFY(UpdateRequirements.ExternalCost);
        }

        public static SelectedCylindricalDesignConstraints CurrentCylindricalDesignConstraints => HQV.AHQG.GT<SelectedCylindricalDesignConstraints>();

        [PropertyDescriptionAttribute("Design Constraints Database", Shorthand = "Click to Edit Constraints")]
        public DatabaseWithSelectedItem PickedDesignConstraints
        {
            // Pairs the database with PickedConstraints, so the default item shows as selected
            // when nothing is chosen.
            get { return new DatabaseWithSelectedItem(CylindricalDesignConstraintsCollectionDatabase.Instance, this.PickedConstraints); }
            set { this.PickedConstraints = (CylindricalDesignConstraintsCollection)value.SelectedItem; }
        }
    }
}
