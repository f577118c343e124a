/*
 * Holds one user-defined limit on a single gear property and checks gear data against it. A
 * constraint is identified by an owner type plus a path of property names, rebuilt into a
 * ReportablePropertyPath on each use. checkValue walks each MacroGeometryD1 and MacroGeometryD2
 * item of the input and then the input itself, handing each one to checkProperty. checkProperty
 * compares the value against either the integer or the stored double range and reports any failure
 * with the chosen severity. The parent MHM is cached in a field, and only its key is saved, so it
 * can be looked up again after loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Property;

namespace CALLEMEX {
    [Description("Cylindrical Gear Design Constraint")]
    public sealed class DesignConstraint : DataObjectBase, IImplementsDynamicComponent, IImplementsDynamicComponentListener, IImplementsSpecificXml, ICopyPastable {
        /// <summary>
        /// Copies design.Path with ToList, so later edits to the source path do not alter this
        /// constraint; the parent key is taken from the MHM passed in.
        /// </summary>
        public DesignConstraint(ReportableProperty design, MHM constraints) {
            this.designConstraint = design.OwnerType;
            this.m_reportableFieldName = design.Name;
            this.m_path = design.Path.ToList();
            this.m_DesignConstraintsConstraints = constraints;
            this.designConstraintsKey = this.m_DesignConstraintsConstraints.ROO;
        }

        /// <summary>
        /// Leaves every field at its initializer default: range 0..1, integer range 1..2, severity
        /// Error, check enabled.
        /// </summary>
        public DesignConstraint() {
        }

        public DesignConstraint(DesignConstraint toBeCopied, MHM constraints) {
            KUL.UT(this, toBeCopied);
            // Copies the copyable values, then takes the new parent through the property, so
            // designConstraintsKey follows the new parent.
            this.DesignConstraintsConstraints = constraints;
        }

        #region Deletion

        public bool CanDelete {
            get {
                return this.m_canDelete;
            }
            set {
                this.m_canDelete = value;
                this.onPropertyChanged();
            }
        }

        [BinarySave("CanDelete")]
        bool m_canDelete = true;

        #endregion

        public bool checkValue(IInputUnitOfMeasurementChecking iInputUnitOfMeasurementChecking, HAL status, bool stopOnError, bool stopOnWarning, bool useGivenStatus) {
            // Early exit is wanted when the severity is Error and either stop flag is set, or when
            // it is Warning and stopOnWarning is set. For example, with severity Warning and only
            // stopOnError set, every item is still checked and failures only clear success.
            // Information never stops early.
            bool returnOnflag = (stopOnError || stopOnWarning) && this.m_StatusOfError == StatusItemSeverity.Error
                                || stopOnWarning && this.m_StatusOfError == StatusItemSeverity.Warning;
            bool success = true;

            foreach (MacroGeometryD1 macroGeometryD1 in iInputUnitOfMeasurementChecking.gearDescrption) {
                // useGivenStatus sends every failure to the caller's status; otherwise each gear
                // item reports into its own Status.
                HAL itemStatus = useGivenStatus ? status : ((CALLEMEXObjectBase)macroGeometryD1).Status;
                if (!this.checkProperty(macroGeometryD1, itemStatus)) {
                    if (returnOnflag) {
                        return false;
                    }
                    success = false;
                }
            }
            foreach (MacroGeometryD2 macroGeometryD2 in iInputUnitOfMeasurementChecking.gearDescrption2) {
                HAL itemStatus = useGivenStatus ? status : ((CALLEMEXObjectBase)macroGeometryD2).Status;
                if (!this.checkProperty(macroGeometryD2, itemStatus)) {
                    if (returnOnflag) {
                        return false;
                    }
                    success = false;
                }
            }
            // The input object itself is checked only when every gear item passed.
            if (success && !this.checkProperty(iInputUnitOfMeasurementChecking, status)) {
                if (returnOnflag) {
                    return false;
                }
                success = false;
            }
            return success;
        }

        public bool checkProperty<P>(P aa, HAL status)
        {
            // A disabled constraint, or one whose path is invalid, passes everything.
            if (!this.ReportableFieldSelected)
            {
                return true;
            }

            bool iffound = this.propertyPath.AppliesTo(aa);
            // When the stored path does not fit this object directly, a matching reportable
            // property is looked up on the object's runtime type instead.
            ReportableProperty property = iffound ? this.propertyPath : this.propertyPath.GetReportablePropertyOfType(aa.GetType(), true);
            double value;
            // Objects with no matching property, or no readable numeric value, count as passing
            // rather than failing.
            if (property == null || !property.AppliesTo(aa) || !property.TryGetDoubleValue(aa, out value, false))
            {
                return true;
            }
            // Integer properties are tested against LimitsI and ignore the double range. For
            // example, a value of 3 lies outside the default 1..2 and is reported with min 1 and
            // max 2.
            if (property.ValueType == typeof(int))
            {
                if (this.LimitsI.Contains((int)value))
                {
                    return true;
                }
                ValidationReporter.ReportFailure(status, this.m_StatusOfError, IF_Fails_TranslatableItem.FailsWithMessages, property.Name, value.ToString(), this.LimitsI.Min.ToString(), this.LimitsI.Max.ToString());
                return false;
            }
            // Doubles are compared in stored (normalised) form, with the unit's tolerance passed
            // to ContainsApproximately. Properties without a unit use Units.UndefinedUnit.
            GFV unit = property.GetUnit() ?? Units.UndefinedUnit;
            double limits = unit.Tolerance;
            if (this.ContraintRange.ContainsApproximately(value, limits))
            {
                return true;
            }
            ValidationReporter.ReportFailure(status, this.m_StatusOfError, IF_Fails_TranslatableItem.FailsWithMessages, property.Name, unit.FormatValue(value, true), unit.FormatValue(this.ContraintRange.Min, true), unit.FormatValue(this.ContraintRange.Max, true));
            return false;
        }

        /// <summary>
        /// Compares only the trailing segments both paths share. For example, this path [A,B,C]
        /// against [B,C] gives count 2, and both reversed prefixes are [C,B], so it matches. An
        /// empty other path always matches.
        /// </summary>
        public bool MatchesPath(ReportablePropertyPath other) {
            int count = Math.Min(other.Path.Count, this.propertyPath.Path.Count);
            return this.propertyPath.Path.Reversed().Take(count).SequenceEqual(other.Path.Reversed().Take(count));
        }


        #region Path and Application

        /// <summary>
        /// The owner type is not saved directly; it is written and read as a string through
        /// type_XML.
        /// </summary>
        Type designConstraint;

        [BinarySave("TypeDescription")]
        string type_XML {
            get {
                return CALLEMEXTypeNameTranslator.TypeToString(designConstraint, false);
            }
            set {
                // If the type name cannot be parsed, one known name is retried as a replacement
                // name through this same setter. Any other unknown name throws.
                this.designConstraint = CALLEMEXTypeNameTranslator.TypeParse(value);
                if (this.designConstraint == null) {
                    if (value == "Cylindrical Gear Abstract Cutter") {
                        type_XML = "Cylindrical Gear Abstract Rack";
                    } else {
                        throw new ArgumentException("Unable to load type " + value);
                    }
                }
            }
        }

        public void ReadAdditionalXml(XmlElement element, TaskProgress progress) {
            // Only the first PropertyDefinition child is read. m_path is left alone, so with no
            // saved path, pathItems falls back to the field name read here.
            var constraintElement = element.ChildNodes.OfType<XmlElement>().FirstOrDefault(pXML1 => pXML1.Name == "PropertyDefinition");
            if (constraintElement != null) {
                var constraint = ReportableProperty.ReadFromXml(constraintElement);
                // The last of the definition's owner types becomes the constraint's owner type.
                this.designConstraint = constraint.OwnerTypes.LastItem();
                this.m_reportableFieldName = constraint.Name;
            }
        }

        public void AddExtraXmlTo(XmlElement newElement, TaskProgress progress, bool forComparison = false, bool isAutoSave = false) {

        }


        /// <summary>
        /// Built anew on each access, so changes to the type, path or name show up straight away.
        /// </summary>
        public ReportablePropertyPath propertyPath {get {
            return new ReportablePropertyPath(this.designConstraint, this.pathItems);
        } }

        private List<string> pathItems {
            get {
                // A null or empty saved path falls back to a one-item path made of the field name.
                if (this.m_path != null && this.m_path.Count > 0) {
                    return this.m_path;
                }
                return new List<string>() { this.m_reportableFieldName };
            }
        }

        [BinarySave("Path")]
        List<string> m_path;

        [BinarySave("ReportableFieldName")]
        private string m_reportableFieldName;

        #endregion

        #region Overriden from data

        public override string Name {
            get {
                return "Constraint for " + this.m_reportableFieldName;
            }
        }

        public override string ToString() {
            return this.m_reportableFieldName;
        }

        [FriendlyContract("Property", new UVL[0])]
        public string Property {
            get{
                return this.propertyPath.Name;
            }
        }
        #endregion

        #region Status

        /// <summary>
        /// Gets and sets the stored range directly with no unit conversion and no change
        /// notification. checkProperty compares against this range.
        /// </summary>
        public DoubleRange ContraintRange {
            get {
                return this.m_normalisedRange;
            }
            set {
                this.m_normalisedRange = value;
            }
        }

        [BinarySave("IntegerRange")]
        IntRange m_integerRange = new IntRange(1, 2);

        [BinarySave("Range")]
        DoubleRange m_normalisedRange = new DoubleRange(0, 1);

        [FriendlyContract("Range", new UVL[0])]
        public DoubleRange LimitsD {
            get {
                // The stored range is kept in normalised form and denormalised for display through
                // the current path.
                return this.m_normalisedRange.Denormalise(this.propertyPath);
            }
            set {
                var units = this.propertyPath.GetUnit();
                // With no unit on the path, the value is stored as given; otherwise it is
                // converted from the current unit to SI before storing.
                if (units == null)
                {
                    this.m_normalisedRange = value;
                }
                else
                {
                    this.m_normalisedRange = value.ToSIUnitsFromCurrentUnitFor(units);
                }
                this.onPropertyChanged();
            }
        }

        [FriendlyContract("Integer Range", new UVL[0])]
        public IntRange LimitsI {
            get {
                return this.m_integerRange;
            }
            set {
                this.m_integerRange = value;
                this.onPropertyChanged();
            }
        }

        [FriendlyContract("Unit", new UVL[0])]
        public string UnitsString {
            get {
                var units_item = this.propertyPath.GetUnit();
                // invalidReportableProperties hides this property when the path has no unit.
                return units_item.CurrentUnit.SymbolWithBrackets;
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties {
            get {
                foreach (Expression<GXL> property in base.invalidReportableProperties) {
                    yield return property;
                }
                // Only one of the two range properties is shown: integer properties hide LimitsD,
                // and all others hide LimitsI.
                if (this.propertyPath.ValueType == typeof(int)) {
                    yield return (() => LimitsD);
                } else {
                    yield return (() => LimitsI);
                }
                if (this.propertyPath.GetUnit() == null) {
                    yield return (() => UnitsString);
                }
            }
        }

        protected override IEnumerable<Expression<GXL>> readOnlyProperties {
            get {
                foreach (Expression<GXL> property in base.readOnlyProperties) {
                    yield return property;
                }
                // When Information is not among the allowed severities, the enable flag cannot be
                // edited.
                if (!this.PossibleClassesOfError.Contains(StatusItemSeverity.Information)) {
                    yield return (() => ReportableFieldSelected);
                }
                // A read-only parent locks every editable setting of this constraint.
                if (this.DesignConstraintsConstraints.IsReadOnly) {
                    yield return (() => ReportableFieldSelected);
                    yield return (() => SelectGearToApplyTo);
                    yield return (() => Property);
                    yield return (() => LimitsD);
                    yield return (() => LimitsI);
                    yield return (() => UnitsString);
                }
            }
        }

        protected override IEnumerable<string> invalidReportablePropertyStrings {
            get {
                // An invalid path marks every property of this object as invalid, not just the
                // range.
                if (!this.propertyPath.IsValid) {
                    return PropertyReference.GetAll(this, true).Select(prop => prop.Name);
                }
                return base.invalidReportablePropertyStrings;
            }
        }

        #endregion

        #region UI Control

        [BinarySave("IsActive")]
        bool m_PerformCheck = true;

        public EnumWithSelectedValue<StatusItemSeverity> SelectGearToApplyTo {
            get {
                // Repairs a stored severity that is no longer allowed by switching to the first
                // allowed one. PossibleClassesOfError never returns an empty list, so there is
                // always a first item.
                if (!this.PossibleClassesOfError.Contains(m_StatusOfError)) {
                    this.m_StatusOfError = this.PossibleClassesOfError.FirstItem();
                }
                return new EnumWithSelectedValue<StatusItemSeverity>(this.m_StatusOfError, this.m_validStatuses);
            }
            set {
                this.m_StatusOfError = value.SelectedItem;
                this.onPropertyChanged();
            }
        }


        [BinarySave("ClassOfError")]
        StatusItemSeverity m_StatusOfError = StatusItemSeverity.Error;

        [BinarySave("PossibleClassesOfError")]
        List<StatusItemSeverity> m_validStatuses = new List<StatusItemSeverity>() { StatusItemSeverity.Error, StatusItemSeverity.Warning, StatusItemSeverity.Information };

        public List<StatusItemSeverity> PossibleClassesOfError {
            get {
                // An empty saved list is replaced with all three severities.
                if (!this.m_validStatuses.HasItems()) {
                    this.m_validStatuses = new List<StatusItemSeverity>() { StatusItemSeverity.Error, StatusItemSeverity.Warning, StatusItemSeverity.Information };
                }
                return this.m_validStatuses;
            }
            set {
                this.m_validStatuses = value;
            }
        }

        /// <summary>
        /// False when the property does not apply to the selected type
        /// </summary>
        public bool ReportableFieldSelected {
            // The setter still stores the flag when the path is invalid, so the choice takes
            // effect again once the path becomes valid.
            get {
                if (!this.propertyPath.IsValid) {
                    return false;
                }
                return this.m_PerformCheck;
            }
            set {
                this.m_PerformCheck = value;
                this.onPropertyChanged();
            }
        }

        #endregion

        public MHM DesignConstraintsConstraints {
            get {
                // Only the key is saved, so after loading the parent is resolved lazily from
                // RHM.Instance by designConstraintsKey.
                if (this.m_DesignConstraintsConstraints == null) {
                    m_DesignConstraintsConstraints = RHM.Instance[this.designConstraintsKey];
                }
                return this.m_DesignConstraintsConstraints;
            }
            set {
                this.m_DesignConstraintsConstraints = value;
                // Keeps the saved key in step with the parent, so a later reload resolves to the
                // same MHM.
                designConstraintsKey = value.ROO;
            }
        }

        [UnitsLifeCycleIgnore]
        MHM m_DesignConstraintsConstraints;

        [BinarySave("DesignConstraintsKey")]
        YGW designConstraintsKey;
    }
}
