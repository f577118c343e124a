/*
 * Holds the mesh-level inputs and derived factors used to rate an AGMA/Gleason-style conical
 * pinion and wheel, and builds a topland report for them. Rating factors are kept either as
 * Overridable values, whose calculated side is refreshed in getters or reset to NaN, or as plain
 * doubles, and each setter that stores a new value calls SetValid_NotOutputed. Most branches read
 * the gear set through DesignSettings: its rating standard, formate options and ratability decide
 * which properties are hidden (invalidReportableProperties), read-only, or checked. Validity
 * updates run a cutter edge radius check against MaximumCutterEdgeRadius and attach fixes to the
 * errors they raise. Left-hand meshes read the face width offset from MirroredRight, and typed
 * accessors at the end cast base-class members to the AGMA/Gleason types that the report and the
 * rating properties need.
 */
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Gears.Rating.Iso10300;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// Abstract mesh between two AGMA/Gleason conical gear designs. Several SerializedName strings
    /// differ from the field they tag (dynamicFactorContact is stored as "DynamicFactor",
    /// sizeFactorContact as "SizeFactorContactGleason"), so match stored data by the attribute
    /// string, not by the field name.
    /// </summary>
    [System.ComponentModel.Description("AGMA Gleason Conical Gear Mesh Design")]
    public abstract class AGMAGleasonConicalGearMeshDesign
        : ConicalGearMeshDesign
        , IResultReport
    {
        /// <summary>
        /// Dynamic factor, whose calculated side is set to NaN by ResetCalculatedRatingFactors in
        /// the first constructor and after ReadXml. CalculatedString gives the text that stands in
        /// for that NaN.
        /// </summary>
        [SerializedName("DynamicFactor")]
        Overridable<double> dynamicFactorContact = new Overridable<double>()
        {
            CalculatedString = "Calculated from Rating Standard During Analysis"
        };
        /// <summary>
        /// Contact size factor; like the dynamic factor, its calculated side is NaN until something
        /// else sets it, and ResetCalculatedRatingFactors puts it back to NaN.
        /// </summary>
        [SerializedName("SizeFactorContactGleason")]
        Overridable<double> sizeFactorContact = new Overridable<double>()
        {
            CalculatedString = "Calculated from Rating Standard During Analysis"
        };
        /// <summary>
        /// Bending size factor, reset to NaN together with the dynamic and contact size factors.
        /// </summary>
        [SerializedName("SizeFactorBending")]
        Overridable<double> sizeFactorBending = new Overridable<double>()
        {
            CalculatedString = "Calculated from Rating Standard During Analysis"
        };
        /// <summary>
        /// Crowning factor whose calculated side is overwritten from CrowningFactor_Zxc on every
        /// read of CrowningFactorAGMA, so it follows IsCrowned without any reset call.
        /// </summary>
        [SerializedName("CrowningFactorAGMA")]
        Overridable<double> crowningFactorAGMA = new Overridable<double>();
        /// <summary>
        /// Plain value with no calculated side; starts at 1 and is only reported for AGMA rating
        /// when both gears can be rated.
        /// </summary>
        [SerializedName("SurfaceConditionFactorGleason")]
        double surfaceConditionFactor = 1;
        /// <summary>
        /// The TemperatureFactor getter writes NaN into the calculated side on every read, so only
        /// an override gives this factor a number here.
        /// </summary>
        [SerializedName("TemperatureFactor")]
        Overridable<double> temperatureFactor = new Overridable<double>();
        /// <summary>
        /// Plain factor, starting at 1, with no calculated side.
        /// </summary>
        [SerializedName("HardnessRatioFactor")]
        double hardnessRatioFactor = 1;
        /// <summary>
        /// Calculated side is refreshed from ToothLengthwiseCurvatureFactor_Yb on each read of
        /// ToothLengthwiseCurvatureFactor.
        /// </summary>
        [SerializedName("ToothLengthwiseCurvatureFactor")]
        Overridable<double> toothLengthwiseCurvatureFactor = new Overridable<double>();
        /// <summary>
        /// Selects the crowning factor: true gives 1.5 and false gives 2 in CrowningFactor_Zxc.
        /// </summary>
        [SerializedName("Crowned")]
        bool isCrowned;
        /// <summary>
        /// Stored method choice. It is read through LoadDistributionFactorMethodIndependent, which
        /// substitutes FromTable while the stored value is not allowed under the current rating
        /// standard, without overwriting this field.
        /// </summary>
        [SerializedName("LoadDistributionMethod")]
        LoadDistributionFactorMethods loadDistributionFactorMethod;
        /// <summary>
        /// Plain factor, starting at 1; reported only while the method is UserSpecified.
        /// </summary>
        [SerializedName("LoadDistributionFactor")]
        double loadDistributionFactor = 1;
        /// <summary>
        /// Raw offset. The PinionFaceWidthOffset getter can ignore it, returning the mirrored
        /// mesh's value for left-hand geometry and 0 for formate sets.
        /// </summary>
        [SerializedName("PinionFaceWidthOffset")]
        double pinionFaceWidthOffset;
        [SerializedName("ProfileCrowningSetting")]
        ProfileCrowningSetting profileCrowningSetting;
        /// <summary>
        /// Starts at 0.85, inside the (0, 1] range that the property setter enforces.
        /// </summary>
        [SerializedName("WheelEffectiveFaceWidthFactor")]
        double wheelEffectiveFaceWidthFactor = 0.85;
        /// <summary>
        /// Reported only for ISO rating with a load distribution method other than UserSpecified.
        /// </summary>
        [SerializedName("MountingCounditionsOfPinionAndWheel")]
        MountingConditionsOfPinionAndWheel mountingCondition;
        /// <summary>
        /// Same reporting rule as mountingCondition: ISO rating and a method other than
        /// UserSpecified.
        /// </summary>
        [SerializedName("VerificationOfContactPattern")]
        VerificationOfContactPattern verificationOfContactPattern;
        /// <summary>
        /// Reported only for ISO rating, and then hidden again when the ISO 10300 method is B1.
        /// </summary>
        [SerializedName("Iso10300GearSetFinishingMethods")]
        Iso10300FinishingMethods iso10300GearSetFinishingMethods;

        /// <summary>
        /// Builds a new mesh from a pinion, a wheel and their tooth counts. It clears the
        /// analysis-supplied factors and picks the default load distribution method.
        /// </summary>
        protected AGMAGleasonConicalGearMeshDesign(AGMAGleasonConicalGearDesign pinion, AGMAGleasonConicalGearDesign wheel, int pinionNumberOfTeeth, int wheelNumberOfTeeth)
            : base(pinion, wheel, pinionNumberOfTeeth, wheelNumberOfTeeth)
        {
            // Marks the dynamic and size factors as not yet calculated (NaN) before any rating
            // reads them.
            ResetCalculatedRatingFactors();
            // A new mesh takes the table method, the fallback: from misalignment needs a system
            // deflection's misalignment, which a set designed on its own has not.
            loadDistributionFactorMethod = LoadDistributionFactorMethods.FromTable;
        }

        /// <summary>
        /// Builds the mesh from an existing gear set. Unlike the other constructor, it neither
        /// resets the calculated factors nor chooses a load distribution method, so
        /// loadDistributionFactorMethod keeps the enum's default value until it is set or read.
        /// </summary>
        protected AGMAGleasonConicalGearMeshDesign(AGMAGleasonConicalGearSetDesign gearSet)
            : base(gearSet)
        {
        }

        /// <summary>
        /// Error text with two slots, filled by CheckDesignLevelChecks with the pinion's name and
        /// the formatted maximum radius.
        /// </summary>
        [CALLEMEX.Utility.Translation.ParameterDescriptionAttribute("Pinion Name", "Maximum Value")]
        protected static readonly CALLEMEX.Utility.Translation.TranslatableString2Parameters ConcaveCutterEdgeRadiusTooLarge = (CALLEMEX.Utility.Translation.TranslatableString2Parameters)"{0}'s Concave Cutter Edge Radius is greater than the maximum possible value ({1}).";
        /// <summary>
        /// Convex-flank counterpart of ConcaveCutterEdgeRadiusTooLarge, filled the same way.
        /// </summary>
        [CALLEMEX.Utility.Translation.ParameterDescriptionAttribute("Pinion Name", "Maximum Value")]
        protected static readonly CALLEMEX.Utility.Translation.TranslatableString2Parameters ConvexCutterEdgeRadiusTooLarge = (CALLEMEX.Utility.Translation.TranslatableString2Parameters)"{0}'s Convex Cutter Edge Radius is greater than the maximum possible value ({1}).";

        /// <summary>
        /// Reads the base mesh data first, then clears the calculated factors. It then copies two
        /// optional safety settings from the mesh node into the gear set.
        /// </summary>
        public override void ReadXml(XmlElement node, IStatusCallBack statusBar)
        {
            base.ReadXml(node, statusBar);
            // Runs after the base read, so any calculated value restored with the fields is
            // replaced by NaN.
            ResetCalculatedRatingFactors();
            // Each attribute is copied only when present, so a node without it leaves the gear
            // set's current setting unchanged. The values are stored on DesignSettings, not on the
            // mesh.
            if (node.HasAttribute("GleasonSafetyRequirements"))
            {
                DesignSettings.GleasonSafetyRequirements = ComponentInfo.ReadAttribute<GleasonSafetyRequirements>(node, "GleasonSafetyRequirements");
            }
            if (node.HasAttribute("SafetyRequirementsAGMA"))
            {
                DesignSettings.SafetyRequirementsAGMA = ComponentInfo.ReadAttribute<SafetyRequirementsAGMA>(node, "SafetyRequirementsAGMA");
            }
        }

        /// <summary>
        /// Resets just the three factors whose text says they come from the analysis. Temperature,
        /// crowning and curvature factors get their calculated side in their own getters instead.
        /// </summary>
        void ResetCalculatedRatingFactors()
        {
            dynamicFactorContact.SetCalculatedValue(double.NaN);
            sizeFactorContact.SetCalculatedValue(double.NaN);
            sizeFactorBending.SetCalculatedValue(double.NaN);
        }

        /// <summary>
        /// Builds the mesh from a design element, then restores the total backlash from its
        /// TotalBacklash child.
        /// </summary>
        public override void ConstructFromXML(System.Xml.Linq.XElement designXML)
        {
            base.ConstructFromXML(designXML);
            // The explicit XElement-to-double conversion throws ArgumentNullException when the
            // element is missing and FormatException when its text is not a number.
            double totalBacklash = (double)designXML.Element("TotalBacklash");

            // TotalBacklash is assigned last, after NewAutomaticTotalBacklash_ and
            // PreviousTotalBacklash_ already hold the loaded value; keep this order if its setter
            // reads them.
            NewAutomaticTotalBacklash_ = true;
            PreviousTotalBacklash_ = totalBacklash;
            TotalBacklash = totalBacklash;
        }

        /// <summary>
        /// Hides the base method to return WVU. The direct cast throws InvalidCastException if the
        /// base result is some other non-null type.
        /// </summary>
        public new WVU MeshedGearFor(ConicalGearDesign gear)
        {
            return (WVU)base.MeshedGearFor(gear);
        }

        /// <summary>
        /// Typed view of the base pinion; the cast throws if the base holds another gear type.
        /// </summary>
        public new AGMAGleasonConicalGearDesign Pinion => (AGMAGleasonConicalGearDesign)base.Pinion;

        /// <summary>
        /// The gear ratio u = z2 / z1, the wheel's teeth over the pinion's.
        /// </summary>
        public double GearRatio => WGL(Wheel);

        /// <summary>
        /// The lower of the two gears' AccuracyGradeNumber values; for example, pinion 10 and wheel
        /// 8 give 8.
        /// </summary>
        protected int MinimumAccuracyGrade => Math.Min(Pinion.Quality.AccuracyGradeNumber, Wheel.Quality.AccuracyGradeNumber);

        /// <summary>
        /// True only when both the concave and convex edge radii of the pinion's cutter are
        /// strictly below MaximumCutterEdgeRadius.
        /// </summary>
        public bool CutterEdgeRadiiWithinMaximum => Pinion.Cutter.EdgeRadiusConcave < MaximumCutterEdgeRadius && Pinion.Cutter.EdgeRadiusConvex < MaximumCutterEdgeRadius;

        /// <summary>
        /// Decides whether cutter edge radii are checked at all. It returns false for
        /// formate-formate sets, hypoid formate wheels, a user-specified load distribution factor
        /// on the set, missing automatic special-profile data on either gear, and the k40hP
        /// manufacturing method. When false, MaximumCutterEdgeRadius is also hidden from the
        /// report.
        /// </summary>
        bool CanCheckCutterEdgeRadii
        {
            get
            {
                if (DesignSettings.FormateFormate) return false;
                if (DesignSettings.HypoidFormateWheel) return false;
                if (DesignSettings.UserSpecifiedLoadDistributionFactor) return false;
                if (!PinionGearData.AllConditionsForAutomaticSpecialProfilesRatingPresent_) return false;
                if (!WheelGearData.AllConditionsForAutomaticSpecialProfilesRatingPresent_) return false;
                if (DesignSettings.ManufacturingMethod == CALLEMEX.GleasonCALLEMEXLink.CutterMethod.k40hP) return false;
                return true;
            }
        }

        /// <summary>
        /// Adds one error for each flank whose cutter edge radius exceeds the maximum, so both
        /// errors can appear together. Each error carries a fix that sets that radius to 0.99 times
        /// the maximum; for example, a maximum of 2.5 mm gives 2.475 mm. Fixes is a lambda, so
        /// MaximumCutterEdgeRadius is read again when the fixes are requested, not when the error
        /// is added.
        /// </summary>
        protected virtual void CheckDesignLevelChecks(HAL status)
        {
            if (!CanCheckCutterEdgeRadii)
                return;
            // Keeps the fixed radius just under the maximum so that, for a positive maximum, the
            // applied fix clears the error.
            double edgeRadiusFixFactor = 0.99;
            // Checked separately from the convex flank so that one oversized radius does not hide
            // the other.
            if (Pinion.Cutter.EdgeRadiusConcave > MaximumCutterEdgeRadius)
            {
                var message = StatusMessages.AddError(status, ConcaveCutterEdgeRadiusTooLarge, Pinion.Name, MeasurementUnits.Length.FormatWithUnit(MaximumCutterEdgeRadius, true));
                message.Fixes = () => new[]
                {
                    PropertyFixes.Create<Cutter, double, double>(Pinion.Cutter, x => x.EdgeRadiusConcave, edgeRadiusFixFactor * MaximumCutterEdgeRadius)
                };
            }
            if (Pinion.Cutter.EdgeRadiusConvex > MaximumCutterEdgeRadius)
            {
                var message = StatusMessages.AddError(status, ConvexCutterEdgeRadiusTooLarge, Pinion.Name, MeasurementUnits.Length.FormatWithUnit(MaximumCutterEdgeRadius, true));
                message.Fixes = () => new[]
                {
                    PropertyFixes.Create<Cutter, double, double>(Pinion.Cutter, x => x.EdgeRadiusConvex, edgeRadiusFixFactor * MaximumCutterEdgeRadius)
                };
            }
        }

        /// <summary>
        /// Left-hand meshes read the value from MirroredRight, so both hands share one offset.
        /// Formate sets report 0 whatever is stored. The setter stores without comparing to the old
        /// value and marks the design changed even when the getter would ignore the stored value.
        /// </summary>
        [System.ComponentModel.Description("Positive value indicates that pinion outer cone distance is greater than that of wheel. ")]
        [ReportedProperty("Pinion Face Width Offset", MeasurementType.Length, new PropertyFlag[] { })]
        public double PinionFaceWidthOffset
        {
            get
            {
                // Delegates to the right-hand mirror's property, which applies its own formate
                // rule.
                if (LeftHandGeometry)
                    return ((AGMAGleasonConicalGearMeshDesign)MirroredRight).PinionFaceWidthOffset;
                // For formate sets the offset is also read-only (see readOnlyProperties), matching
                // this forced 0.
                if (DesignSettings.HypoidFormateWheel || DesignSettings.FormateFormate)
                    return 0;
                return pinionFaceWidthOffset;
            }
            set
            {
                pinionFaceWidthOffset = value;
                SetValid_NotOutputed();
            }
        }

        /// <summary>
        /// Width over which the two faces overlap once the pinion is shifted by the offset. For
        /// pinion 30, wheel 28: offset 3 gives min(27, 28) = 27; offset -2 gives min(30, 26) = 26;
        /// offset 0 gives 28.
        /// </summary>
        [ReportedProperty("Net Face Width", "F'", MeasurementType.Length, new PropertyFlag[] { })]
        public override double NetFacewidth
        {
            get
            {
                if (PinionFaceWidthOffset > 0)
                    return Math.Min(Pinion.FaceWidth - PinionFaceWidthOffset, Wheel.FaceWidth);
                return Math.Min(Pinion.FaceWidth, Wheel.FaceWidth + PinionFaceWidthOffset);
            }
        }

        /// <summary>
        /// Returns the label shown for a reported property. With AGMA rating, eight properties are
        /// matched by name through PropertyHelper.NameOf and get AGMA-style symbols; every other
        /// property, and every property under other ratings, falls back to the attribute's Symbol.
        /// </summary>
        public string InfoLabel(ReportedProperty property)
        {
            if (DesignSettings.IsAGMARating)
            {
                if (PropertyHelper.NameOf(this, () => (double)OverloadFactor).Equals(property.Name))
                    return "C<sub>o</sub>/K<sub>o</sub>";
                if (PropertyHelper.NameOf(this, () => (double)SizeFactorContact).Equals(property.Name))
                    return "C<sub>S</sub>";
                if (PropertyHelper.NameOf(this, () => (double)SizeFactorBending).Equals(property.Name))
                    return "K<sub>S</sub>";
                if (PropertyHelper.NameOf(this, () => LoadDistributionFactor).Equals(property.Name))
                    return "C<sub>m</sub>/K<sub>m</sub>";
                if (PropertyHelper.NameOf(this, () => (double)DynamicFactorContact).Equals(property.Name))
                    return "C<sub>&nu;</sub>/K<sub>&nu;</sub>";
                if (PropertyHelper.NameOf(this, () => (double)TemperatureFactor).Equals(property.Name))
                    return "C<sub>T</sub>/K<sub>T</sub>";
                if (PropertyHelper.NameOf(this, () => this.HardnessRatioFactor).Equals(property.Name))
                    return "C<sub>H</sub>";
                if (PropertyHelper.NameOf(this, () => (double)ToothLengthwiseCurvatureFactor).Equals(property.Name))
                    return "K<sub>X</sub>";
            }
            // Reached when the rating is not AGMA or when no name matched.
            return property.Symbol;
        }

        /// <summary>
        /// Both values come from StressCoefficientFactors: the maximum contact stress value uses
        /// 1.0 and the pitting resistance factor uses 1.5, so for the same materials the second is
        /// sqrt(1.5), about 1.225 times the first.
        /// </summary>
        public double ContactStressMaximumValue => StressCoefficientFactors(true);
        public double PittingResistanceFactor => StressCoefficientFactors(false);

        /// <summary>
        /// For each gear, computes (1 - DWHT²) / ELO and sums the two terms. It then takes sqrt(k /
        /// PSIPerMPa / sum), with k = 1.0 or 1.5. When PSI is true, both ELO values are converted
        /// from pascals to psi before dividing. All arithmetic is double, so a zero or negative sum
        /// gives infinity or NaN rather than an exception.
        /// </summary>
        public double StressCoefficientFactors(bool isHighPinionYieldStrengthMaterials, bool PSI = false)
        {
            double pinionModulusOfElasticity = PSI ? CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.PascalToPSI(Pinion.SDV.ELO) : Pinion.SDV.ELO;
            double wheelModulusOfElasticity = PSI ? CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.PascalToPSI(Wheel.SDV.ELO) : Wheel.SDV.ELO;

            double pinionBrinellHardness = (1.0 - MathUtility.MathFunctions.Square(Pinion.SDV.DWHT)) / pinionModulusOfElasticity;
            double wheelBrinellHardness = (1.0 - MathUtility.MathFunctions.Square(Wheel.SDV.DWHT)) / wheelModulusOfElasticity;
            // Selects k: 1.0 when isHighPinionYieldStrengthMaterials is true, 1.5 otherwise.
            double sum = isHighPinionYieldStrengthMaterials ? 1.0 : 1.5;
            return Math.Sqrt(sum / UnitConstants.PSIPerMPa / (pinionBrinellHardness + wheelBrinellHardness));
        }

        /// <summary>
        /// Computes the same value as StressCoefficientFactors(false, true): ELO converted to psi
        /// and k = 1.5.
        /// </summary>
        public double StressCoefficientFactorsPSI
        {
            get
            {
                double pinionBrinellHardness = (1.0 - MathUtility.MathFunctions.Square(Pinion.SDV.DWHT)) / CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.PascalToPSI(Pinion.SDV.ELO);
                double wheelBrinellHardness = (1.0 - MathUtility.MathFunctions.Square(Wheel.SDV.DWHT)) / CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.PascalToPSI(Wheel.SDV.ELO);
                return Math.Sqrt(1.5 / UnitConstants.PSIPerMPa / (pinionBrinellHardness + wheelBrinellHardness));
            }
        }

        /// <summary>
        /// Source of CrowningFactorAGMA's calculated side: 1.5 for crowned teeth, 2 otherwise.
        /// </summary>
        public double CrowningFactor_Zxc
        {
            get
            {
                if (IsCrowned)
                    return 1.5;
                return 2;
            }
        }

        /// <summary>
        /// The setter replaces the stored Overridable only when OverridableBase.DifferentValues
        /// reports a change, so assigning an equal value does not mark the design changed. The
        /// other Overridable factors below follow the same pattern.
        /// </summary>
        [ReportedProperty("Dynamic Factor", "K<sub>&nu;</sub>", MeasurementType.Number, new PropertyFlag[] { })]
        [System.ComponentModel.Category("Rating")]
        public Overridable<double> DynamicFactorContact
        {
            get
            {
                return dynamicFactorContact;
            }
            set
            {
                if (OverridableBase<double>.DifferentValues(dynamicFactorContact, value))
                {
                    dynamicFactorContact = value;
                    SetValid_NotOutputed();
                }
            }
        }

        /// <summary>
        /// Bending size factor, reset to NaN by ResetCalculatedRatingFactors; it is set only when
        /// DifferentValues reports a change.
        /// </summary>
        [ReportedProperty("Size Factor (Bending)", "Y<sub>x</sub>", MeasurementType.Number, new PropertyFlag[] { })]
        [System.ComponentModel.Category("Rating")]
        public Overridable<double> SizeFactorBending
        {
            get { return sizeFactorBending; }
            set
            {
                if (OverridableBase<double>.DifferentValues(sizeFactorBending, value))
                {
                    sizeFactorBending = value;
                    SetValid_NotOutputed();
                }
            }
        }

        /// <summary>
        /// Contact size factor; same storage and change rule as the bending size factor.
        /// </summary>
        [ReportedProperty("Size Factor (Contact)", "Z<sub>x</sub>", MeasurementType.Number, new PropertyFlag[] { }, Shorthand = "Size Factor (Contact)")]
        [System.ComponentModel.Category("Rating")]
        public Overridable<double> SizeFactorContact
        {
            get { return sizeFactorContact; }
            set
            {
                if (OverridableBase<double>.DifferentValues(sizeFactorContact, value))
                {
                    sizeFactorContact = value;
                    SetValid_NotOutputed();
                }
            }
        }
        /// <summary>
        /// Only hypoid formate wheel sets compute this factor, taking the bending factor from the
        /// set's CurvatureFactorResult or NaN when that result has an error; all other sets get
        /// 1.0. Virtual, so derived meshes may supply their own rule.
        /// </summary>
        public virtual double ToothLengthwiseCurvatureFactor_Yb
        {
            get
            {
                if (DesignSettings.HypoidFormateWheel)
                {
                    if (DesignSettings.CurvatureFactorResult.HasError)
                        return double.NaN;
                    return DesignSettings.CurvatureFactorResult.Value.Factors.Bending;
                }
                return 1.0;
            }
        }

        /// <summary>
        /// Equals (GBO / 0.0254)^(1/4): GBO = 0.0254 gives 1 and GBO = 0.4064 (16 times larger)
        /// gives 2. GBO = 0 makes the base infinite, and Math.Pow then returns 0.
        /// </summary>
        public virtual double SizeFactorContact_Zx
        {
            get { return Math.Pow((0.0254 / DesignSettings.GBO), -1.0 / 4.0); }
        }

        /// <summary>
        /// Unlike SizeFactorContact_Zx this is not virtual, and the linear part has no upper limit;
        /// for example, GBO = 0.05 gives 0.4867 + 0.41695 = 0.90365.
        /// </summary>
        public double SizeFactorBending_Yx
        {
            get
            {
                // Below a 0.0016 m module the factor is held at 0.5. Above it, the linear fit
                // gives 0.4867 + 8.339 * 0.0016, about 0.500, so the two parts meet with almost no
                // step. For example, m = 0.01 gives about 0.571.
                if (DesignSettings.GBO < 0.0016)
                    return 0.5;
                return 0.4867 + 8.339 * DesignSettings.GBO;
            }
        }

        /// <summary>
        /// Compared with != before storing, so an equal value does not mark the design changed; NaN
        /// never equals itself, so assigning NaN always does. Hidden unless the rating is AGMA and
        /// both gears can be rated.
        /// </summary>
        [System.ComponentModel.Category("Rating")]
        [ReportedProperty("Surface Condition Factor", "C<sub>f</sub>", MeasurementType.Number, new PropertyFlag[] { })]
        public double SurfaceConditionFactor
        {
            get
            {
                return surfaceConditionFactor;
            }
            set
            {
                if (surfaceConditionFactor != value)
                {
                    surfaceConditionFactor = value;
                    SetValid_NotOutputed();
                }
            }
        }

        /// <summary>
        /// The getter writes NaN into the calculated side with its own text on every read, so
        /// reading this property changes the field. Hidden under ISO rating.
        /// </summary>
        [System.ComponentModel.Category("Rating")]
        [ReportedProperty("Temperature Factor", "K<sub>&theta;</sub>", MeasurementType.Number, new PropertyFlag[] { })]
        public Overridable<double> TemperatureFactor
        {
            get
            {
                temperatureFactor.SetCalculatedValue(double.NaN, "Calculated from the standard during the analysis");
                return temperatureFactor;
            }
            set
            {
                if (OverridableBase<double>.DifferentValues(temperatureFactor, value))
                {
                    temperatureFactor = value;
                    SetValid_NotOutputed();
                }
            }
        }

        /// <summary>
        /// Plain factor compared before storing; hidden under ISO rating or when either gear cannot
        /// be rated.
        /// </summary>
        [System.ComponentModel.Category("Rating")]
        [ReportedProperty("Hardness Ratio Factor", "Z<sub>W</sub>", MeasurementType.Number, new PropertyFlag[] { })]
        public double HardnessRatioFactor
        {
            get
            {
                return this.hardnessRatioFactor;
            }
            set
            {
                if (this.hardnessRatioFactor != value)
                {
                    this.hardnessRatioFactor = value;
                    SetValid_NotOutputed();
                }
            }
        }

        // The lengthwise curvature factor as the ratings read it.
        public Overridable<double> ZBDT => ToothLengthwiseCurvatureFactor;

        /// <summary>
        /// Each read refreshes the calculated side from ToothLengthwiseCurvatureFactor_Yb, so
        /// changes to the set's formate option or curvature result show up without an explicit
        /// reset.
        /// </summary>
        [System.ComponentModel.Category("Rating")]
        [ReportedProperty("Tooth Lengthwise Curvature Factor", "Y<sub>&beta;</sub>", MeasurementType.Number, new PropertyFlag[] { })]
        public Overridable<double> ToothLengthwiseCurvatureFactor
        {
            get
            {
                this.toothLengthwiseCurvatureFactor.SetCalculatedValue(ToothLengthwiseCurvatureFactor_Yb, "Calculated from AGMA 2003-C10");
                return this.toothLengthwiseCurvatureFactor;
            }
            set
            {
                if (OverridableBase<double>.DifferentValues(this.toothLengthwiseCurvatureFactor, value))
                {
                    this.toothLengthwiseCurvatureFactor = value;
                    SetValid_NotOutputed();
                }
            }
        }

        /// <summary>
        /// Each read refreshes the calculated side from CrowningFactor_Zxc, so toggling IsCrowned
        /// is reflected on the next read.
        /// </summary>
        [ReportedProperty("Crowning Factor", "Z<sub>xc</sub>", MeasurementType.Number, new PropertyFlag[] { })]
        [System.ComponentModel.Category("Rating")]
        public Overridable<double> CrowningFactorAGMA
        {
            get
            {
                this.crowningFactorAGMA.SetCalculatedValue(CrowningFactor_Zxc, "Calculated from AGMA 2003-C10");
                return this.crowningFactorAGMA;
            }
            set
            {
                if (OverridableBase<double>.DifferentValues(this.crowningFactorAGMA, value))
                {
                    this.crowningFactorAGMA = value;
                    SetValid_NotOutputed();
                }
            }
        }

        /// <summary>
        /// Changes the crowning factor between 2 and 1.5. Hidden, together with CrowningFactorAGMA,
        /// when the set's CrowningApplies is false.
        /// </summary>
        [System.ComponentModel.Category("Rating")]
        [System.ComponentModel.Description("Affects the Crowning Factor and Load Distribution Factor for rating to ANSI/AGMA 2003-C10")]
        [ReportedProperty("Crowned?", new PropertyFlag[] { })]
        public bool IsCrowned
        {
            get
            {
                return isCrowned;
            }
            set
            {
                if (isCrowned != value)
                {
                    isCrowned = value;
                    SetValid_NotOutputed();
                }
            }
        }

        /// <summary>
        /// The setter rejects values at or below 0 and above 1 with ArgumentException, so 1 is
        /// allowed and 0 is not. It does not compare to the old value, so every accepted assignment
        /// marks the design changed.
        /// </summary>
        [ReportedProperty("Wheel Effective Face Width Factor", MeasurementType.Number, new PropertyFlag[] { })]
        [System.ComponentModel.Description("For ISO 10300-1:2014. It should be derived from measurements or TCA, at the preliminary design "
            + "stage a value of 0.85 is a reasonable estimate.")]
        [System.ComponentModel.Category("Rating")]
        public double WheelEffectiveFaceWidthFactor
        {
            get
            {
                return wheelEffectiveFaceWidthFactor;
            }
            set
            {
                if (value <= 0 || value > 1)
                    throw new ArgumentException("Value must be between 0 and 1.");
                wheelEffectiveFaceWidthFactor = value;
                SetValid_NotOutputed();
            }
        }

        /// <summary>
        /// Stored without comparison; reported only under ISO rating with the ISO 10300:2014
        /// version selected.
        /// </summary>
        [ReportedProperty("Profile Crowning Setting", new PropertyFlag[] { })]
        [System.ComponentModel.Category("Rating")]
        public ProfileCrowningSetting ProfileCrowningSetting
        {
            get
            {
                return profileCrowningSetting;
            }
            set
            {
                profileCrowningSetting = value;
                SetValid_NotOutputed();
            }
        }

        /// <summary>
        /// Builds a new list on each call. FromTable is always first, so index 0 is the fallback
        /// used by LoadDistributionFactorMethodIndependent. FromMisalignment is offered only under
        /// AGMA rating.
        /// </summary>
        List<LoadDistributionFactorMethods> PossibleLoadDistributionFactorMethods
        {
            get
            {
                var possibleMethods = new List<LoadDistributionFactorMethods>();
                possibleMethods.Add(LoadDistributionFactorMethods.FromTable);
                possibleMethods.Add(LoadDistributionFactorMethods.UserSpecified);
                if (DesignSettings.IsAGMARating)
                    possibleMethods.Add(LoadDistributionFactorMethods.FromMisalignment);
                return possibleMethods;
            }
        }

        /// <summary>
        /// Wraps the effective method together with the currently allowed choices. The setter
        /// forwards a selection only when it differs from the effective value.
        /// </summary>
        [System.ComponentModel.Category("Rating")]
        [ReportedProperty("Load Distribution Factor Method", MeasurementType.Number, new PropertyFlag[] { })]
        public EnumWithSelectedValue<LoadDistributionFactorMethods> LoadDistributionFactorMethod
        {
            get
            {
                return new EnumWithSelectedValue<LoadDistributionFactorMethods>(LoadDistributionFactorMethodIndependent, PossibleLoadDistributionFactorMethods);
            }
            set
            {
                if (value.SelectedItem != LoadDistributionFactorMethodIndependent)
                {
                    LoadDistributionFactorMethodIndependent = value.SelectedItem;
                }
            }
        }
        /// <summary>
        /// Returns the stored method while it is allowed, or else FromTable without writing it
        /// back. For example, a stored FromMisalignment reads as FromTable under ISO rating and
        /// comes back unchanged when the set returns to AGMA.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.Category("Rating")]
        public LoadDistributionFactorMethods LoadDistributionFactorMethodIndependent
        {
            get
            {
                if (PossibleLoadDistributionFactorMethods.Contains(loadDistributionFactorMethod))
                    return loadDistributionFactorMethod;
                return PossibleLoadDistributionFactorMethods[0];
            }
            set
            {
                loadDistributionFactorMethod = value;
                SetValid_NotOutputed();
            }
        }

        /// <summary>
        /// Stored without comparison; reported only when the method is UserSpecified.
        /// </summary>
        [System.ComponentModel.Category("Rating")]
        [ReportedProperty("Load Distribution Factor", "K<sub>H&beta;</sub>", MeasurementType.Number, new PropertyFlag[] { })]
        public double LoadDistributionFactor
        {
            get
            {
                return loadDistributionFactor;
            }
            set
            {
                loadDistributionFactor = value;
                SetValid_NotOutputed();
            }
        }

        /// <summary>
        /// Stored without comparison; reported only under ISO rating with a method other than
        /// UserSpecified.
        /// </summary>
        [ReportedProperty("Mounting Conditions Of Pinion And Wheel", new PropertyFlag[] { })]
        [System.ComponentModel.Category("Rating")]
        public MountingConditionsOfPinionAndWheel MountingCondition
        {
            get
            {
                return mountingCondition;
            }
            set
            {
                mountingCondition = value;
                SetValid_NotOutputed();
            }
        }

        /// <summary>
        /// Same reporting rule as MountingCondition.
        /// </summary>
        [ReportedProperty("Verification Of Contact Pattern", new PropertyFlag[] { })]
        [System.ComponentModel.Category("Rating")]
        public VerificationOfContactPattern VerificationOfContactPattern
        {
            get
            {
                return verificationOfContactPattern;
            }
            set
            {
                verificationOfContactPattern = value;
                SetValid_NotOutputed();
            }
        }

        /// <summary>
        /// Reported only under ISO rating when the ISO 10300 method is not B1.
        /// </summary>
        [ReportedProperty("ISO 10300 Gear Set Finishing Methods", new PropertyFlag[] { })]
        [System.ComponentModel.Category("Rating")]
        public Iso10300FinishingMethods Iso10300GearSetFinishingMethods
        {
            get
            {
                return iso10300GearSetFinishingMethods;
            }
            set
            {
                iso10300GearSetFinishingMethods = value;
                SetValid_NotOutputed();
            }
        }

        /// <summary>
        /// Lazily yields the properties that do not apply to the current settings. The same
        /// property can be yielded several times; SurfaceConditionFactor, for instance, can appear
        /// under the non-AGMA, non-ratable and ISO branches together.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Left-hand meshes take the offset from their mirror, so it is not reported for
                // them.
                if (LeftHandGeometry)
                    yield return () => PinionFaceWidthOffset;
                foreach (var item in base.invalidReportableProperties)
                    yield return item;
                // Exactly one side is hidden: the factor itself unless it is user specified,
                // otherwise the ISO inputs that feed a calculated factor.
                if (LoadDistributionFactorMethodIndependent != LoadDistributionFactorMethods.UserSpecified)
                {
                    yield return () => LoadDistributionFactor;
                }
                else
                {
                    yield return () => MountingCondition;
                    yield return () => VerificationOfContactPattern;
                }
                if (!DesignSettings.CrowningApplies)
                {
                    yield return () => CrowningFactorAGMA;
                    yield return () => IsCrowned;
                }
                // Only AGMA rating reports the surface condition factor.
                if (!DesignSettings.IsAGMARating)
                    yield return () => SurfaceConditionFactor;
                if (!CanCheckCutterEdgeRadii)
                    yield return () => MaximumCutterEdgeRadius;
                // If either gear cannot be rated, every rating input on the mesh is hidden.
                if (!(DesignSettings.PinionCanBeRated && DesignSettings.WheelCanBeRated))
                {
                    yield return () => DynamicFactorContact;
                    yield return () => LoadDistributionFactorMethod;
                    yield return () => LoadDistributionFactor;
                    yield return () => TemperatureFactor;
                    yield return () => SizeFactorContact;
                    yield return () => SizeFactorBending;
                    yield return () => SurfaceConditionFactor;
                    yield return () => CrowningFactorAGMA;
                    yield return () => HardnessRatioFactor;
                    yield return () => ToothLengthwiseCurvatureFactor;
                    yield return () => IsCrowned;
                }
                // ISO rating hides the AGMA-only factors; the non-ISO branch hides the ISO-only
                // inputs instead.
                if (DesignSettings.IsISORating)
                {
                    yield return () => TemperatureFactor;
                    yield return () => SizeFactorContact;
                    yield return () => SizeFactorBending;
                    yield return () => SurfaceConditionFactor;
                    yield return () => CrowningFactorAGMA;
                    yield return () => HardnessRatioFactor;
                    yield return () => ToothLengthwiseCurvatureFactor;
                    yield return () => IsCrowned;
                    // The effective face width factor and profile crowning setting apply only to
                    // the 2014 version of ISO 10300.
                    if (ConicalRatingSettings.Instance.ISO10300Version != ISO10300Versions.ISO10300_2014)
                    {
                        yield return () => WheelEffectiveFaceWidthFactor;
                        yield return () => ProfileCrowningSetting;
                    }
                    // Method B1 hides the finishing methods choice.
                    if (ConicalRatingSettings.Instance.ISO10300Method == ISO10300Methods.MethodB1)
                        yield return () => Iso10300GearSetFinishingMethods;
                }
                else
                {
                    yield return () => WheelEffectiveFaceWidthFactor;
                    yield return () => ProfileCrowningSetting;
                    yield return () => MountingCondition;
                    yield return () => VerificationOfContactPattern;
                    yield return () => Iso10300GearSetFinishingMethods;
                }
            }
        }

        /// <summary>
        /// Runs the cutter edge radius checks only when the status has no error yet, and before the
        /// base checks, so they see only errors added earlier. The base checks run in every case.
        /// </summary>
        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            if (!status.HasError)
                CheckDesignLevelChecks(status);
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
        }

        /// <summary>
        /// Builds one row of quality grades for pinion and wheel: AccuracyGradeRange for the new
        /// AGMA grading and AccuracyGradeNumber for the old. Any other grading type throws
        /// InvalidOperationException.
        /// </summary>
        public ToothThicknessData ToothThicknessDataProvider
        {
            get
            {
                ToothThicknessData dataProvider = new ToothThicknessData();
                QualityGradeTypes qualityGradeType = GearQualitySettings.Instance.QualityGradeType;
                if (qualityGradeType == QualityGradeTypes.NewAGMA)
                {
                    dataProvider.AddOneItem("AGMA Quality Grade (New)", "", Pinion.Quality.AccuracyGradeRange, Wheel.Quality.AccuracyGradeRange);
                }
                else if (qualityGradeType == QualityGradeTypes.OldAGMA)
                {
                    dataProvider.AddOneItem("AGMA Quality Grade (Old)", "", Pinion.Quality.AccuracyGradeNumber, Wheel.Quality.AccuracyGradeNumber);
                }
                else
                    throw new InvalidOperationException("ISO quality grade cannot be used with bevel or hypoid gears. ");

                return dataProvider;
            }
        }

        /// <summary>
        /// Adds the face width offset to the base read-only list for formate sets, where its getter
        /// returns 0.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var item in base.readOnlyProperties)
                    yield return item;
                if (DesignSettings.HypoidFormateWheel || DesignSettings.FormateFormate)
                    yield return () => PinionFaceWidthOffset;
            }
        }

        /// <summary>
        /// Appends the face width offset and DWET after the base redesign properties.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> redesignProperties
        {
            get
            {
                foreach (var item in base.redesignProperties)
                    yield return item;

                yield return () => PinionFaceWidthOffset;
                yield return () => DWET;
            }
        }

        /// <summary>
        /// For formate sets, adds the names of every reported property in the "Usage" category to
        /// the base list of hidden names.
        /// </summary>
        protected override IEnumerable<string> invalidReportablePropertyStrings
        {
            get
            {
                return EnumerableHelper.AppendIf(base.invalidReportablePropertyStrings, DesignSettings.HypoidFormateWheel || DesignSettings.FormateFormate, ReportedProperty.PropertyNamesInCategories(this, false, "Usage"));
            }
        }

        #region Results Report Related

        /// <summary>
        /// Builds a new report on each read, in one of four layouts: both gears' toplands in a
        /// five-column table with the pinion root space, pinion only in three columns with its root
        /// space, wheel only in three columns without root space, or a single message when neither
        /// can be calculated.
        /// </summary>
        public ReportInfo ReportData
        {
            get
            {
                ReportInfo reportInfo = new ReportInfo();
                ContentSection cTable = new ContentSection();
                reportInfo.AddContent(cTable);
                var length = MeasurementUnits.Length;
                var number = MeasurementUnits.Number;

                // Data comes from CheckedForToplandInfos and from the meshed gears' members.
                if (CheckedForToplandInfos.PinionOK)
                {
                    if (CheckedForToplandInfos.WheelOK)
                    {
                        cTable.AddTitle("Topland Report", 5);
                        cTable.AddRowItems("Description",
                            "Pinion Normal",
                            "Pinion Transverse",
                            "Wheel Normal",
                            "Wheel Transverse");

                        // Each topland row gives two members per gear, the first under the Normal
                        // column and the second under the Transverse column.
                        cTable.AddRowItems("Inner Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                            , length.Format(MeshedPinion.KGFT, true), length.Format(MeshedPinion.RGFT, true)
                            , length.Format(MeshedWheel.KGFT, true), length.Format(MeshedWheel.RGFT, true)
                            );

                        cTable.AddRowItems("Mean Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                            , length.Format(MeshedPinion.FVKT, true), length.Format(MeshedPinion.XGFT, true)
                            , length.Format(MeshedWheel.FVKT, true), length.Format(MeshedWheel.XGFT, true)
                            );

                        cTable.AddRowItems("Outer Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                            , length.Format(MeshedPinion.FGFT, true), length.Format(MeshedPinion.CGFT, true)
                            , length.Format(MeshedWheel.FGFT, true), length.Format(MeshedWheel.CGFT, true)
                            );

                        cTable.AddRowItems("Max Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                            , length.Format(MeshedPinion.NGFT, true), length.Format(MeshedPinion.PGFT, true)
                            , length.Format(MeshedWheel.NGFT, true), length.Format(MeshedWheel.PGFT, true)
                            );

                        cTable.AddRowItems("Min Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                            , length.Format(MeshedPinion.VGFT, true), length.Format(MeshedPinion.OGFT, true)
                            , length.Format(MeshedWheel.VGFT, true), length.Format(MeshedWheel.OGFT, true)
                            );

                        // This factor has a single value per gear, so "-" fills the transverse
                        // columns.
                        cTable.AddRowItems("Minimum Topland To Module Factor"
                            , number.Format(MeshedPinion.LGFT, true), "-"
                            , number.Format(MeshedWheel.LGFT, true), "-"
                            );

                        // Null cells pad the row to the table's five columns.
                        cTable.AddRowItems("Required Minimum Topland To Module Factor", number.Format(DesignSettings.RequiredMinToplandToModuleFactor, true), null, null, null);

                        // WGFT picks the status; a failure is written as red HTML text.
                        var pinionPassStatus = MeshedPinion.WGFT ? "Passed" : "<font color=red>Failed</font>";
                        var wheelPassStatus = MeshedWheel.WGFT ? "Passed" : "<font color=red>Failed</font>";

                        cTable.AddRowItems("Min Topland Status", pinionPassStatus, "-", wheelPassStatus, "-");

                        cTable.AddEmptyRow(5);
                        cTable.AddSubTitle("Pinion Root Space " + length.CurrentUnit.HTMLSymbolWithBrackets, 5);
                        // The pinion root space rows are added only when PinionRootSpaceOK is set;
                        // otherwise a red notice takes their place.
                        if (CheckedForToplandInfos.PinionRootSpaceOK)
                        {
                            cTable.AddRowItems("Col",
                                                   "Normal",
                                                   "Transverse",
                                                    "",
                                                    null);
                            foreach (var item in CheckedForToplandInfos.PinionRootSpaceDataCollection)
                                cTable.AddRowItems(item.ColumnTitle,
                                                    length.Format(item.NormalRS, true),
                                                    length.Format(item.TransverseRS, true),
                                                    "",
                                                    null);
                        }
                        else
                        {
                            cTable.AddRowItems(new ColoredText("Pinion Root Space cannot be calculated", System.Drawing.Color.Red), null, null, null, null);
                        }
                    }
                    else
                    {
                        // Pinion-only layout: a notice about the wheel, then the pinion rows in
                        // three columns.
                        cTable.AddTitle("Topland Report", 3);
                        cTable.AddRowItems("Wheel Toplands could not be calculated. Please check main report for more information. ", null, null);
                        cTable.AddEmptyRow(3);
                        cTable.AddRowItems("Description",
                        "Pinion Normal",
                        "Pinion Transverse");


                        cTable.AddRowItems("Inner Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                            , length.Format(MeshedPinion.KGFT, true), length.Format(MeshedPinion.RGFT, true)
                            );

                        cTable.AddRowItems("Mean Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                            , length.Format(MeshedPinion.FVKT, true), length.Format(MeshedPinion.XGFT, true)
                            );

                        cTable.AddRowItems("Outer Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                            , length.Format(MeshedPinion.FGFT, true), length.Format(MeshedPinion.CGFT, true)
                            );

                        cTable.AddRowItems("Max Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                            , length.Format(MeshedPinion.NGFT, true), length.Format(MeshedPinion.PGFT, true)
                            );

                        cTable.AddRowItems("Min Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                            , length.Format(MeshedPinion.VGFT, true), length.Format(MeshedPinion.OGFT, true)
                            );

                        cTable.AddRowItems("Minimum Topland To Module Factor", number.Format(MeshedPinion.LGFT, true), "-");

                        cTable.AddRowItems("Required Minimum Topland To Module Factor", number.Format(DesignSettings.RequiredMinToplandToModuleFactor, true), null, null);
                        var pinionPassStatus = MeshedPinion.WGFT ? "Passed" : "<font color=red>Failed</font>";
                        cTable.AddRowItems("Min Topland Status", pinionPassStatus, "-");

                        cTable.AddEmptyRow(3);
                        cTable.AddSubTitle("Pinion Root Space " + length.CurrentUnit.HTMLSymbolWithBrackets, 3);

                        if (CheckedForToplandInfos.PinionRootSpaceOK)
                        {
                            cTable.AddRowItems("Col",
                                                   "Normal",
                                                   "Transverse");
                            foreach (var item in CheckedForToplandInfos.PinionRootSpaceDataCollection)
                                cTable.AddRowItems("",
                                                    length.Format(item.NormalRS, true),
                                                    length.Format(item.TransverseRS, true));
                        }
                        else
                        {
                            cTable.AddRowItems(new ColoredText("Pinion Root Space cannot be calculated", System.Drawing.Color.Red), null, null, null, null);
                        }
                    }
                }
                else if (CheckedForToplandInfos.WheelOK)
                {
                    cTable.AddTitle("Topland Report", 3);
                    cTable.AddRowItems("Pinion Toplands could not be calculated. Please check main report for more information. ", null, null);
                    cTable.AddEmptyRow(3);
                    cTable.AddRowItems("Description",
                        "Wheel Normal",
                        "Wheel Transverse");

                    cTable.AddRowItems("Inner Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                            , length.Format(MeshedWheel.KGFT, true), length.Format(MeshedWheel.RGFT, true)
                            );

                    cTable.AddRowItems("Mean Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                        , length.Format(MeshedWheel.FVKT, true), length.Format(MeshedWheel.XGFT, true)
                        );

                    cTable.AddRowItems("Outer Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                        , length.Format(MeshedWheel.FGFT, true), length.Format(MeshedWheel.CGFT, true)
                        );

                    cTable.AddRowItems("Max Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                        , length.Format(MeshedWheel.NGFT, true), length.Format(MeshedWheel.PGFT, true)
                        );

                    cTable.AddRowItems("Min Topland " + length.CurrentUnit.HTMLSymbolWithBrackets
                        , length.Format(MeshedWheel.VGFT, true), length.Format(MeshedWheel.OGFT, true)
                        );

                    cTable.AddRowItems("Minimum Topland To Module Factor"
                        , number.Format(MeshedWheel.LGFT, true), "-"
                        );

                    cTable.AddRowItems("Required Minimum Topland To Module Factor", number.Format(DesignSettings.RequiredMinToplandToModuleFactor, true), null);

                    var wheelPassStatus = MeshedWheel.WGFT ? "Passed" : "<font color=red>Failed</font>";
                    cTable.AddRowItems("Min Topland Status", wheelPassStatus, "-");
                }
                else
                {
                    // Neither gear has toplands, so the report holds only a title and a one-column
                    // message.
                    cTable.AddTitle("Topland Report", 1);
                    cTable.AddRowItems("Toplands could not be calculated. Please check main report for more information. ");
                    return reportInfo;
                }

                return reportInfo;
            }
        }

        /// <summary>
        /// Chooses the pinion's concave or convex spiral angle ψ for the flank, then returns 1 / (1
        /// + PITCHD / cos ψ · sqrt((tan pinion PRADANG − tan wheel PRADANG)² + 0.0225) + 0.01). For
        /// example, equal PRADANG, ψ = 0 and PITCHD = 1 give 1 / 1.16 ≈ 0.862, and PITCHD = 0 gives
        /// 1 / 1.01 ≈ 0.990.
        /// </summary>
        public double SlidingVelocityPitchLine(double PITCHD, GearFlanks flank)
        {
            var conicalFlank = Pinion.GetConicalFlank(flank);
            var spineAngle = conicalFlank == ConicalFlanks.Concave ? Pinion.ConcaveSpiralAngle : Pinion.ConvexSpiralAngle;
            bool SJROI = false;
            bool SPIROI = true;
            // SJROI and SPIROI are fixed locals, so PITCD is always 0.0225 and KWIGT always 0.01.
            double PITCD = SPIROI ? 0.0225 : 0;
            double KWIGT = SJROI ? 0 : 0.01;
            double PITCH = 1 / (1 + (PITCHD * 1 / Math.Cos(spineAngle) * Math.Sqrt(MathUtility.MathFunctions.Square(Math.Tan(Pinion.PRADANG) - Math.Tan(Wheel.PRADANG)) + PITCD) + KWIGT));
            return PITCH;
        }

        /// <summary>
        /// Computes a ratio from pinion and wheel geometry. PRADIUS is twice the outer pitch radius
        /// times the tangent of the spiral angle, TIPD adds 2·FaceWidthFactorL to it, and REFANG
        /// comes from the flank's spiral angle and the mean of the two PRADANG values. With zero
        /// Offset the ratio is returned; otherwise PITCM − 1 is added. If EKVI or EMVI falls
        /// outside [−1, 1], Math.Acos returns NaN and the result is NaN.
        /// </summary>
        public double PCMO(double PITCHD, GearFlanks flank)
        {
            double PRADIUS1 = 2.0 * Pinion.OuterPitchRadius * Math.Tan(Pinion.SpiralAngle);
            double PRADIUS2 = 2.0 * Wheel.OuterPitchRadius * Math.Tan(Wheel.SpiralAngle);
            double TIPD1 = PRADIUS1 + 2.0 * Pinion.FaceWidthFactorL;
            double TIPD2 = PRADIUS2 + 2.0 * Wheel.FaceWidthFactorL;
            // Here PITCH is the mean of the two PRADANG angles, unrelated to the PITCH local in
            // SlidingVelocityPitchLine.
            double PITCH = (Pinion.PRADANG + Wheel.PRADANG) / 2.0;

            var conicalFlank = Pinion.GetConicalFlank(flank);
            var spineAngle = conicalFlank == ConicalFlanks.Concave ? Pinion.ConcaveSpiralAngle : Pinion.ConvexSpiralAngle;
            double REFANG = Math.Atan((Math.Tan(spineAngle)) / Math.Cos(PITCH));

            double EKVI = PRADIUS1 * Math.Cos(REFANG) / TIPD1;
            double EQVI = (Math.Acos(EKVI) - REFANG);
            double EMVI = PRADIUS2 * Math.Cos(REFANG) / TIPD2;
            double EOVI = (Math.Acos(EMVI) - REFANG);
            double TEMPX = PRADIUS2 / 2.0 * Math.Cos(REFANG);
            double CONE = (PRADIUS1 + PRADIUS2) / 2.0;
            double VON = Math.Sqrt(MathUtility.MathFunctions.Square(TIPD1 / 2.0) + MathUtility.MathFunctions.Square(CONE) - 2.0 * TIPD1 / 2.0 * CONE * Math.Cos(EQVI));
            double PPP = TIPD1 / 2.0 * Math.Sin(EQVI) / VON;
            double PCMO = (PRADIUS2 / 2.0 * Math.Cos(REFANG) - PITCHD * Math.Cos(REFANG) *
                (Wheel.FaceWidthFactorL * (TIPD2 / 2.0) * Math.Sin(EOVI) + Pinion.FaceWidthFactorL * VON * PPP)
            / (2.0 * (Pinion.FaceWidthFactorL + Wheel.FaceWidthFactorL)));
            double PCMOL = PCMO / TEMPX;
            // Exact comparison, so only an Offset of exactly 0 skips the PITCM term.
            if (Offset == 0)
                return PCMOL;
            // PITCM is (1 + PITCHD·tan(wheel PRADANG)/cos ψ) over the pinion's counterpart. With
            // equal PRADANG it is 1, so the offset and zero-offset results then agree.
            double PITCM = (1.0 + PITCHD * Math.Tan(Wheel.PRADANG) / Math.Cos(spineAngle)) / (1.0 + (PITCHD * Math.Tan(Pinion.PRADANG) / Math.Cos(spineAngle)));
            return (PCMOL + PITCM - 1.0);
        }

        /// <summary>
        /// Magnitude of SLIDDL/2 times PITCHD from the pinion data; for example, SLIDDL = −0.4 and
        /// PITCHD = 3 give 0.6, because the sign is dropped.
        /// </summary>
        public override double SlidingVelocityPitchLineAvg(double PITCHD)
        {
            return (Math.Abs(PinionGearData.SLIDDL / 2.0 * PITCHD));
        }

        /// <summary>
        /// Builds a new list on each access. ToList enumerates at once, so any gear that is not an
        /// AGMAGleasonConicalGearDesign makes this getter throw InvalidCastException.
        /// </summary>
        public new System.Collections.Generic.IReadOnlyList<AGMAGleasonConicalGearDesign> AllLevelGears
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return base.AllLevelGears.Cast<AGMAGleasonConicalGearDesign>().ToList();
            }
        }

        /// <summary>
        /// Same as AllLevelGears but for WVU: a new list each time, throwing InvalidCastException
        /// on any other element type.
        /// </summary>
        public new System.Collections.Generic.IReadOnlyList<WVU> MeshedGears
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return base.MeshedGears.Cast<WVU>().ToList();
            }
        }

        /// <summary>
        /// Typed gear set that supplies the rating standard, formate options and ratability flags
        /// read throughout this class.
        /// </summary>
        public new AGMAGleasonConicalGearSetDesign DesignSettings
        {
            [System.Diagnostics.DebuggerHidden]
            get
            {
                return (AGMAGleasonConicalGearSetDesign)base.DesignSettings;
            }
        }

        /// <summary>
        /// Typed view of the base wheel; the cast throws if the base holds another gear type.
        /// </summary>
        public new AGMAGleasonConicalGearDesign Wheel
        {
            get
            {
                return (AGMAGleasonConicalGearDesign)base.Wheel;
            }
        }

        /// <summary>
        /// Typed view of PinionMeshedGear; the report reads its topland members through it.
        /// </summary>
        public WVU MeshedPinion
        {
            get
            {
                return (WVU)PinionMeshedGear;
            }
        }

        /// <summary>
        /// Typed view of WheelMeshedGear, used like MeshedPinion for the wheel's report rows.
        /// </summary>
        public WVU MeshedWheel
        {
            get
            {
                return (WVU)WheelMeshedGear;
            }
        }
        #endregion
    }
}
