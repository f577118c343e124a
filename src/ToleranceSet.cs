using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;




using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.CALLEMEXDevTools;
using CALLEMEX.Utility.Property;
using CALLEMEX.UtilityGUI;


namespace CALLEMEX {
    /// <summary>
    /// Represents a single thickness tolerance specification for a cylindrical gear set corresponding to a
    /// given thickness type.
    /// </summary>
    /// <typeparam name="GT">The type of gear to which the specification belongs.</typeparam>
    [Description("Cylindrical Gear Tooth Thickness Specification")]
    [ReportableType]
    public sealed class ToleranceSet<GT> : ReportableObject, QUL, IXMLPropertyNameProvider, ITaggedObject<GT>
        where GT : JCU {
        private readonly ThicknessType type;
        private readonly ThicknessTolerence parent;

        /// <summary>
        /// Initialise a new ToleranceSet object.
        /// </summary>
        /// <param name="Type">The thickness tolerance type that the object specifies.</param>
        /// <param name="Parent">The Parent object.</param>
        public ToleranceSet(ThicknessType Type, ThicknessTolerence Parent) {
            // Every value comes from this parent, so the object holds no thickness data of its
            // own.
            parent = Parent;
            // The type is fixed for the object's lifetime, and the name and every lookup use it.
            type = Type;
        }

        /// <summary>
        /// The display name of the thickness tolerance type of the ToleranceSet.
        /// </summary>
        public sealed override string Name => type.ToXString();

        /// <summary>
        /// The Parent object.
        /// </summary>
        protected ThicknessTolerence Parent => parent;

        /// <summary>
        /// True if <see cref="parent"/> is not a <see cref="ThicknessOverBallsTolerence"/>.
        /// </summary>
        private bool isGeneralTolerence => !(Parent is ThicknessOverBallsTolerence);

        /// <summary>
        /// Receives all invalid properties.
        /// </summary>
        /// <returns>An IEnumerable containing a property select expression for each property.</returns>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties {
            get {
                // The base class's invalid properties come first, and this class only adds to
                // them.
                foreach (Expression<GXL> property in base.invalidReportableProperties) {
                    yield return property;
                }
                // Over balls hides the allowances, the thickness reduction and the nominal from
                // reports unless the over-balls allowance feature is on. General tolerances never
                // hide them here.
                if (!isGeneralTolerence && !FeatureSwitches.IsOn(FeatureSwitch.OverBallsAllowances)) {
                    yield return () => MinimumThicknessReduction;
                    yield return () => AllowanceUpperError;
                    yield return () => Allowance_Mean;
                    yield return () => AllowanceLowerError;
                    yield return () => Nominal;
                }
            }
        }

        /// <summary>
        /// Receives all read-only properties.
        /// </summary>
        /// <returns>An IEnumerable containing a property select expression for each property.</returns>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties {
            get {
                // The base class's read-only properties come first, and this class only adds to
                // them.
                foreach (Expression<GXL> property in base.readOnlyProperties) {
                    yield return property;
                }
                // Each thickness type follows the design specification unless its own driving
                // input is set. Over balls needs tolerances assigned on the parent. Chordal span
                // needs an overridden chordal tooth thickness. The two at-diameter types need an
                // overridden thickness at the TIF.
                bool useDesignSpecification =
                    (type == ThicknessType.OverBalls && !Parent.HasTolerancesAssigned) ||
                    (type == ThicknessType.ChordalSpan && !Parent.GearChordalToothThickness.Overridden) ||
                    (((type == ThicknessType.NormalThicknessAtDiameter) ||
                      (type == ThicknessType.TransverseThicknessAtDiameter)) &&
                     !Parent.NewToothThicknessAtTIF.Overridden);
                // While following the design specification, only the measurements assigned to this
                // type stay editable. Every other measurement is derived and is marked read-only.
                if (useDesignSpecification) {
                    if (!isDesignSpecificationSet(ToleranceMeasurement.MinimumMetal)) {
                        yield return () => MinimumMetal;
                    }
                    if (!isDesignSpecificationSet(ToleranceMeasurement.MeanMetal)) {
                        yield return () => MeanMetal;
                    }
                    if (!isDesignSpecificationSet(ToleranceMeasurement.MaximumMetal)) {
                        yield return () => MaximumMetal;
                    }
                    if (!isDesignSpecificationSet(ToleranceMeasurement.MaximumMetal)) {
                        yield return () => MinimumThicknessReduction;
                    }
                    if (!isDesignSpecificationSet(ToleranceMeasurement.Nominal)) {
                        yield return () => Nominal;
                    }
                    if (!isDesignSpecificationSet(ToleranceMeasurement.Tolerance)) {
                        yield return () => Tolerance;
                    }
                    if (!isDesignSpecificationSet(ToleranceMeasurement.AverageAllowance)) {
                        yield return () => Allowance_Mean;
                    }
                    if (!isDesignSpecificationSet(ToleranceMeasurement.LowerAllowance)) {
                        yield return () => AllowanceLowerError;
                    }
                    if (!isDesignSpecificationSet(ToleranceMeasurement.UpperAllowance)) {
                        yield return () => AllowanceUpperError;
                    }
                } else {
                    // Over balls always locks the nominal, the minimum thickness reduction and the
                    // three allowances. The remaining measurements are locked only when another
                    // type owns them.
                    bool isOverBalls = !isGeneralTolerence;
                    if (isOverBalls || MeasurementsShownForAllowanceType(ToleranceMeasurement.Nominal)) {
                        yield return () => Nominal;
                    }
                    if (MeasurementsShownForAllowanceType(ToleranceMeasurement.MinimumMetal)) {
                        yield return () => MinimumMetal;
                    }
                    if (MeasurementsShownForAllowanceType(ToleranceMeasurement.MeanMetal)) {
                        yield return () => MeanMetal;
                    }
                    if (MeasurementsShownForAllowanceType(ToleranceMeasurement.MaximumMetal)) {
                        yield return () => MaximumMetal;
                    }
                    if (isOverBalls || MeasurementsShownForAllowanceType(ToleranceMeasurement.MinimumThicknessReduction)) {
                        yield return () => MinimumThicknessReduction;
                    }
                    if (MeasurementsShownForAllowanceType(ToleranceMeasurement.Tolerance)) {
                        yield return () => Tolerance;
                    }
                    if (isOverBalls || MeasurementsShownForAllowanceType(ToleranceMeasurement.AverageAllowance)) {
                        yield return () => Allowance_Mean;
                    }
                    if (isOverBalls || MeasurementsShownForAllowanceType(ToleranceMeasurement.LowerAllowance)) {
                        yield return () => AllowanceLowerError;
                    }
                    if (isOverBalls || MeasurementsShownForAllowanceType(ToleranceMeasurement.UpperAllowance)) {
                        yield return () => AllowanceUpperError;
                    }
                }
            }
        }

        /// <summary>
        /// True if the measurement is assigned to the thickness type of this object.
        /// </summary>
        /// <param name="Measurement">The type to test.</param>
        /// <returns>True if this element has been assigned to this type.</returns>
        private bool isDesignSpecificationSet(ToleranceMeasurement Measurement) =>
            Parent.TypeAssignment[Measurement] == type;

        /// <summary>
        /// The mean metal value for this thickness type.
        /// </summary>
        [Description(MeanMetalDescription)]
        public Overridable<double> MeanMetal {
            // Reads and writes pass through the indexer, so override handling follows the
            // assignment rules there.
            get => this[ToleranceMeasurement.MeanMetal];
            set => this[ToleranceMeasurement.MeanMetal] = value;
        }

        /// <summary>
        /// The minimum thickness reduction for this thickness type.
        /// </summary>
        [Description(MinimumThicknessReductionDescription)]
        public Overridable<double> MinimumThicknessReduction {
            get => this[ToleranceMeasurement.MinimumThicknessReduction];
            set => this[ToleranceMeasurement.MinimumThicknessReduction] = value;
        }

        /// <summary>
        /// The tolerance for this thickness type.
        /// </summary>
        [Description(ToleranceDescription)]
        public Overridable<double> Tolerance {
            get => this[ToleranceMeasurement.Tolerance];
            set => this[ToleranceMeasurement.Tolerance] = value;
        }

        /// <summary>
        /// The nominal (zero backlash) value for this thickness type.
        /// </summary>
        [Description(NominalDescription)]
        public Overridable<double> Nominal {
            get => this[ToleranceMeasurement.Nominal];
            set => this[ToleranceMeasurement.Nominal] = value;
        }

        /// <summary>
        /// The maximum metal value for this thickness type.
        /// </summary>
        [Description(MaximumMetalDescription)]
        public Overridable<double> MaximumMetal {
            get => this[ToleranceMeasurement.MaximumMetal];
            set => this[ToleranceMeasurement.MaximumMetal] = value;
        }


        /// <summary>
        /// The minimum metal value for this thickness type.
        /// </summary>
        [Description(MinimumMetalDescription)]
        public Overridable<double> MinimumMetal {
            get => this[ToleranceMeasurement.MinimumMetal];
            set => this[ToleranceMeasurement.MinimumMetal] = value;
        }


        /// <summary>
        /// The upper allowance for this thickness type.
        /// </summary>
        [Description(UpperAllowanceDescription)]
        public Overridable<double> AllowanceUpperError {
            get => this[ToleranceMeasurement.UpperAllowance];
            set => this[ToleranceMeasurement.UpperAllowance] = value;
        }

        /// <summary>
        /// The lower allowance for this thickness type.
        /// </summary>
        [Description(LowerAllowanceDescription)]
        public Overridable<double> AllowanceLowerError {
            get => this[ToleranceMeasurement.LowerAllowance];
            set => this[ToleranceMeasurement.LowerAllowance] = value;
        }

        /// <summary>
        /// The average allowance for this thickness type.
        /// </summary>
        [Description(AverageAllowanceDescription)]
        public Overridable<double> Allowance_Mean {
            get => this[ToleranceMeasurement.AverageAllowance];
            set => this[ToleranceMeasurement.AverageAllowance] = value;
        }

        /// <summary>
        /// The value of a measurement for the thickness type of this object.
        /// </summary>
        /// <param name="Measurement">The measurement type for the value required.</param>
        /// <returns>The value, overridden if the measurement is assigned to this thickness type.</returns>
        public Overridable<double> this[ToleranceMeasurement Measurement] {
            get {
                // Every property of this class goes through this indexer, so none of them store a
                // value of their own. Each read builds a new object from the parent.
                double Value = Parent.GetThickness(type, Measurement);
                Overridable<double> result = new Overridable<double>() {
                    Overridden = Parent.TypeAssignment[Measurement] == type,
                    OverrideValue = Value,
                };
                // The calculated value and the override value are the same number, so reading and
                // then writing back an unchanged object is a no-op.
                result.SetCalculatedValue(Value, Parent.GetMeasurementStatus(Measurement));
                return result;
            }
            set {
                // The current state is read before writing, because the comparison and the
                // override-flag check both depend on it.
                Overridable<double> oldObject = this[Measurement];
                // Writing back an equal value does nothing, so re-applying the current value
                // leaves the parent's assignments untouched.
                if (!oldObject.NullableValuesEqual(value)) {
                    // When the incoming value is not overridden and its override state matches the
                    // current one, the value is first written with the override flag set. The
                    // following call then writes the same value with the flag cleared, so the
                    // parent always receives the new number before the flag is dropped.
                    if (!value.Overridden &&
                        !OverridableBase<double>.IsOverridden(value).XOR(OverridableBase<double>.IsOverridden(oldObject))) {
                        Parent.SetThickness(type, Measurement, true, value.Value);
                    }
                    // This write always runs when the value changed and carries the caller's own
                    // override flag, so it decides the final override state.
                    Parent.SetThickness(type, Measurement, value.Overridden, value.Value);
                }
            }
        }

        /// <summary>
        /// True if the measurement is assigned to another thickness type, so it cannot be edited here.
        /// </summary>
        /// <param name="measurement">The measurement to test.</param>
        /// <returns>True if the measurement is read-only for this thickness type.</returns>
        public bool MeasurementsShownForAllowanceType(ToleranceMeasurement measurement) {
            ThicknessType thicknessType = Parent.TypeAssignment[measurement];
            // A measurement is shown read-only when it belongs to a different thickness type. If
            // the assignment holds the enum default, it counts as belonging elsewhere only when
            // the parent has a recorded assignment for it. An unassigned measurement is editable
            // on every type.
            return (thicknessType != default(ThicknessType) || Parent.MeasurementAssignments.IsAssigned(measurement)) &&
                thicknessType != type;
        }

        // XML Property names.
        protected const string MinimumThicknessReductionName = "Minimum Thickness Reduction";
        protected const string ToleranceName = "Tolerance";
        protected const string NominalName = "Nominal (Zero Backlash)";
        protected const string MaximumMetalName = "Maximum Metal";
        protected const string MeanMetalName = "Average (Mean) Metal";
        protected const string MinimumMetalName = "Minimum Metal";
        protected const string UpperAllowanceName = "Upper Allowance";
        protected const string AverageAllowanceName = "Average Allowance";
        protected const string LowerAllowanceName = "Lower Allowance";

        // Property descriptions.
        protected const string MinimumThicknessReductionDescription =
            "This is the reduction in tooth thickness that gives the Maximum tooth thickness value. " +
            "It is opposite in sign and equal in magnitude to the upper allowance.";
        protected const string ToleranceDescription =
            "The difference between the Maximum and Minimum gear tooth thicknesses. It is required " +
            "to accommodate variability in manufacture.";
        protected const string NominalDescription =
            "The tooth thickness that results in zero backlash at the design centre distance.";
        protected const string MaximumMetalDescription =
            "The upper limit of tooth thickness of the finished gear tooth. This is the thickest " +
            "tooth for external gears and the thinnest tooth for internal gears.";
        protected const string MeanMetalDescription =
            "The measured value of the arithmetic mean of upper and lower absolute measurements," +
            " except for measurement over balls which is non-linearly related to the other measurement" +
            " dimensions.";
        protected const string MinimumMetalDescription =
            "The lower limit of tooth thickness of the finished gear tooth. This is the thinnest tooth " +
            "for external gears and the thickest tooth for internal gears.";
        protected const string UpperAllowanceDescription =
            "The difference between the Maximum and Nominal (Zero backlash) tooth thicknesses. " +
            "The Upper Allowance values from mating external gears determines their minimum backlash at " +
            "the design centre distance. To have a non-zero minimum backlash at the design centre distance at " +
            "least one gear in a mesh must have a negative upper allowance.";
        protected const string AverageAllowanceDescription =
            "The difference between the Average (Mean) and Nominal (Zero backlash) tooth thicknesses.";
        protected const string LowerAllowanceDescription =
            "The difference between the Minimum and Nominal (Zero backlash) tooth thicknesses. " +
            "The Lower Allowance values from mating external gears determines their maximum backlash at " +
            "the design centre distance.";

        /// <summary>
        /// Convert a measurement description string to the corresponding <see cref="ToleranceMeasurement"/>.
        /// </summary>
        /// <param name="name">A measurement description string.</param>
        /// <returns>The corresponding <see cref="ToleranceMeasurement"/> object.</returns>
        /// <exception cref="InvalidEnumArgumentException">If <paramref name="name"/> does not correspond to a
        /// measurement type.</exception>
        private static ToleranceMeasurement strings(string name) {
            // Each case matches one of the XML property name constants above. Matching is exact
            // and case-sensitive, so a renamed constant drops that measurement from the mapping.
            switch(name) {
                case NominalName: return ToleranceMeasurement.Nominal;
                case MaximumMetalName: return ToleranceMeasurement.MaximumMetal;
                case MeanMetalName: return ToleranceMeasurement.MeanMetal;
                case MinimumMetalName: return ToleranceMeasurement.MinimumMetal;
                case ToleranceName: return ToleranceMeasurement.Tolerance;
                case MinimumThicknessReductionName: return ToleranceMeasurement.MinimumThicknessReduction;
                case UpperAllowanceName: return ToleranceMeasurement.UpperAllowance;
                case AverageAllowanceName: return ToleranceMeasurement.AverageAllowance;
                case LowerAllowanceName: return ToleranceMeasurement.LowerAllowance;
            }
            // Any name outside the nine constants, including null, ends up here.
            throw new InvalidEnumArgumentException();
        }

        /// <summary>
        /// Convert a property name to the corresponding XML property name for this thickness type.
        /// </summary>
        /// <param name="name">The property name.</param>
        /// <returns>The corresponding XML property name, or an empty string if <paramref name="name"/> is not a
        /// measurement type.</returns>
        public string GetXMLPropertyName(PName name) {
            try {
                // The thickness type turns the measurement into its own XML name, so the same
                // property gets a distinct name for each thickness type.
                return type.GetXMLPropertyName(strings(name.Name));
            }
            catch(InvalidEnumArgumentException) {
                return "";
            }
        }
    }
}
