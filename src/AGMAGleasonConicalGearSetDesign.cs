/*
 * Holds the shared geometry, tooth-thickness and tooth-proportion logic for an abstract conical
 * gear set whose meshes and gears are cast to the AGMAGleason types. Many getters choose between
 * three sources of values: the Gleason CAGE Link design (GleasonDesign), imported Kimos or GEMS
 * data, or this class's own formulas. Tooth depths follow the proportions input method: with
 * AddendumAndDepthFactors the mean section is the base and outer values are derived from it;
 * otherwise outer values built from GBO are the base and mean values are derived. Tooth thickness
 * is carried as a circular thickness factor, converted to and from pinion thicknesses, slot width
 * and cutter point width; for the strength-based methods it is found by a one-dimensional search
 * that feeds trial values through a shared flag. Several computed values are memoised in Cache
 * under string keys, and most setters call AWRT after changing a field.
 */
namespace CALLEMEX
{
    using CALLEMEX.Gears;
    using CALLEMEX.Gears.GearDesigns.Bevel;
    using CALLEMEX.Gears.GearDesigns.Conical;
    using CALLEMEX.Gears.Materials;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.MathUtility;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.Utility.Reflection;
    using CALLEMEX.Utility.Translation;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Xml;
    using System.Xml.Linq;

    [DesignSerializable]
    public abstract partial class AGMAGleasonConicalGearSetDesign : BevelGearSetDesign
    {
        // Fields
        [XmlSerializedName("RootLineTiltMethod")]
        private SpiralBevelRootLineTilt _rootLineTiltMethod;
        [XmlSerializedName("PinionToWheelFaceWidthOffset")]
        private double _pinionToWheelFaceWidthOffset;
        /// <summary>
        /// Zero means not yet set: SpecifiedWholeDepthFactor fills it on first read from
        /// RecommendedWholeDepthFactor, or with 1.788 when that is NaN. Load overwrites it from a
        /// legacy WholeDepth element divided by GBO.
        /// </summary>
        [XmlSerializedName("WholeDepthFactor")]
        private double _wholeDepthFactor;
        /// <summary>
        /// Zero means not yet set: SpecifiedWorkingDepthFactor fills it on first read from
        /// RecommendedWorkingDepthFactor, or with 1.6 when that is NaN.
        /// </summary>
        [XmlSerializedName("WorkingDepthFactor")]
        private double _workingDepthFactor;
        /// <summary>
        /// Holds the value that WheelAddendumMultiplier reads and writes, not the value
        /// WheelAddendumFactor returns. Zero means unset and triggers a one-off fill from the
        /// recommended multiplier.
        /// </summary>
        [XmlSerializedName("WheelAddendumFactor")]
        private double _wheelAddendumFactor;
        /// <summary>
        /// Read only when the tooth taper is UserSpecified and no Gleason link or imported data
        /// apply; face hobbing reads it as 0. Seeded together with the other specified values on
        /// the first switch to DirectDimensionalInput.
        /// </summary>
        [XmlSerializedName("SpecifiedPinionDedendumAngle")]
        private double _specifiedPinionDedendumAngle;
        [XmlSerializedName("SpecifiedWheelDedendumAngle")]
        private double _specifiedWheelDedendumAngle;
        [XmlSerializedName("RootGearAngleModification")]
        private double _rootGearAngleModification;
        /// <summary>
        /// Together with _useSpecifiedCircularThicknessFactor, forms the override half of
        /// IdealCircularThicknessFactor. The CircularThicknessFactor setter,
        /// DesignSpecificCircularThicknessFactor, the thickness input setters and the strength
        /// search all write both fields.
        /// </summary>
        [XmlSerializedName("SpecifiedCircularThicknessFactor")]
        private double _specifiedCircularThicknessFactor;
        [XmlSerializedName("UseSpecifiedCircularThicknessFactor")]
        private bool _useSpecifiedCircularThicknessFactor;
        /// <summary>
        /// Read through ToothThicknessSpecificationMethod, which reports CircularThicknessFactor
        /// for Kimos or GEMS designs whatever is stored here.
        /// </summary>
        [XmlSerializedName("ToothThicknessSpecificationMethod")]
        private ToothThicknessSpecificationMethod _toothThicknessSpecificationMethod;
        /// <summary>
        /// Decides whether RoundCutterPointWidth snaps the cutter point width. The strength search
        /// sets it to None for its duration and restores it in a finally block.
        /// </summary>
        [XmlSerializedName("WheelFinishCutterPointWidthRestrictionMethod")]
        private WheelFinishCutterPointWidthRestrictionMethod _wheelFinishCutterPointWidthRestrictionMethod;
        /// <summary>
        /// Used by StrengthFactor only when the thickness method is StrengthFactor; the setter
        /// rejects negative values.
        /// </summary>
        [XmlSerializedName("SpecifiedStrengthFactor")]
        private double _specifiedStrengthFactor;
        /// <summary>
        /// Returned by BacklashDistributionRuleSetting only for a single-mesh design that is
        /// neither a Gleason CAGE Link design nor a Kimos or GEMS design.
        /// </summary>
        [XmlSerializedName("backlashDistributionRule")]
        private BacklashDistributionRule _backlashDistributionRule;
        [XmlSerializedName("backlashValueToUseInToothThicknessCalculation")]
        private MaxMinMean _backlashValueToUseInToothThicknessCalculation;
        /// <summary>
        /// Not serialized. While true, CircularThicknessFactor returns
        /// _circularThicknessFactorBeingDesigned instead of its cached or computed value, so each
        /// trial from the strength search reaches every calculation that reads the factor.
        /// </summary>
        private bool _designingCircularThicknessFactor;
        /// <summary>
        /// The trial factor, written by StrengthBalanceErrorSquared before each evaluation.
        /// </summary>
        private double _circularThicknessFactorBeingDesigned;
        /// <summary>
        /// These three specified outer dimensions are returned directly under
        /// DirectDimensionalInput. If they are all zero, together with both specified dedendum
        /// angles, AreSpecifiedValuesUnset treats them as never seeded.
        /// </summary>
        [XmlSerializedName("SpecifiedOuterWorkingDepth")]
        private double _specifiedOuterWorkingDepth;
        [XmlSerializedName("SpecifiedOuterWholeDepth")]
        private double _specifiedOuterWholeDepth;
        [XmlSerializedName("SpecifiedOuterWheelAddendum")]
        private double _specifiedOuterWheelAddendum;

        /// <summary>
        /// The three recommended factors are used when recommended proportions are on and
        /// proportions are not at the mean section. The specified-factor getters treat a NaN
        /// recommendation as no recommendation.
        /// </summary>
        public abstract double RecommendedWholeDepthFactor { get; }

        public abstract double RecommendedWorkingDepthFactor { get; }

        public abstract double RecommendedWheelAddendumFactor { get; }

        /// <summary>
        /// Stored in radians, starting at 20 degrees converted. PressureAngle bypasses it for
        /// Gleason CAGE Link and Kimos or GEMS designs, but TransversePressureAngleTangent reads
        /// this field directly.
        /// </summary>
        [XmlSerializedName("PressureAngle")]
        private double _pressureAngle = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(20.0);
        [XmlSerializedName("UseRecommandedToothProportions")]
        private bool _useRecommendedToothProportions = true;
        [XmlSerializedName("AllowableScoringIndex")]
        private double _allowableScoringIndex = 260.0;
        [XmlSerializedName("FactorOfSafety")]
        private double _factorOfSafetyForScoring = 1.1;
        /// <summary>
        /// Defaults for the mean-section factors. Outside AddendumAndDepthFactors, the getters of
        /// MeanAddendumFactor, MeanClearanceFactor and MeanDepthFactor overwrite these fields with
        /// back-computed values on every read.
        /// </summary>
        [XmlSerializedName("MeanAddendumFactor")]
        private double _meanAddendumFactor = 0.24;
        [XmlSerializedName("MeanClearanceFactor")]
        private double _meanClearanceFactor = 0.125;
        [XmlSerializedName("MeanDepthFactor")]
        private double _meanDepthFactor = 2.0;
        /// <summary>
        /// Read through ToothProportionsInputMethod, which overrides it with DirectDimensionalInput
        /// for imported designs and with AddendumAndDepthFactors for standard AGMA.
        /// </summary>
        [XmlSerializedName("ToothProportionsInputMethod")]
        private ToothProportionsInputMethod _toothProportionsInputMethod = ToothProportionsInputMethod.OldGleasonFactors;

        // Methods
        [ParameterDescription("Gear Name")]
        private static readonly TranslatableString1Parameter TooFewTeeth = (TranslatableString1Parameter)"{0} has too few teeth. ";
        /// <summary>
        /// The format arguments are the pinion name and the minimum tooth count as a string, both
        /// supplied by CheckNumberOfTeeth.
        /// </summary>
        [ParameterDescription("Gear name", "min number of teeth")]
        private static readonly TranslatableString2Parameters TooFewTeethToUseRecommendedProportions = (TranslatableString2Parameters)"{0} must have at least {1} teeth to use Recommended Tooth Proportions";

        /// <summary>
        /// Reads a legacy XML layout on top of base.Load. From the wheel element, the outer pitch
        /// diameter is rebuilt as the mean pitch diameter plus the face width times sin(pitch
        /// angle), e.g. 100 + 20·sin 30° = 110, and stored in NQL. The depth factors come from
        /// dividing the legacy depths by the GBO value current after base.Load.
        /// </summary>
        public override void Load(XElement elem)
        {
            base.Load(elem);
            XElement wheelElement = ConicalGearSetDesign.GearElement(true, elem);
            double num = (double)wheelElement.Element("MeanPitchDiameter");
            double num2 = (double)wheelElement.Element("PitchAngle");
            double num3 = (double)wheelElement.Element("FaceWidth");
            this.Wheel.FaceWidth = num3;
            double outerPitchDiameter = num + (num3 * Math.Sin(num2));
            this.NQL = outerPitchDiameter;
            // Recommended proportions are switched off before the factors are assigned; with them
            // on, WholeDepthFactor would keep returning the recommended value and the loaded
            // factors would have no effect.
            this.UseRecommendedToothProportions = false;
            // ToothProportionsInputMethod reports AddendumAndDepthFactors for a standard AGMA
            // design, which would make the WholeDepthFactor and WorkingDepthFactor setters throw.
            // The method is switched to Gleason for these assignments and switched back
            // afterwards.
            AGMAGleasonConicalGearGeometryMethods geometryMethod = this.DesignMethod;
            if (geometryMethod == AGMAGleasonConicalGearGeometryMethods.AGMA)
            {
                this.DesignMethod = AGMAGleasonConicalGearGeometryMethods.Gleason;
            }
            if (elem.Element("WholeDepth") != null)
            {
                double num4 = (double)elem.Element("WholeDepth");
                // For example, a WholeDepth of 11 with GBO 5 gives a factor of 2.2.
                this.WholeDepthFactor = num4 / this.GBO;
            }
            if (elem.Element("WorkingDepth") != null)
            {
                double num5 = (double)elem.Element("WorkingDepth");
                this.WorkingDepthFactor = num5 / this.GBO;
            }
            if (geometryMethod == AGMAGleasonConicalGearGeometryMethods.AGMA)
            {
                this.DesignMethod = AGMAGleasonConicalGearGeometryMethods.AGMA;
            }
            this.RootLineTiltMethod = SpiralBevelRootLineTilt.AboutLargeEnd;
            // A legacy backlash allowance marks the first mesh's backlash as specified and copies
            // the value into both its current and specified normal backlash. Meshes must hold at
            // least one mesh here.
            if (elem.Element("NormalBacklashAllowance") != null)
            {
                this.Meshes[0].IsNormalBacklashSpecified = true;
                this.Meshes[0].NormalBacklash = (double)elem.Element("NormalBacklashAllowance");
                this.Meshes[0].SpecifiedNormalBacklash = (double)elem.Element("NormalBacklashAllowance");
            }
        }

        /// <summary>
        /// The base load runs first; only the wheel then receives the finish cutter point width or
        /// thickness factor.
        /// </summary>
        protected override void LoadExtremeNumericAndBooleanFromXmlElement(XmlElement valuesElement)
        {
            base.LoadExtremeNumericAndBooleanFromXmlElement(valuesElement);
            LoadUserSpecifiedFinishCutterPointWidth(valuesElement, this.Wheel);
        }

        /// <summary>
        /// Scans each child of the Gears element for the one whose GearID attribute equals the
        /// gear's Id. The flag is read from valuesElement itself, while the width or factor comes
        /// from the matching gear element. A NaN value, or a gear without a calculated design,
        /// leaves the thickness inputs unchanged. The width path goes through the
        /// IdealCircularThicknessFactor setter, which may call AWRT; the factor path writes the
        /// fields directly without it.
        /// </summary>
        private void LoadUserSpecifiedFinishCutterPointWidth(XmlElement valuesElement, AGMAGleasonConicalGearDesign inThisGear)
        {
            foreach (XmlElement valuesGearElement in valuesElement["Gears"].Cast<XmlElement>())
            {
                if (inThisGear.Id == XmlAttributeReader.ReadAttribute<int>(valuesGearElement, "GearID") && valuesElement.HasAttribute("UseUserSpecifiedFinishCutterPointWidth"))
                {
                    var useUserSpecifiedFinishCutterPointWidth = XmlAttributeReader.ReadAttribute<bool>(valuesElement, "UseUserSpecifiedFinishCutterPointWidth");
                    if (useUserSpecifiedFinishCutterPointWidth)
                    {
                        var userSpecifiedFinishCutterPointWidth = XmlAttributeReader.ReadAttribute<double>(valuesGearElement, "UserSpecifiedFinishCutterPointWidth");
                        if (!double.IsNaN(userSpecifiedFinishCutterPointWidth) && inThisGear.HasCalculatedDesign)
                        {
                            this.IdealCircularThicknessFactor = new Overridable<double>(this.CircularThicknessFactorFromCutterPointWidth(userSpecifiedFinishCutterPointWidth), true, null, null);
                        }
                    }
                    else
                    {
                        var userSpecifiedCircularThicknessFactor = XmlAttributeReader.ReadAttribute<double>(valuesGearElement, "UserSpecifiedCircularThicknessFactor");
                        if (!double.IsNaN(userSpecifiedCircularThicknessFactor) && inThisGear.HasCalculatedDesign)
                        {
                            this.DesignSpecificCircularThicknessFactor(userSpecifiedCircularThicknessFactor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Computes Rm·sinψ divided by 1 − ΣθS·(N/sinδ)·tanφ·cosψ/π, where N and δ are the wheel's
        /// tooth count and pitch angle and ΣθS is the standard sum of dedendum angles. When
        /// SpiralAngle is 0, the numerator and the result are 0.
        /// </summary>
        private double CrownGearSpiralTerm
        {
            get
            {
                double num = this.Wheel.NumberOfTeeth / Math.Sin(this.Wheel.PitchAngle);
                double num2 = this.MeanConeDistance * Math.Sin(this.SpiralAngle);
                num2 /= 1.0 - ((this.StandardSumOfDedendumAngles * num) * Math.Tan(this.PressureAngle) * Math.Cos(this.SpiralAngle) / MathHelper.Pi);
                return num2;
            }
        }

        public List<AGMAGleasonConicalGearMeshDesign> AllMeshes
        {
            get
            {
                return this.EWRT<AGMAGleasonConicalGearMeshDesign>();
            }
        }

        /// <summary>
        /// Re-types the base Wheel; like FirstMesh and ReferenceGear below, the cast through object
        /// throws if the base object is of another type.
        /// </summary>
        public new AGMAGleasonConicalGearDesign Wheel
        {
            get
            {
                return (AGMAGleasonConicalGearDesign)(object)base.Wheel;
            }
        }

        public new AGMAGleasonConicalGearDesign Pinion => (AGMAGleasonConicalGearDesign)base.Pinion;

        /// <summary>
        /// Casts every pinion in IFCT and copies them to a new array on each access; Pinions[0] is
        /// used wherever a single pinion is needed.
        /// </summary>
        public AGMAGleasonConicalGearDesign[] Pinions => this.IFCT.Cast<AGMAGleasonConicalGearDesign>().ToArray();

        /// <summary>
        /// Hypoid sets take the rating method from BQG.LYY.WZTT, and other sets take it from the
        /// current GearRatingSettings. IsAGMARating is false for any hypoid set.
        /// </summary>
        public override bool IsGleasonRating
        {
            get
            {
                return this.IsHypoid ? BQG.LYY.WZTT == CALLEMEX.Gears.Rating.Hypoid.HypoidRatingMethod.Gleason : GearRatingSettings.Current.BevelRatingMethod == RatingMethods.Gleason;
            }
        }

        public override bool IsISORating
        {
            get
            {
                return this.IsHypoid ? BQG.LYY.WZTT == CALLEMEX.Gears.Rating.Hypoid.HypoidRatingMethod.ISO : GearRatingSettings.Current.BevelRatingMethod == RatingMethods.ISO;
            }
        }

        public override bool IsAGMARating
        {
            get
            {
                return !this.IsHypoid && GearRatingSettings.Current.BevelRatingMethod == RatingMethods.AGMA;
            }
        }

        public new AGMAGleasonConicalGearMeshDesign FirstMesh
        {
            get
            {
                return (AGMAGleasonConicalGearMeshDesign)(object)base.FirstMesh;
            }
        }

        /// <summary>
        /// Sums GearRatio over every mesh and divides by the count, e.g. ratios 3 and 4 give 3.5.
        /// With no meshes, the double division 0/0 gives NaN rather than throwing.
        /// </summary>
        public double AverageRatio
        {
            get
            {
                double num = 0.0;
                foreach (AGMAGleasonConicalGearMeshDesign data in this.Meshes)
                {
                    num += data.GearRatio;
                }
                return (num / this.Meshes.Count);
            }
        }

        /// <summary>
        /// Uses only the first mesh, and returns NaN rather than throwing when there are none.
        /// </summary>
        public double GearRatio
        {
            get
            {
                if (this.Meshes.Count == 0)
                {
                    return double.NaN;
                }
                return this.Meshes[0].GearRatio;
            }
        }

        public new AGMAGleasonConicalGearDesign ReferenceGear
        {
            get
            {
                return (AGMAGleasonConicalGearDesign)(object)base.ReferenceGear;
            }
        }

        [Description("Specifies how to distribute the backlash between the gears. If set to 'Auto' the rule used is dependent on the design method used. If the design method is 'Gleason' then the backlash is all distributed on the pinion. Otherwise the backlash is evenly distributed between the gears.")]
        [Category("Backlash")]
        [ReportProperty("Backlash Distribution Rule", new UVL[0])]
        public BacklashDistributionRule BacklashDistributionRuleSetting
        {
            // Order matters. A Gleason CAGE Link design returns AllOnPinion and a Kimos or GEMS
            // design returns AllOnWheel. After that, any design without exactly one mesh,
            // including one with none, returns AllOnPinion. Only a single-mesh native design shows
            // the stored rule.
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    return BacklashDistributionRule.AllOnPinion;
                }
                if (this.IsKimosOrGEMS)
                {
                    return BacklashDistributionRule.AllOnWheel;
                }
                if (this.Meshes.Count != 1)
                {
                    return BacklashDistributionRule.AllOnPinion;
                }
                return this._backlashDistributionRule;
            }
            set
            {
                this._backlashDistributionRule = value;
                this.AWRT();
            }
        }

        [ReportProperty("Backlash Used for Tooth Thickness Calculation", new UVL[0])]
        [Category("Backlash")]
        public MaxMinMean BacklashUsedForToothThicknessCalculation
        {
            // A Gleason CAGE Link design reports Max regardless of the stored choice.
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    return MaxMinMean.Max;
                }
                return this._backlashValueToUseInToothThicknessCalculation;
            }
            set
            {
                this._backlashValueToUseInToothThicknessCalculation = value;
                this.AWRT();
            }
        }

        /// <summary>
        /// Error function for the strength search. It stores the trial factor and calls AWRT, then
        /// squares the first mesh's StrengthFactorError for the target StrengthFactor. Squaring
        /// makes both signs of imbalance count alike: errors of −0.02 and 0.02 both give 0.0004.
        /// The trial value is seen only while the caller has set _designingCircularThicknessFactor.
        /// </summary>
        public double StrengthBalanceErrorSquared(double circularThicknessFactor, params object[] parameters)
        {
            this._circularThicknessFactorBeingDesigned = circularThicknessFactor;
            this.AWRT();
            double num2 = this.Meshes[0].StrengthFactorError(this.StrengthFactor);
            return (num2 * num2);
        }

        /// <summary>
        /// Finds the factor that balances strength, returning at once when there are no meshes. The
        /// user's cutter point width restriction is saved and set to None, so RoundCutterPointWidth
        /// leaves widths unchanged during the search. The designing flag makes
        /// CircularThicknessFactor return each trial value. The finally block clears the flag and
        /// restores the restriction even if the search throws, and RWRT(true) pairs with the
        /// earlier KWRT.
        /// </summary>
        private void DesignCircularThicknessFactorForStrength()
        {
            if (this.Meshes == null || this.Meshes.Count == 0)
            {
                return;
            }
            WheelFinishCutterPointWidthRestrictionMethod restriction = this.CutterPointWidthRestriction;
            this.KWRT();
            this.CutterPointWidthRestriction = WheelFinishCutterPointWidthRestrictionMethod.None;
            this._designingCircularThicknessFactor = true;
            try
            {
                // The search bounds are the factors that give a wheel outer thickness equal to ZML
                // and to 0. With equal addenda, ZML 15.7 and GBO 5, these are −1.57 and +1.57.
                double num = this.CircularThicknessFactorFromWheelOuterThickness(this.ZML);
                double num2 = this.CircularThicknessFactorFromWheelOuterThickness(0.0);
                DoubleRange searchRange = new DoubleRange(num, num2);
                // YRN receives StrengthBalanceErrorSquared wrapped in a CRN delegate, the range,
                // two tolerances of 1E-06 and no extra parameters. The value FU returns is
                // assigned through the CircularThicknessFactor setter, which stores it as the
                // specified override.
                YRN optimisation = new YRN(new CRN(this.StrengthBalanceErrorSquared), searchRange, 1E-06, 1E-06, Array.Empty<object>());
                double optimum = optimisation.FU();
                this.CircularThicknessFactor = optimum;
            }
            finally
            {
                this._designingCircularThicknessFactor = false;
                this.CutterPointWidthRestriction = restriction;
                this.RWRT(true);
            }
        }

        /// <summary>
        /// AGMA polynomial in the ratio u = wheel teeth / first-pinion teeth and the pinion tooth
        /// count n: −0.088 + 0.092u − 0.004u² + 0.0016(n − 30)(u − 1). For example, 40 and 10 teeth
        /// give u = 4 and −0.088 + 0.368 − 0.064 − 0.096 = 0.12. Both counts are cast to double so
        /// the ratio is not truncated.
        /// </summary>
        private double CircularThicknessFactorFromAGMA
        {
            get
            {
                double num = (double)this.Wheel.NumberOfTeeth / (double)this.Pinions[0].NumberOfTeeth;
                double num2 = -0.088 + 0.092 * num - 0.004 * num * num + 0.0016 * (this.Pinions[0].NumberOfTeeth - 30) * (num - 1.0);
                return num2;
            }
        }

        /// <summary>
        /// Sets both override fields but, unlike the CircularThicknessFactor setter, does not call
        /// AWRT.
        /// </summary>
        public void DesignSpecificCircularThicknessFactor(double circularThicknessFactor)
        {
            this._useSpecifiedCircularThicknessFactor = true;
            this._specifiedCircularThicknessFactor = circularThicknessFactor;
        }

        [Category("Inputs for Tooth Thickness")]
        [ReportProperty("Ideal Circular Thickness Factor", "K / k<sub>3</sub>", MeasurementType.Number, new UVL[0])]
        [Description("This is the value corresponding to the ideal Wheel Finish Cutter Point Width. It will differ from the geometry calculated when the 'Wheel Finish Cutter Point Width Constraint' method is not 'None'. The calculated value is obtained from AGMA 2005-D03 (2003) figure 21. The value is based on equal stress for pinion and wheel.")]
        public override Overridable<double> IdealCircularThicknessFactor
        {
            // Built fresh on each read. The override value and flag come from the two specified
            // fields, and the calculated value comes from the AGMA polynomial, so a change in
            // tooth counts shows up in the calculated part at once.
            get
            {
                Overridable<double> overridable = new Overridable<double> {
                    OverrideValue = this._specifiedCircularThicknessFactor,
                    Overridden = this._useSpecifiedCircularThicknessFactor
                };
                overridable.SetCalculatedValue(this.CircularThicknessFactorFromAGMA, "From AGMA 2005");
                return overridable;
            }
            set
            {
                // AWRT is called only when TrySet returns true.
                if (value.TrySet(ref this._useSpecifiedCircularThicknessFactor, ref this._specifiedCircularThicknessFactor, false))
                {
                    this.AWRT();
                }
            }
        }

        /// <summary>
        /// Converts a pinion mean transverse thickness to the wheel's mean normal thickness, (pm −
        /// T)·cosψ, and passes that to the mean normal conversion. For example, pm 12, T 6.5 and ψ
        /// 0 give 5.5.
        /// </summary>
        public double CircularThicknessFactorFromPinionMeanThickness(double pinionMeanThickness)
        {
            double num = this.MeanCircularPitch - pinionMeanThickness;
            double num2 = num * Math.Cos(this.SpiralAngle);
            return this.CircularThicknessFactorFromWheelMeanNormalThickness(num2);
        }

        /// <summary>
        /// Inverts the wheel mean normal thickness tn. The factor is Ro/(cosψ·GBO·Rm) times
        /// (½pm·cosψ − (aP − aG)·tanφn − tn), using the mean addenda. With equal addenda and tn =
        /// ½pm·cosψ, the factor is 0.
        /// </summary>
        public double CircularThicknessFactorFromWheelMeanNormalThickness(double wheelMeanNormalThickness)
        {
            double num = this.OuterConeDistance / (Math.Cos(this.SpiralAngle) * this.GBO * this.MeanConeDistance) * (0.5 * this.MeanCircularPitch * Math.Cos(this.SpiralAngle) - (this.PinionMeanAddendum - this.Wheel.MeanAddendum) * Math.Tan(this.MeanNormalPressureAngle) - wheelMeanNormalThickness);
            return num;
        }

        /// <summary>
        /// Takes the wheel outer thickness as ZML minus the pinion's, with no backlash removed
        /// here. The PinionOuterTransverseCircularThickness setter adds the pinion allowance before
        /// calling this.
        /// </summary>
        public double CircularThicknessFactorFromPinionOuterThickness(double pinionOuterThickness)
        {
            double num = this.ZML - pinionOuterThickness;
            return this.CircularThicknessFactorFromWheelOuterThickness(num);
        }

        /// <summary>
        /// Inverse of the first term of WheelOuterThickness: k = (½ZML − (aP − aG)·tanφn/cosψ −
        /// tG)/GBO, using the outer addenda. For example, ZML 15.7, GBO 5, addenda 6.2 and 2.3, φn
        /// 20°, ψ 0 and tG 5 give (7.85 − 3.9·0.364 − 5)/5 ≈ 0.286.
        /// </summary>
        public double CircularThicknessFactorFromWheelOuterThickness(double wheelOuterThickness)
        {
            double num = 1.0 / this.GBO * (0.5 * this.ZML - (this.Pinion.OuterAddendum - this.Wheel.OuterAddendum) * Math.Tan(this.MeanNormalPressureAngle) / Math.Cos(this.SpiralAngle) - wheelOuterThickness);
            return num;
        }

        /// <summary>
        /// Wheel outer transverse thickness for a factor: half of ZML, less the addendum-difference
        /// term, less k·GBO, then less the wheel's outer backlash allowance from the first mesh. A
        /// factor of 0 with equal addenda and no allowance gives exactly ½ZML.
        /// </summary>
        public double WheelOuterThickness(double circularThicknessFactor)
        {
            double num = 0.5 * this.ZML - (this.Pinion.OuterAddendum - this.Wheel.OuterAddendum) * Math.Tan(this.MeanNormalPressureAngle) / Math.Cos(this.Wheel.SpiralAngle) - circularThicknessFactor * this.GBO;
            double num2 = num;
            num2 -= this.Meshes[0].OuterBacklashThicknessAllowance(false);
            return num2;
        }

        /// <summary>
        /// The pinion takes the rest of ZML after the wheel thickness, which has already lost the
        /// wheel allowance, and then loses its own outer backlash allowance.
        /// </summary>
        public double PinionOuterThickness(double circularThicknessFactor)
        {
            double num = this.ZML - this.WheelOuterThickness(circularThicknessFactor);
            num -= this.Meshes[0].OuterBacklashThicknessAllowance(true);
            return num;
        }

        /// <summary>
        /// Mean counterpart of WheelOuterThickness. It uses the mean circular pitch and mean
        /// addenda, and turns the factor into a length by dividing by InverseMeanTransverseModule,
        /// i.e. multiplying by pm/π. For example, k 0.1 and pm 12.566 give 0.4.
        /// </summary>
        public double WheelMeanThickness(double circularThicknessFactor)
        {
            double num = 0.5 * this.MeanCircularPitch - (this.PinionMeanAddendum - this.Wheel.MeanAddendum) * Math.Tan(this.MeanNormalPressureAngle) / Math.Cos(this.Wheel.SpiralAngle) - circularThicknessFactor / this.InverseMeanTransverseModule;
            double num2 = num;
            num2 -= this.Meshes[0].MeanBacklashThicknessAllowance(false);
            return num2;
        }

        /// <summary>
        /// The pinion mean thickness is pm minus the wheel's, less the pinion's mean backlash
        /// allowance.
        /// </summary>
        public double PinionMeanThickness(double circularThicknessFactor)
        {
            double num = this.MeanCircularPitch - this.WheelMeanThickness(circularThicknessFactor);
            num -= this.Meshes[0].MeanBacklashThicknessAllowance(true);
            return num;
        }

        /// <summary>
        /// Passes the width to CeilingToMultiple with a step in metres: 0.0001 for the 0.1 mm
        /// option, or 0.005 in converted to 0.000127 for the inch option. Any other restriction,
        /// including None, returns the width unchanged.
        /// </summary>
        private double RoundCutterPointWidth(double cutterPointWidth)
        {
            switch (this.CutterPointWidthRestriction)
            {
                case WheelFinishCutterPointWidthRestrictionMethod.ToNearestPoint1Millimetre:
                    return MathFunctions.CeilingToMultiple(cutterPointWidth, 0.0001);

                case WheelFinishCutterPointWidthRestrictionMethod.ToNearest5MilliInch:
                    return MathFunctions.CeilingToMultiple(cutterPointWidth, CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.InchesToMetres(0.005));

                default:
                    return cutterPointWidth;
            }
        }

        /// <summary>
        /// Round-trips the ideal factor through the cutter point width: factor to width, width
        /// snapped by the restriction, width back to factor. With None the width is not snapped, so
        /// only the two conversions act on the value.
        /// </summary>
        private double ConstrainedCircularThicknessFactor(double idealCircularThicknessFactor)
        {
            double num = this.CutterPointWidthFromCircularThicknessFactor(idealCircularThicknessFactor);
            double num2 = this.RoundCutterPointWidth(num);
            double num3 = this.CircularThicknessFactorFromCutterPointWidth(num2);
            return num3;
        }

        /// <summary>
        /// Builds the wheel mean normal thickness from the factor: ½pm·cosψ, minus the addendum
        /// term, minus the factor scaled by pm/π and cosψ. It subtracts the wheel's mean normal
        /// backlash allowance, divides by cosψ, and passes the resulting transverse value to
        /// CutterPointWidthFromPinionMeanThickness, which subtracts it from pm.
        /// </summary>
        private double CutterPointWidthFromCircularThicknessFactor(double circularThicknessFactor)
        {
            double num = 0.5 * this.MeanCircularPitch * Math.Cos(this.SpiralAngle) - (this.PinionMeanAddendum - this.Wheel.MeanAddendum) * Math.Tan(this.MeanNormalPressureAngle) - circularThicknessFactor / this.InverseMeanTransverseModule * Math.Cos(this.SpiralAngle);
            num -= this.Meshes[0].MeanNormalBacklashAllowance(false);
            double num2 = num / Math.Cos(this.SpiralAngle);
            double num3 = this.CutterPointWidthFromPinionMeanThickness(num2);
            return num3;
        }

        /// <summary>
        /// Inverse of CutterPointWidthFromCircularThicknessFactor. pm·cosψ − 2·hfG·tanφ − W
        /// rebuilds the wheel mean normal thickness net of allowance; the wheel allowance is added
        /// back; then the factor is (π/pm)/cosψ·(½pm·cosψ − (aP − aG)·tanφn − tn).
        /// </summary>
        public double CircularThicknessFactorFromCutterPointWidth(double cutterPointWidth)
        {
            double num = this.MeanCircularPitch * Math.Cos(this.Wheel.SpiralAngle) - this.Wheel.MeanDedendum * 2.0 * Math.Tan(this.PressureAngle) - cutterPointWidth;
            num += this.Meshes[0].MeanNormalBacklashAllowance(false);
            double num2 = this.InverseMeanTransverseModule / Math.Cos(this.SpiralAngle) * (0.5 * this.MeanCircularPitch * Math.Cos(this.SpiralAngle) - (this.PinionMeanAddendum - this.Wheel.MeanAddendum) * Math.Tan(this.MeanNormalPressureAngle) - num);
            return num2;
        }

        /// <summary>
        /// True for the three methods that take the factor from the strength search. It decides
        /// both whether CircularThicknessFactor runs the search and whether StrengthFactor is
        /// listed as invalid.
        /// </summary>
        private bool IsStrengthBasedThicknessMethod
        {
            get
            {
                ToothThicknessSpecificationMethod method = this.ToothThicknessSpecificationMethod;
                return method == ToothThicknessSpecificationMethod.EqualStress
                    || method == ToothThicknessSpecificationMethod.EqualLife
                    || method == ToothThicknessSpecificationMethod.StrengthFactor;
            }
        }

        [Description("The strength factor defines the desired strength balance between pinion and wheel. A value of 0 corresponds to equal stress, a value of 0.18 corresponds to equal life. These values should be used as a guide when setting the strength factor. See the 'Strength Balance Obtained Drive' property on the results for a gear mesh to see what strength balance has been achieved.")]
        [ReportProperty("Strength Factor", MeasurementType.Number, new UVL[0])]
        [Category("Inputs for Tooth Thickness")]
        public double StrengthFactor
        {
            // EqualLife maps to 0.18 and EqualStress to 0; only StrengthFactor returns the stored
            // value. Reading this property under any other thickness method throws.
            get
            {
                switch (this.ToothThicknessSpecificationMethod)
                {
                    case ToothThicknessSpecificationMethod.EqualLife:
                        return 0.18;

                    case ToothThicknessSpecificationMethod.EqualStress:
                        return 0.0;

                    case ToothThicknessSpecificationMethod.StrengthFactor:
                        return this._specifiedStrengthFactor;

                    default:
                        throw EnumUtility.UnhandledValue<ToothThicknessSpecificationMethod>(this.ToothThicknessSpecificationMethod);
                }
            }
            set
            {
                // Zero is accepted, matching EqualStress. The value is stored even when the method
                // is not StrengthFactor, in which case the getter ignores it.
                if (value < 0.0)
                {
                    throw new ArgumentException("Strength Factor must be greater than or equal to 0");
                }
                this._specifiedStrengthFactor = value;
                this.AWRT();
            }
        }

        [ReportProperty("Circular Thickness Factor", "K / k<sub>3</sub>", MeasurementType.Number, new UVL[0])]
        [Browsable(false)]
        public double CircularThicknessFactor
        {
            // Resolution order is a trial value during the strength search, then the cached value,
            // then a fresh one. Gleason CAGE Link designs convert the link's cutter point width,
            // and Kimos or GEMS designs negate the imported thickness factor. Native designs run
            // the strength search when needed, then snap the ideal factor through the cutter point
            // width. A failed link or a null HTL gives NaN, which is cached as well.
            get
            {
                if (this._designingCircularThicknessFactor)
                {
                    return this._circularThicknessFactorBeingDesigned;
                }
                double num;
                if (!this.Cache.TryGetItem("CircularThicknessFactor", out num))
                {
                    if (this.IsGleasonCAGELink)
                    {
                        if (this.GleasonDesign.HasFailed)
                        {
                            num = double.NaN;
                        }
                        else
                        {
                            num = this.CircularThicknessFactorFromCutterPointWidth(this.WheelFinishCutterPointWidth);
                        }
                    }
                    else if (this.IsKimosOrGEMS)
                    {
                        if (this.HTL == null)
                        {
                            num = double.NaN;
                        }
                        else
                        {
                            num = -this.HTL.ThicknessData.ThicknessFactor;
                        }
                    }
                    else
                    {
                        // The search writes its optimum into the override fields, so the
                        // IdealCircularThicknessFactor read on the next line already holds it.
                        if (this.IsStrengthBasedThicknessMethod)
                        {
                            this.DesignCircularThicknessFactorForStrength();
                        }
                        num = this.ConstrainedCircularThicknessFactor(this.IdealCircularThicknessFactor.Value);
                    }
                    this.Cache["CircularThicknessFactor"] = num;
                }
                return num;
            }
            set
            {
                // Setting the factor makes it the override of IdealCircularThicknessFactor; the
                // next fresh computation still passes it through the cutter point width snapping.
                this._useSpecifiedCircularThicknessFactor = true;
                this._specifiedCircularThicknessFactor = value;
                this.AWRT();
            }
        }

        /// <summary>
        /// Properties that depend on the cutter. They are listed as invalid for reporting when
        /// CutterDependentPropertiesInvalid is true, which it is not here unless a derived class
        /// overrides it.
        /// </summary>
        private IEnumerable<Expression<GXL>> CutterDependentProperties
        {
            get
            {
                yield return () => this.IdealWheelFinishCutterPointWidth;
                yield return () => this.PinionMeanTransverseCircularThickness;
                yield return () => this.ToothThicknessSpecificationMethodSelection;
                yield return () => this.PinionOuterTransverseCircularThickness;
                yield return () => this.CutterPointWidthRestriction;
                yield return () => this.WheelFinishCutterPointWidth;
                yield return () => this.StrengthFactor;
                yield return () => this.RootLineTiltMethod;
                yield return () => this.WheelInnerSpiralAngle;
                yield return () => this.ManufacturingMethod;
                yield return () => this.CutterNominalRadius;
                yield return () => this.CutterNumberOfBladeGroups;
                yield return () => this.CutterPointWidthSetting;
                yield return () => this.CutterBladeAngleSetting;
                yield return () => this.CutterEdgeRadiusSetting;
                yield return () => this.CutterHookAngleSetting;
            }
        }

        [Category("Inputs for Tooth Thickness")]
        [ReportProperty("Ideal Pinion Outer Transverse Circular Thickness", "t", MeasurementType.LengthShort, new UVL[0])]
        [Description("This is the value corresponding to the ideal Wheel Finish Cutter Point Width. It will differ from the geometry calculated when the 'Wheel Finish Cutter Point Width Constraint' method is not 'None'. The thickness specified is to be the actual thickness of the tooth. The thickness of the wheel will be calculated from this together with the specified backlash.")]
        public double PinionOuterTransverseCircularThickness
        {
            // Derived from the ideal factor rather than the constrained one, so it can differ from
            // the final geometry when a rounding restriction is set.
            get
            {
                return this.PinionOuterThickness(OverridableBase<double>.ValueOrNaN(this.IdealCircularThicknessFactor));
            }
            set
            {
                // Rejects values outside (0, ZML), and accepts a value only under the matching
                // thickness method. The pinion's outer backlash allowance is added before
                // conversion, mirroring its subtraction in PinionOuterThickness.
                if (value <= 0.0)
                {
                    throw new ArgumentException("Pinion Outer Transverse Circular Thickness should be greater than 0");
                }
                if (value >= this.ZML)
                {
                    throw new ArgumentException("Pinion Outer Transverse Circular Thickness should be less than the Circular Pitch");
                }
                if (this.ToothThicknessSpecificationMethod == ToothThicknessSpecificationMethod.PinionOuterTransverseCircularThickness)
                {
                    double thickPoint = value;
                    thickPoint += this.Meshes[0].OuterBacklashThicknessAllowance(true);
                    this.IdealCircularThicknessFactor = new Overridable<double>(this.CircularThicknessFactorFromPinionOuterThickness(thickPoint), true, null, null);
                    return;
                }
                throw new InvalidOperationException("");
            }
        }

        [Category("Inputs for Tooth Thickness")]
        [Description("This is the value corresponding to the ideal Wheel Finish Cutter Point Width. It will differ from the geometry calculated when the 'Wheel Finish Cutter Point Width Constraint' method is not 'None'. The thickness specified is to be the actual thickness of the tooth. The thickness of the wheel will be calculated from this together with the specified backlash.")]
        [ReportProperty("Ideal Pinion Mean Transverse Circular Thickness", "T", MeasurementType.LengthShort, new UVL[0])]
        public double PinionMeanTransverseCircularThickness
        {
            get
            {
                return this.PinionMeanThickness(OverridableBase<double>.ValueOrNaN(this.IdealCircularThicknessFactor));
            }
            set
            {
                // Same pattern at the mean section: the bound is MeanCircularPitch and the
                // allowance is the pinion's mean one.
                if (value <= 0.0)
                {
                    throw new ArgumentException("Wheel Mean Transverse Circular Thickness should be greater than 0");
                }
                if (value >= this.MeanCircularPitch)
                {
                    throw new ArgumentException("Pinion Mean Transverse Circular Thickness should be less than the Mean Circular Pitch");
                }
                if (this.ToothThicknessSpecificationMethod == ToothThicknessSpecificationMethod.PinionMeanTransverseCircularThickness)
                {
                    double thickPoint = value;
                    thickPoint += this.Meshes[0].MeanBacklashThicknessAllowance(true);
                    this.IdealCircularThicknessFactor = new Overridable<double>(this.CircularThicknessFactorFromPinionMeanThickness(thickPoint), true, null, null);
                    return;
                }
                throw new InvalidOperationException("");
            }
        }

        [Category("Inputs for Tooth Thickness")]
        [ReportProperty("Ideal Wheel Mean Slot Width", MeasurementType.LengthShort, new UVL[0])]
        public double IdealWheelMeanSlotWidth
        {
            // Reads the same value as IdealWheelFinishCutterPointWidth; the two differ only in
            // which thickness method lets the setter run.
            get
            {
                return this.CutterPointWidthFromCircularThicknessFactor(OverridableBase<double>.ValueOrNaN(this.IdealCircularThicknessFactor));
            }
            set
            {
                if (value <= 0.0)
                {
                    throw new ArgumentException("Wheel Finish Cutter Point Width should be greater than 0");
                }
                if (this.ToothThicknessSpecificationMethod == ToothThicknessSpecificationMethod.WheelMeanSlotWidth)
                {
                    this.IdealCircularThicknessFactor = new Overridable<double>(this.CircularThicknessFactorFromCutterPointWidth(value), true, null, null);
                    return;
                }
                throw new InvalidOperationException("");
            }
        }

        [Category("Inputs for Tooth Thickness")]
        [ReportProperty("Ideal Wheel Finish Cutter Point Width", "W<sub>g</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double IdealWheelFinishCutterPointWidth
        {
            // The setter's width goes straight through CircularThicknessFactorFromCutterPointWidth
            // into the override, so the constrained factor computed later can snap it.
            get
            {
                return this.CutterPointWidthFromCircularThicknessFactor(OverridableBase<double>.ValueOrNaN(this.IdealCircularThicknessFactor));
            }
            set
            {
                if (value <= 0.0)
                {
                    throw new ArgumentException("Wheel Finish Cutter Point Width should be greater than 0");
                }
                if (this.ToothThicknessSpecificationMethod == ToothThicknessSpecificationMethod.WheelFinishCutterPointWidth)
                {
                    this.IdealCircularThicknessFactor = new Overridable<double>(this.CircularThicknessFactorFromCutterPointWidth(value), true, null, null);
                    return;
                }
                throw new InvalidOperationException("");
            }
        }

        [ReportProperty("Wheel Finish Cutter Point Width", "W<sub>g</sub>", MeasurementType.LengthShort, new UVL[0])]
        [Category("Inputs for Tooth Thickness")]
        public override double WheelFinishCutterPointWidth
        {
            // Gleason CAGE Link designs report the link's cutter. Face milling uses the wheel
            // cutter's point width, or NaN if the link failed; otherwise it uses the GleasonCutter
            // point width with no failure check. Other designs use the cached
            // CalculatedWheelFinishCutterPointWidth. The setter throws, and readOnlyProperties
            // lists this property in every mode.
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.CutterMethod == GleasonCALLEMEXLink.CutterMethod.FaceMilling)
                    {
                        if (this.GleasonDesign.HasFailed)
                        {
                            return double.NaN;
                        }
                        return this.Wheel.Cutter.PointWidth;
                    }
                    return this.Wheel.GleasonCutter.PointWidth;
                }
                return this.CalculatedWheelFinishCutterPointWidth();
            }
            set
            {
                throw new InvalidOperationException("");
            }
        }

        /// <summary>
        /// Starts from every enum value and removes those that do not fit the manufacturing method.
        /// Face milling drops WheelMeanSlotWidth; any other method drops the cutter point width and
        /// both pinion thickness methods. The property is protected virtual, so a derived class can
        /// change the list.
        /// </summary>
        protected virtual List<ToothThicknessSpecificationMethod> AllowableToothThicknessSpecificationMethods
        {
            get
            {
                List<ToothThicknessSpecificationMethod> list = EnumUtility.GetValues<ToothThicknessSpecificationMethod>().ToList<ToothThicknessSpecificationMethod>();
                if (this.ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceMilling)
                {
                    list.Remove(ToothThicknessSpecificationMethod.WheelMeanSlotWidth);
                }
                else
                {
                    list.Remove(ToothThicknessSpecificationMethod.WheelFinishCutterPointWidth);
                    list.Remove(ToothThicknessSpecificationMethod.PinionMeanTransverseCircularThickness);
                    list.Remove(ToothThicknessSpecificationMethod.PinionOuterTransverseCircularThickness);
                }
                return list;
            }
        }

        [ReportProperty("Tooth Thickness Specification Method", new UVL[0])]
        [TranslationNotes("Also changes Circular Thickness Factor.")]
        [Description("Defines the inputs and calculation used to specify the tooth thickness of the gears")]
        [Category("Inputs for Tooth Thickness")]
        public override EnumWithSelectedValue<ToothThicknessSpecificationMethod> ToothThicknessSpecificationMethodSelection
        {
            // If the stored method is not allowed, the first allowed one is written back through
            // the setter, which calls AWRT, so reading this property can change the design. A null
            // value passed to the setter is ignored.
            get
            {
                List<ToothThicknessSpecificationMethod> allowableMethods = this.AllowableToothThicknessSpecificationMethods;
                ToothThicknessSpecificationMethod toothThicknessSpecificationMethod = this.ToothThicknessSpecificationMethod;
                if (!allowableMethods.Contains(toothThicknessSpecificationMethod))
                {
                    toothThicknessSpecificationMethod = SequenceExtensions.FirstItem<ToothThicknessSpecificationMethod>(allowableMethods);
                    this.ToothThicknessSpecificationMethod = toothThicknessSpecificationMethod;
                }
                return new EnumWithSelectedValue<ToothThicknessSpecificationMethod>(toothThicknessSpecificationMethod, allowableMethods);
            }
            set
            {
                if (value != null)
                {
                    this.ToothThicknessSpecificationMethod = value.SelectedItem;
                }
            }
        }

        public ToothThicknessSpecificationMethod ToothThicknessSpecificationMethod
        {
            // Kimos or GEMS designs always report CircularThicknessFactor, which matches the
            // imported factor used by CircularThicknessFactor.
            get
            {
                if (this.IsKimosOrGEMS)
                {
                    return ToothThicknessSpecificationMethod.CircularThicknessFactor;
                }
                return this._toothThicknessSpecificationMethod;
            }
            set
            {
                this._toothThicknessSpecificationMethod = value;
                this.AWRT();
            }
        }

        [Description("Defines whether the cutter dimensions, point width for face milled, used in the calculation of the geometry is constrained.")]
        [Category("Inputs for Tooth Thickness")]
        [ReportProperty("Round Cutter Specifications", new UVL[0])]
        public WheelFinishCutterPointWidthRestrictionMethod CutterPointWidthRestriction
        {
            get
            {
                return this._wheelFinishCutterPointWidthRestrictionMethod;
            }
            set
            {
                this._wheelFinishCutterPointWidthRestrictionMethod = value;
                this.AWRT();
            }
        }

        /// <summary>
        /// Computes (pm − T)·cosψ, less twice the wheel mean dedendum times tanφ. For example, pm
        /// 12, T 6.5, ψ 0, hfG 3 and φ 20° give 5.5 − 6·0.364 ≈ 3.316.
        /// </summary>
        private double CutterPointWidthFromPinionMeanThickness(double pinionMeanThickness)
        {
            double num = (this.MeanCircularPitch - pinionMeanThickness) * Math.Cos(this.SpiralAngle);
            double num2 = num - this.Wheel.MeanDedendum * 2.0 * Math.Tan(this.PressureAngle);
            return num2;
        }

        /// <summary>
        /// Cached under its own key. The thickness passed in is the wheel's
        /// MatingMeanTransverseThickness.
        /// </summary>
        public override double CalculatedWheelFinishCutterPointWidth()
        {
            double num;
            if (!this.Cache.TryGetItem("CalculatedWheelFinishCutterPointWidth", out num))
            {
                num = this.CutterPointWidthFromPinionMeanThickness(this.Wheel.MatingMeanTransverseThickness);
                this.Cache["CalculatedWheelFinishCutterPointWidth"] = num;
            }
            return num;
        }

        public override bool IsStandardAGMA
        {
            get
            {
                return this.DesignMethod == AGMAGleasonConicalGearGeometryMethods.AGMA;
            }
        }

        public override bool IsStandardGleason
        {
            get
            {
                return this.DesignMethod == AGMAGleasonConicalGearGeometryMethods.Gleason;
            }
        }

        public virtual DoubleRange DefaultPressureAngleRange
        {
            get
            {
                return LQG.LYY.QDL;
            }
        }

        [Category("Main")]
        [ReportProperty("Pressure Angle", "&phi;", MeasurementType.Angle, new UVL[0])]
        public double PressureAngle
        {
            // Imported designs report the pressure angle from their source, or NaN when the link
            // failed or HTL is null; only native designs return the stored field.
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return this.GleasonDesign.Results.Angles.PressureAngle;
                }
                if (this.IsKimosOrGEMS)
                {
                    if (this.HTL == null)
                    {
                        return double.NaN;
                    }
                    return this.Wheel.ImportedGeometry.PressureAngle;
                }
                return this._pressureAngle;
            }
            set
            {
                // For a Gleason CAGE Link design the value goes to the link design, with the total
                // pressure angle set to twice it. It is neither range-checked nor stored here, and
                // AWRT is not called.
                if (this.IsGleasonCAGELink)
                {
                    this.GleasonDesign.PressureAngle = value;
                    this.GleasonDesign.TotalPressureAngle = 2.0 * value;
                    return;
                }
                Formatter formatter = Formatters.Angle;
                // Other designs must fall within DefaultPressureAngleRange; the error message
                // formats both limits as angles.
                if (!this.DefaultPressureAngleRange.ContainsDistance(value))
                {
                    throw new GearDesignException("Pressure Angle must be between " + formatter.Format(this.DefaultPressureAngleRange.Min, true) + " and " + formatter.Format(this.DefaultPressureAngleRange.Max, true));
                }
                this._pressureAngle = value;
                this.AWRT();
            }
        }

        public virtual double NominalPressureAngle
        {
            get
            {
                return this.PressureAngle;
            }
            set
            {
                this.PressureAngle = value;
            }
        }

        [ReportProperty("Allowable Scoring Index", "T<sub>a</sub>", MeasurementType.Temperature, new UVL[0])]
        [Category("Temperature")]
        public double AllowableScoringIndex
        {
            get
            {
                return this._allowableScoringIndex;
            }
            set
            {
                this._allowableScoringIndex = value;
                this.AWRT();
            }
        }

        [Category("Rating")]
        [ReportProperty("Factor Of Safety For Scoring", "L<sub>R</sub>", MeasurementType.Number, new UVL[0])]
        public double FactorOfSafetyForScoring
        {
            get
            {
                return this._factorOfSafetyForScoring;
            }
            set
            {
                // AWRT runs only when the value actually changes.
                if (this._factorOfSafetyForScoring != value)
                {
                    this._factorOfSafetyForScoring = value;
                    this.AWRT();
                }
            }
        }

        /// <summary>
        /// Zero here. OuterWholeDepthBasic adds it only under old Gleason factors and only when it
        /// is non-zero, so a derived class overriding it extends the outer whole depth.
        /// </summary>
        public virtual double AdditionalOuterWholeDepth
        {
            get
            {
                return 0.0;
            }
        }

        [NotReportable]
        public double TransverseCircularThicknessFactor
        {
            // Divides by cosψ, and the setter multiplies back. For example, ψ 35° (cos 0.819)
            // turns 0.1 into about 0.122. When ψ is 0 the two factors are equal.
            get
            {
                return (this.CircularThicknessFactor / Math.Cos(this.SpiralAngle));
            }
            set
            {
                this.CircularThicknessFactor = value * Math.Cos(this.SpiralAngle);
            }
        }

        public double EffectiveWholeDepthFactor
        {
            // At the mean section, the whole depth factor is (1 + k2) times the effective working
            // depth factor; otherwise it is the outer WholeDepthFactor.
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return (1.0 + this.MeanClearanceFactor) * this.EffectiveWorkingDepthFactor;
                }
                return this.WholeDepthFactor;
            }
        }

        public double EffectiveWorkingDepthFactor
        {
            get
            {
                // Scales k1 to the outer section: k1·(Rm/Ro)·cosψ. For example, k1 2, Rm/Ro 0.85
                // and ψ 0 give 1.7, and with k2 0.125 the effective whole depth factor becomes
                // 1.9125.
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.MeanDepthFactor * (this.MeanConeDistance / this.OuterConeDistance) * Math.Cos(this.SpiralAngle);
                }
                return this.WorkingDepthFactor;
            }
        }

        protected virtual SpiralBevelRootLineTilt RootLineTiltMethodUsed
        {
            // Standard AGMA forces AboutMeanPoint, and direct dimensional input forces
            // AboutLargeEnd, ahead of the stored choice. The setter's value therefore shows only
            // for other designs.
            get
            {
                if (this.IsStandardAGMA)
                {
                    return SpiralBevelRootLineTilt.AboutMeanPoint;
                }
                if (this.ToothProportionsInputMethod == ToothProportionsInputMethod.DirectDimensionalInput)
                {
                    return SpiralBevelRootLineTilt.AboutLargeEnd;
                }
                return this._rootLineTiltMethod;
            }
        }

        [Category("Main")]
        [Description("Specifies whether the root line is tilted about the mean or outer section as compared to the corresponding standard taper gear set")]
        [ReportProperty("Tooth Taper Root Line Tilt Method", new UVL[0])]
        public SpiralBevelRootLineTilt RootLineTiltMethod
        {
            get
            {
                return this.RootLineTiltMethodUsed;
            }
            set
            {
                this._rootLineTiltMethod = value;
                this.AWRT();
            }
        }

        public virtual bool IsTiltedAboutLargeEnd
        {
            get
            {
                return (this.RootLineTiltMethod == SpiralBevelRootLineTilt.AboutLargeEnd);
            }
        }

        /// <summary>
        /// Any value other than AboutLargeEnd counts as tilted about the mean point.
        /// </summary>
        public bool IsTiltedAboutMeanPoint
        {
            get
            {
                return !this.IsTiltedAboutLargeEnd;
            }
        }

        /// <summary>
        /// Multiplies the standard sum by 1.3, except under old Gleason factors with 11 or fewer
        /// pinion teeth, where the multiplier is 0.02·N + 1.06 (1.26 for 10 teeth, 1.28 for 11).
        /// The result is capped by DuplexSumOfDedendumAngles.
        /// </summary>
        public virtual double TiltedRootLineSumOfDedendumAngles
        {
            get
            {
                double num;
                if (this.ToothProportionsInputMethod != ToothProportionsInputMethod.OldGleasonFactors)
                {
                    num = 1.3;
                }
                else if (this.Pinion.NumberOfTeeth <= 11)
                {
                    num = (0.02 * this.Pinion.NumberOfTeeth) + 1.06;
                }
                else
                {
                    num = 1.3;
                }
                return Math.Min(num * this.StandardSumOfDedendumAngles, this.DuplexSumOfDedendumAngles);
            }
        }

        public double SumOfDedendumAngles
        {
            get
            {
                // Each taper picks its own source. UserSpecified adds the two dedendum angles,
                // which for that taper are the specified values, so nothing loops back here. Any
                // other taper throws.
                switch (this.ToothTaper)
                {
                    case SpiralBevelToothTaper.Standard:
                        return this.StandardSumOfDedendumAngles;

                    case SpiralBevelToothTaper.UserSpecified:
                        return this.PinionDedendumAngle + this.WheelDedendumAngle;

                    case SpiralBevelToothTaper.TiltedRootLine:
                        return this.TiltedRootLineSumOfDedendumAngles;

                    case SpiralBevelToothTaper.Duplex:
                        return this.DuplexSumOfDedendumAngles;

                    default:
                        throw new InvalidOperationException("Inappropriate tooth taper");
                }
            }
        }

        public virtual double PinionDedendumAngle
        {
            get
            {
                switch (this.ToothTaper)
                {
                    case SpiralBevelToothTaper.Standard:
                        return this.StandardPinionDedendumAngle;

                    case SpiralBevelToothTaper.UserSpecified:
                        return this.SpecifiedPinionDedendumAngle;

                    case SpiralBevelToothTaper.Duplex:
                    case SpiralBevelToothTaper.TiltedRootLine:
                        // Splits the sum in proportion to the wheel addendum over the working
                        // depth, at the mean or outer section depending on the tilt. For example,
                        // a 4° sum with wheel addendum 2.3 and working depth 8.5 gives the pinion
                        // about 1.08°, leaving 2.92° for the wheel.
                        if (this.IsTiltedAboutMeanPoint)
                        {
                            return this.SumOfDedendumAngles * this.WheelMeanAddendumBasic / this.MeanWorkingDepthBasic;
                        }
                        return this.SumOfDedendumAngles * this.WheelOuterAddendumBasic / this.OuterWorkingDepthBasic;

                    default:
                        throw new InvalidOperationException("Inappropriate tooth taper");
                }
            }
        }

        /// <summary>
        /// Except for UserSpecified, the wheel takes what remains of the sum after the pinion's
        /// share, so the two angles always add up to SumOfDedendumAngles.
        /// </summary>
        public virtual double WheelDedendumAngle
        {
            get
            {
                if (this.ToothTaper == SpiralBevelToothTaper.UserSpecified)
                {
                    return this.SpecifiedWheelDedendumAngle;
                }
                return (this.SumOfDedendumAngles - this.PinionDedendumAngle);
            }
        }

        /// <summary>
        /// No profile shift correction for any manufacture method here.
        /// </summary>
        public override double ProfileShiftCorrection(ConicalManufactureMethods manufactureMethod)
        {
            return 0.0;
        }

        public override double CutterTiltCorrection(ConicalManufactureMethods manufactureMethod)
        {
            // The wheel's mean cone distance Rm (as the hypoid and Klingelnberg sets take theirs),
            // less the projected wheel mean dedendum over tan(root angle).
            double num = this.Wheel.MeanConeDistance - this.Wheel.MeanDedendum * Math.Cos(this.Wheel.DedendumAngle) / Math.Tan(this.Wheel.RootAngle);
            return num;
        }

        /// <summary>
        /// Returns true whatever the outcome; the comparison itself is recorded on status through
        /// ValidityChecks.
        /// </summary>
        protected bool WorkingDepthFactorLessThanWholeDepthFactor(ValidityStatus status)
        {
            ValidityChecks.Property<AGMAGleasonConicalGearSetDesign, double>(status, this, x => x.WorkingDepthFactor).LessThan<double>(x => x.WholeDepthFactor);
            return true;
        }

        /// <summary>
        /// Compares Clearance with GBO times 15 through LessThanMultipleOf, so GBO 5 gives a limit
        /// of 75.
        /// </summary>
        protected bool ClearanceNotTooLarge(ValidityStatus status)
        {
            ValidityChecks.Value<AGMAGleasonConicalGearSetDesign, double>(status, this, x => x.Clearance).LessThanMultipleOf<double>(x => x.GBO, 15.0);
            return true;
        }

        [ReportProperty("Minimum Number Of Teeth for Recommended Tooth Proportions", new UVL[0])]
        public virtual int MinNumberOfTeethForRecommendedToothProportions
        {
            get
            {
                return 12;
            }
        }

        /// <summary>
        /// Checks every pinion against the minimum LQG.LYY.EZTT. When recommended proportions are
        /// used with AddendumAndDepthFactors, it also checks against
        /// MinNumberOfTeethForRecommendedToothProportions. One pinion can add both messages, and
        /// the method returns false if any message was added.
        /// </summary>
        protected bool CheckNumberOfTeeth(DesignValidityStatus status)
        {
            bool flag = true;
            foreach (AGMAGleasonConicalGearDesign pinion in this.Pinions)
            {
                if (pinion.NumberOfTeeth < LQG.LYY.EZTT)
                {
                    ValidityChecks.AddMessage((ValidityStatus)status, (ITranslatableString1Parameter)TooFewTeeth, pinion.Name);
                    flag = false;
                }
                if (this.UseRecommendedToothProportions && this.ToothProportionsInputMethod == ToothProportionsInputMethod.AddendumAndDepthFactors && this.MinNumberOfTeethForRecommendedToothProportions > pinion.NumberOfTeeth)
                {
                    ValidityChecks.AddMessage((ValidityStatus)status, (ITranslatableString2Parameters)TooFewTeethToUseRecommendedProportions, pinion.Name, this.MinNumberOfTeethForRecommendedToothProportions.ToString());
                    flag = false;
                }
            }
            return flag;
        }

        protected override void updateValidityMessage(DesignValidityStatus status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            // Imported designs skip the tooth count check. For native designs a failed count
            // returns before the depth checks and the base validation run, so only the tooth
            // messages are reported.
            if (!this.IsGleasonCAGELink && !this.IsKimosOrGEMS && !this.CheckNumberOfTeeth(status))
            {
                return;
            }
            status.RunChecks(stopOnFirstError, stopOnFirstErrorOrWarning, new Func<ValidityStatus, bool>[] {
                new Func<ValidityStatus, bool>(this.WorkingDepthFactorLessThanWholeDepthFactor),
                new Func<ValidityStatus, bool>(this.ClearanceNotTooLarge)
            });
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
        }

        /// <summary>
        /// The tangent of the transverse angle is tanφ/cosψ, read from the stored field rather than
        /// from PressureAngle. For example, 20° and ψ 35° give 0.364/0.819 ≈ 0.444, about 23.96°.
        /// </summary>
        public double TransversePressureAngleTangent
        {
            get
            {
                return (Math.Tan(this._pressureAngle) / Math.Cos(this.SpiralAngle));
            }
        }

        public double TransversePressureAngle
        {
            get
            {
                return Math.Atan(this.TransversePressureAngleTangent);
            }
        }

        [ReportProperty("Diametral Pitch", "P<sub>d</sub>", MeasurementType.Number, new UVL[0])]
        [Description("The number of teeth per inch of pitch diameter")]
        public double DiametralPitch
        {
            // Computes π divided by ZML expressed in inches. For example, ZML 0.0314159 m (1.2368
            // in) gives 2.54.
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return this.GleasonDesign.Results.Pitch.DiametralPitch;
                }
                return (MathHelper.Pi / CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.MetresToInches(this.ZML));
            }
        }

        /// <summary>
        /// Scales the outer ZML by Rm/Ro; for example, 15.7 with Rm/Ro 0.8 gives 12.56.
        /// </summary>
        [ReportProperty("Mean Circular Pitch", "p<sub>m</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double MeanCircularPitch
        {
            get
            {
                return (this.ZML * this.MeanConeDistance / this.OuterConeDistance);
            }
        }

        [ReportProperty("Mean Diametral Pitch", "P<sub>dm</sub>", MeasurementType.Number, new UVL[0])]
        public double MeanDiametralPitch
        {
            get
            {
                return (MathHelper.Pi / CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.MetresToInches(this.MeanCircularPitch));
            }
        }

        /// <summary>
        /// Returns π/pm; the thickness conversions divide by it to turn a factor into a length.
        /// </summary>
        public double InverseMeanTransverseModule
        {
            get
            {
                return (MathHelper.Pi / this.MeanCircularPitch);
            }
        }

        /// <summary>
        /// Read from Cache, or computed by CalculateAveragePinionPitchAngle and stored on a miss.
        /// </summary>
        protected double AveragePinionPitchAngle
        {
            get
            {
                return this.Cache.GetOrCalculateValueItem<double>("averagePinionPitchAngle", new Func<double>(this.CalculateAveragePinionPitchAngle));
            }
        }

        /// <summary>
        /// Searches GBO in steps and leaves an already valid design unchanged. It starts at 0.4 of
        /// the sum of the LQG.LYY limits (e.g. 0.4·(1 + 10) = 4.4) and steps up by 0.0005 while the
        /// design is invalid and below the maximum. If still invalid, it restarts there and steps
        /// down. If neither direction works, GBO returns to the start value.
        /// </summary>
        public void FindValidModule()
        {
            if (this.IsValid())
            {
                return;
            }
            this.KWRT();
            try
            {
                double minimumModule = LQG.LYY.KZTT;
                double maximumModule = LQG.LYY.CZTT;
                double startModule = 0.4 * (minimumModule + maximumModule);
                this.GBO = startModule;
                while (this.GBO < maximumModule - 0.0005 && !this.IsValid())
                {
                    this.GBO = this.GBO + 0.0005;
                }
                if (!this.IsValid())
                {
                    this.GBO = startModule;
                    while (this.GBO > minimumModule + 0.0005 && !this.IsValid())
                    {
                        this.GBO = this.GBO - 0.0005;
                    }
                }
                if (!this.IsValid())
                {
                    this.GBO = startModule;
                }
            }
            catch (InvalidOperationException)
            {
                return;
            }
            finally
            {
                this.RWRT(false);
            }
        }

        /// <summary>
        /// Same scheme for the pressure angle, in steps of 0.05 rad (about 2.86°) from 20°, bounded
        /// by LQG.LYY.JZTT and QZTT. It is skipped for a valid design or when the first mesh's
        /// pinion has fewer than 12 teeth. There is no catch here, so a GearDesignException from
        /// the PressureAngle range check propagates after RWRT(false) runs.
        /// </summary>
        public void FindValidPressureAngle()
        {
            if (this.IsValid())
            {
                return;
            }
            if (this.Meshes[0].Pinion.NumberOfTeeth < 12)
            {
                return;
            }
            this.KWRT();
            try
            {
                double startPressureAngle = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(20.0);
                this.PressureAngle = startPressureAngle;
                double minimumPressureAngle = LQG.LYY.JZTT;
                double maximumPressureAngle = LQG.LYY.QZTT;
                while (this.PressureAngle < maximumPressureAngle - 0.05 && !this.IsValid())
                {
                    this.PressureAngle += 0.05;
                }
                if (!this.IsValid())
                {
                    this.PressureAngle = startPressureAngle;
                    while (this.PressureAngle > minimumPressureAngle + 0.05 && !this.IsValid())
                    {
                        this.PressureAngle -= 0.05;
                    }
                }
                if (!this.IsValid())
                {
                    this.PressureAngle = startPressureAngle;
                }
            }
            finally
            {
                this.RWRT(false);
            }
        }

        /// <summary>
        /// Read-only inputs. For each thickness method, every thickness input except the one that
        /// drives it is locked, leaving a single editable value. The strength-based methods lock
        /// all five, and WheelFinishCutterPointWidth is always listed because its setter throws.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.readOnlyProperties)
                {
                    yield return property;
                }
                if (this.IsGleasonCAGELink)
                {
                    yield return () => this.CircularThicknessFactor;
                }
                // With recommended proportions, every factor the recommendation supplies is
                // locked, both the outer Gleason factors and the mean-section ones.
                if (this.UseRecommendedToothProportions)
                {
                    yield return () => this.WorkingDepthFactor;
                    yield return () => this.WholeDepthFactor;
                    yield return () => this.WheelAddendumFactor;
                    yield return () => this.WheelAddendumMultiplier;
                    yield return () => this.MeanDepthFactor;
                    yield return () => this.MeanClearanceFactor;
                    yield return () => this.MeanAddendumFactor;
                }
                // StrengthFactor is fixed at 0.18 or 0 under these two methods, so it is locked.
                if (this.ToothThicknessSpecificationMethod == ToothThicknessSpecificationMethod.EqualLife || this.ToothThicknessSpecificationMethod == ToothThicknessSpecificationMethod.EqualStress)
                {
                    yield return () => this.StrengthFactor;
                }
                switch (this.ToothThicknessSpecificationMethod)
                {
                    case ToothThicknessSpecificationMethod.CircularThicknessFactor:
                        yield return () => this.IdealWheelMeanSlotWidth;
                        yield return () => this.PinionMeanTransverseCircularThickness;
                        yield return () => this.IdealWheelFinishCutterPointWidth;
                        yield return () => this.PinionOuterTransverseCircularThickness;
                        break;

                    case ToothThicknessSpecificationMethod.WheelMeanSlotWidth:
                        yield return () => this.IdealWheelFinishCutterPointWidth;
                        yield return () => this.PinionMeanTransverseCircularThickness;
                        yield return () => this.IdealCircularThicknessFactor;
                        yield return () => this.PinionOuterTransverseCircularThickness;
                        break;

                    case ToothThicknessSpecificationMethod.WheelFinishCutterPointWidth:
                        yield return () => this.IdealWheelMeanSlotWidth;
                        yield return () => this.PinionMeanTransverseCircularThickness;
                        yield return () => this.IdealCircularThicknessFactor;
                        yield return () => this.PinionOuterTransverseCircularThickness;
                        break;

                    case ToothThicknessSpecificationMethod.PinionMeanTransverseCircularThickness:
                        yield return () => this.IdealWheelMeanSlotWidth;
                        yield return () => this.IdealCircularThicknessFactor;
                        yield return () => this.IdealWheelFinishCutterPointWidth;
                        yield return () => this.PinionOuterTransverseCircularThickness;
                        break;

                    case ToothThicknessSpecificationMethod.PinionOuterTransverseCircularThickness:
                        yield return () => this.IdealWheelMeanSlotWidth;
                        yield return () => this.PinionMeanTransverseCircularThickness;
                        yield return () => this.IdealWheelFinishCutterPointWidth;
                        yield return () => this.IdealCircularThicknessFactor;
                        break;

                    case ToothThicknessSpecificationMethod.EqualStress:
                    case ToothThicknessSpecificationMethod.EqualLife:
                    case ToothThicknessSpecificationMethod.StrengthFactor:
                        yield return () => this.IdealWheelMeanSlotWidth;
                        yield return () => this.PinionOuterTransverseCircularThickness;
                        yield return () => this.PinionMeanTransverseCircularThickness;
                        yield return () => this.IdealWheelFinishCutterPointWidth;
                        yield return () => this.IdealCircularThicknessFactor;
                        break;
                }
                yield return () => this.WheelFinishCutterPointWidth;

                // InputMod decides which one of WheelPitchDiameter and GBO is locked.
                if (InputMod)
                {
                    yield return () => WheelPitchDiameter;
                }
                else
                {
                    yield return () => GBO;
                }
            }
        }

        public override bool IsGleasonCAGELink
        {
            get
            {
                return this.DesignMethod == AGMAGleasonConicalGearGeometryMethods.GleasonCAGELink;
            }
        }

        public override bool IsKimosOrGEMS
        {
            get
            {
                return this.DesignMethod == AGMAGleasonConicalGearGeometryMethods.Kimos || this.DesignMethod == AGMAGleasonConicalGearGeometryMethods.GleasonGEMS;
            }
        }

        public override bool IsKimos
        {
            get
            {
                return (this.DesignMethod == AGMAGleasonConicalGearGeometryMethods.Kimos);
            }
        }

        public override bool IsGleasonGEMS
        {
            get
            {
                return this.DesignMethod == AGMAGleasonConicalGearGeometryMethods.GleasonGEMS;
            }
        }

        public virtual bool CutterDependentPropertiesInvalid
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// For imported designs: every property in the tooth proportions and tooth thickness
        /// categories, except the outer whole and working depths. For face milling, the wheel
        /// finish cutter point width is also kept reportable.
        /// </summary>
        private List<string> PropertiesNotReportedForImportedDesigns
        {
            get
            {
                List<string> source = new List<string>();
                source.AddRange(ReportProperty.NamesInCategories(this, false, new string[] { "Inputs for Tooth Proportions" }));
                source.AddRange(ReportProperty.NamesInCategories(this, false, new string[] { "Inputs for Tooth Thickness" }));
                source.Remove(PropertyNames.NameOf((IReportable)this, () => this.OuterWholeDepth));
                source.Remove(PropertyNames.NameOf((IReportable)this, () => this.OuterWorkingDepth));
                if (this.ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceMilling)
                {
                    source.Remove(PropertyNames.NameOf((IReportable)this, () => this.WheelFinishCutterPointWidth));
                }
                return source;
            }
        }

        protected override IEnumerable<Expression<GXL>> designProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.designProperties)
                {
                    yield return property;
                }
                yield return () => this.Method;
                yield return () => this.RootLineTiltMethod;
                yield return () => this.BacklashDistributionRuleSetting;
                yield return () => this.BacklashUsedForToothThicknessCalculation;
                yield return () => this.ToothProportionsInputMethod;
                yield return () => this.MinNumberOfTeethForRecommendedToothProportions;
                // WheelFinishCutterPointWidth joins the design properties only for face hobbing.
                if (this.ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceHobbing)
                {
                    yield return () => this.WheelFinishCutterPointWidth;
                }
            }
        }

        protected override IEnumerable<Expression<GXL>> summaryProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.summaryProperties)
                {
                    yield return property;
                }
                yield return () => this.OuterWholeDepth;
                yield return () => this.OuterWorkingDepth;
                yield return () => this.WheelFinishCutterPointWidth;
                yield return () => this.SpiralAngle;
                yield return () => this.PressureAngle;
            }
        }

        protected override IEnumerable<string> invalidReportablePropertyStrings
        {
            get
            {
                foreach (string property in base.invalidReportablePropertyStrings)
                {
                    yield return property;
                }
                // Imported Gleason CAGE Link or Kimos or GEMS designs mark the proportion and
                // thickness inputs as invalid for reporting; their getters return imported values
                // instead.
                if (this.IsGleasonCAGELink || this.IsKimosOrGEMS)
                {
                    foreach (string property in this.PropertiesNotReportedForImportedDesigns)
                    {
                        yield return property;
                    }
                }
            }
        }

        /// <summary>
        /// Collects the inputs that the getters above ignore in the current mode, e.g. the old
        /// Gleason factors outside OldGleasonFactors and the mean-section factors outside
        /// AddendumAndDepthFactors.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                if (this.CutterDependentPropertiesInvalid)
                {
                    foreach (Expression<GXL> property in this.CutterDependentProperties)
                    {
                        yield return property;
                    }
                }
                if (this.Meshes.Count != 1)
                {
                    yield return () => this.BacklashDistributionRuleSetting;
                }
                // The specified dedendum angles apply only to a UserSpecified taper and not to
                // face hobbing, where their getters return 0.
                if (this.ToothTaper != SpiralBevelToothTaper.UserSpecified || this.ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceHobbing)
                {
                    yield return () => this.SpecifiedPinionDedendumAngle;
                    yield return () => this.SpecifiedWheelDedendumAngle;
                }
                if (this.ToothProportionsInputMethod != ToothProportionsInputMethod.OldGleasonFactors)
                {
                    yield return () => this.WorkingDepthFactor;
                    yield return () => this.WholeDepthFactor;
                    yield return () => this.WheelAddendumFactor;
                    yield return () => this.WheelAddendumMultiplier;
                }
                if (this.ToothProportionsInputMethod != ToothProportionsInputMethod.AddendumAndDepthFactors)
                {
                    yield return () => this.MeanDepthFactor;
                    yield return () => this.MeanClearanceFactor;
                    yield return () => this.MeanAddendumFactor;
                }
                if (this.ToothProportionsInputMethod == ToothProportionsInputMethod.DirectDimensionalInput)
                {
                    yield return () => this.UseRecommendedToothProportions;
                    yield return () => this.RootLineTiltMethod;
                    yield return () => this.ToothTaper;
                }
                // Outside recommended proportions, WheelAddendumFactor's getter throws, so it is
                // marked invalid.
                if (!this.UseRecommendedToothProportions)
                {
                    yield return () => this.WheelAddendumFactor;
                }
                if (this.IsStandardAGMA)
                {
                    yield return () => this.RootLineTiltMethod;
                    yield return () => this.ToothProportionsInputMethod;
                }
                // Face hobbing drops the cutter point width and pinion thickness inputs, matching
                // AllowableToothThicknessSpecificationMethods; other methods drop the mean slot
                // width instead.
                if (this.ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceHobbing)
                {
                    yield return () => this.WheelFinishCutterPointWidth;
                    yield return () => this.IdealWheelFinishCutterPointWidth;
                    yield return () => this.PinionMeanTransverseCircularThickness;
                    yield return () => this.PinionOuterTransverseCircularThickness;
                    yield return () => this.RootLineTiltMethod;
                }
                else
                {
                    yield return () => this.IdealWheelMeanSlotWidth;
                }
                if (this.ToothTaper == SpiralBevelToothTaper.Standard)
                {
                    yield return () => this.RootLineTiltMethod;
                }
                if (!this.IsStrengthBasedThicknessMethod)
                {
                    yield return () => this.StrengthFactor;
                }

                // KIP import and export entries apply only to Kimos designs. For a Kimos design
                // with no _kipFileData, only the export is invalid.
                if (!IsKimos)
                {
                    yield return () => SelectKIPFile;
                    yield return () => ExportKIPData;
                    yield return () => ExtraData;
                }
                else if (_kipFileData == null)
                {
                    yield return () => ExportKIPData;
                }

                if (!IsGleasonGems)
                {
                    yield return () => GEMSData;
                }

                if (!IsGleason)
                {
                    yield return () => GleasonDimensionSheet;
                    yield return () => GleasonStressReport;
                    yield return () => CageIntegratedLauncher;
                    yield return () => SHL;
                }

                if (!UsesAGMARating)
                {
                    yield return () => ReliabilityFactorBending;
                    yield return () => ReliabilityFactorContact;
                    yield return () => SafetyRequirementsAGMA;
                }

                if (!UsesGleasonRating)
                {
                    yield return () => GleasonMinimumFactorOfSafetyBending;
                    yield return () => GleasonMinimumFactorOfSafetyContact;
                    yield return () => GleasonSafetyRequirements;
                }

                // When both Gleason minimum safety factors are overridden, the combined safety
                // requirement is marked invalid as well; the AGMA block below does the same with
                // both reliability factors.
                if (UsesGleasonRating && GleasonMinimumFactorOfSafetyBending.Overridden && GleasonMinimumFactorOfSafetyContact.Overridden)
                {
                    yield return () => GleasonSafetyRequirements;
                }

                if (UsesAGMARating && ReliabilityFactorBending.Overridden && ReliabilityFactorContact.Overridden)
                {
                    yield return () => SafetyRequirementsAGMA;
                }

                if (ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceHobbing)
                {
                    yield return () => ToothTaper;
                    yield return () => RequiredMinToplandToModuleFactor;
                }
                else
                {
                    yield return () => NumberOfBladeGroups;
                    yield return () => EpicycloidBaseCircleRadius;
                }

                // Without usable rating results, all rating safety inputs are invalid regardless
                // of the rating method.
                if (!(HasRatingResults && IsRatingAvailable && !IsRatingSuppressed))
                {
                    yield return () => ReliabilityFactorBending;
                    yield return () => GleasonMinimumFactorOfSafetyBending;
                    yield return () => ReliabilityFactorContact;
                    yield return () => GleasonMinimumFactorOfSafetyContact;
                    yield return () => GleasonSafetyRequirements;
                    yield return () => SafetyRequirementsAGMA;
                }
            }
        }

        public double PinionToWheelFaceWidthOffset
        {
            get
            {
                return this._pinionToWheelFaceWidthOffset;
            }
            set
            {
                this._pinionToWheelFaceWidthOffset = value;
                this.AWRT();
            }
        }

        /// <summary>
        /// Returns 0 here, so every cosψ factor in this class is 1 and every sinψ term is 0 unless
        /// a derived class overrides it; the setter throws.
        /// </summary>
        [NotReportable]
        public virtual double SpiralAngle
        {
            get
            {
                return 0.0;
            }
            set
            {
                throw new InvalidOperationException("Can't set Spiral Angle on straight bevel gear set");
            }
        }

        /// <summary>
        /// The mean normal pressure angle is the pressure angle itself and cannot be set on its
        /// own.
        /// </summary>
        [Browsable(false)]
        public override double MeanNormalPressureAngle
        {
            get
            {
                return this.PressureAngle;
            }
            set
            {
                throw new InvalidOperationException("Cannot yet.");
            }
        }

        /// <summary>
        /// Computes acos(cosφn·√(cos²ψ + tan²φn)). For ψ 0 the product is cosφn·secφn = 1, so the
        /// limit angle is 0.
        /// </summary>
        [ReportProperty("Pitch Limit Pressure Angle", "&phi;<sub>01</sub>", MeasurementType.Angle, new UVL[0])]
        public virtual double LimitPressureAngle
        {
            get
            {
                return Math.Acos(Math.Cos(this.MeanNormalPressureAngle) * MathHelper.Hypotenuse(Math.Cos(this.SpiralAngle), Math.Tan(this.MeanNormalPressureAngle)));
            }
        }

        [ReportProperty("Wheel Inner Spiral Angle", "&psi;<sub>i</sub>", MeasurementType.Angle, new UVL[0])]
        public double WheelInnerSpiralAngle
        {
            // Gleason link and imported designs report stored values; native designs evaluate the
            // wheel's spiral angle at CRL.
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return this.GleasonDesign.Results.Wheel.InnerSpiralAngle;
                }
                if (this.IsKimosOrGEMS)
                {
                    return this.Wheel.InnerSpiralAngle;
                }
                return this.Wheel.SpiralAngleAt(this.CRL);
            }
        }

        public override List<LYM> OptionsForDrawing(string drawing)
        {
            return new List<LYM>();
        }

        /// <summary>
        /// Returns the drawable of the first mesh whose DrawingName matches; an unknown name gives
        /// an empty Drawable rather than an error.
        /// </summary>
        public override VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            foreach (AGMAGleasonConicalGearMeshDesign mesh in this.Meshes)
            {
                if (drawingName == mesh.DrawingName)
                {
                    return mesh.CreateDrawable(selectedDrawingOptions);
                }
            }
            return new Drawable();
        }

        /// <summary>
        /// One entry per mesh, in mesh order, matching the names CreateDrawable looks for.
        /// </summary>
        public override List<string> AvailableDrawings
        {
            get
            {
                List<string> list = new List<string>();
                foreach (AGMAGleasonConicalGearMeshDesign mesh in this.Meshes)
                {
                    list.Add(mesh.DrawingName);
                }
                return list;
            }
        }

        public override List<string> AvailableContinuousAnimatableDrawings
        {
            get
            {
                return new List<string>();
            }
        }

        public override VYM CreateContinuousAnimatableDrawing(string drawingName, double t, params string[] selectedDrawingOptions)
        {
            return new Drawable();
        }

        public override List<LYM> OptionsForContinuousAnimatableDrawing(string drawing)
        {
            return new List<LYM>();
        }

        public double RootGearAngleModification
        {
            get
            {
                return this._rootGearAngleModification;
            }
            set
            {
                this._rootGearAngleModification = value;
                this.AWRT();
            }
        }

        /// <summary>
        /// Seeds the direct-input fields from the current calculated values. It must run before the
        /// input method changes: once DirectDimensionalInput is active, OuterWheelAddendum,
        /// OuterWholeDepth and OuterWorkingDepth return these same fields and would copy zeros.
        /// </summary>
        private void UpdateSpecifiedValuesFromCalculated()
        {
            this._specifiedOuterWheelAddendum = this.OuterWheelAddendum;
            this._specifiedOuterWholeDepth = this.OuterWholeDepth;
            this._specifiedOuterWorkingDepth = this.OuterWorkingDepth;
            this._specifiedPinionDedendumAngle = this.PinionDedendumAngle;
            this._specifiedWheelDedendumAngle = this.WheelDedendumAngle;
        }

        /// <summary>
        /// True only when all five fields are exactly zero, so any earlier direct input keeps them
        /// from being overwritten.
        /// </summary>
        private bool AreSpecifiedValuesUnset()
        {
            return this._specifiedOuterWheelAddendum == 0.0 && this._specifiedOuterWholeDepth == 0.0 && this._specifiedOuterWorkingDepth == 0.0 && this._specifiedPinionDedendumAngle == 0.0 && this._specifiedWheelDedendumAngle == 0.0;
        }

        [Category("Inputs for Tooth Proportions")]
        [ReportProperty("Tooth Proportions Input Method", new UVL[0])]
        [Description("Defines the method used to input the tooth proportions.")]
        public ToothProportionsInputMethod ToothProportionsInputMethod
        {
            // Imported designs always report direct dimensional input, and standard AGMA always
            // reports addendum and depth factors; the stored value applies only to the remaining
            // designs.
            get
            {
                if (this.IsGleasonCAGELink || this.IsKimosOrGEMS)
                {
                    return ToothProportionsInputMethod.DirectDimensionalInput;
                }
                if (this.IsStandardAGMA)
                {
                    return ToothProportionsInputMethod.AddendumAndDepthFactors;
                }
                return this._toothProportionsInputMethod;
            }
            set
            {
                // Only a switch to direct input with all specified values still zero seeds them;
                // later switches keep what was entered before.
                if ((value == ToothProportionsInputMethod.DirectDimensionalInput)
                    && this.AreSpecifiedValuesUnset())
                {
                    this.UpdateSpecifiedValuesFromCalculated();
                }
                this._toothProportionsInputMethod = value;
                this.AWRT();
            }
        }

        [Description("Use recommended values (Gleason: Working Depth Factor, Whole Depth Factor and Wheel Addendum Factor), (AGMA: Mean Depth Factor, Mean Clearance Factor, Mean Addendum Factor)")]
        [Category("Inputs for Tooth Proportions")]
        [ReportProperty("Use Recommended Tooth Proportions?", new UVL[0])]
        public bool UseRecommendedToothProportions
        {
            get
            {
                return this._useRecommendedToothProportions;
            }
            set
            {
                if (this._useRecommendedToothProportions != value)
                {
                    this._useRecommendedToothProportions = value;
                    this.AWRT();
                }
            }
        }

        [Category("Inputs for Tooth Proportions")]
        [ReportProperty("Whole Depth Factor", "h<sub>t</sub>*", MeasurementType.Number, new UVL[0])]
        [Description("The whole depth at the outer section is given by the whole depth factor multiplied by the module, provided that the Tooth Taper Root Line Tilt Method is not set to About Mean Point.")]
        public double WholeDepthFactor
        {
            // At the mean section the factor is derived, not stored: (1 + k2 + ½b(1 +
            // 2k2)/Rm)·hm/GBO, cached under ht*. For example, k2 0.125, b 30 and Rm 100 give
            // 1.3125·hm/GBO. Otherwise the recommended or specified value is used, in that order.
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    double num;
                    if (!this.Cache.TryGetItem("ht*", out num))
                    {
                        num = (1.0 + this.MeanClearanceFactor + 0.5 * this.Wheel.FaceWidth * (1.0 + 2.0 * this.MeanClearanceFactor) / this.MeanConeDistance) * (this.MeanWorkingDepth / this.GBO);
                        this.Cache["ht*"] = num;
                    }
                    return num;
                }
                if (this.UseRecommendedToothProportions)
                {
                    return this.RecommendedWholeDepthFactor;
                }
                return this.SpecifiedWholeDepthFactor;
            }
            set
            {
                // Only old Gleason factors can be set; the value goes to
                // SpecifiedWholeDepthFactor, which rejects non-positive input.
                if (this.ToothProportionsInputMethod != ToothProportionsInputMethod.OldGleasonFactors)
                {
                    throw new InvalidOperationException("Cannot set Whole Depth Factor when tooth proportions input method is not 'Gleason Factors (old)'");
                }
                this.SpecifiedWholeDepthFactor = value;
            }
        }

        public double SpecifiedWholeDepthFactor
        {
            get
            {
                // Lazy default: a zero field is filled on first read from the recommendation, or
                // with 1.788 when that is NaN, without calling AWRT.
                if (this._wholeDepthFactor == 0.0)
                {
                    if (double.IsNaN(this.RecommendedWholeDepthFactor))
                    {
                        this._wholeDepthFactor = 1.788;
                    }
                    else
                    {
                        this._wholeDepthFactor = this.RecommendedWholeDepthFactor;
                    }
                }
                return this._wholeDepthFactor;
            }
            set
            {
                if (value <= 0.0)
                {
                    throw new ArgumentException("Whole Depth Factor should be bigger than 0. ");
                }
                this._wholeDepthFactor = value;
                this.AWRT();
            }
        }

        [ReportProperty("Working Depth Factor", "h<sub>k</sub>*", MeasurementType.Number, new UVL[0])]
        [Description("The working depth at the outer section is given by the working depth factor multiplied by the module, provided that the Tooth Taper Root Line Tilt Method is not set to About Mean Point.")]
        [Category("Inputs for Tooth Proportions")]
        public double WorkingDepthFactor
        {
            get
            {
                // Same as the whole depth factor without the k2 term: (1 + ½b(1 + 2k2)/Rm)·hm/GBO,
                // cached under hk*. The numbers above give 1.1875·hm/GBO, so the two factors
                // differ by k2·hm/GBO.
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    double num;
                    if (!this.Cache.TryGetItem("hk*", out num))
                    {
                        num = (1.0 + 0.5 * this.Wheel.FaceWidth * (1.0 + 2.0 * this.MeanClearanceFactor) / this.MeanConeDistance) * (this.MeanWorkingDepth / this.GBO);
                        this.Cache["hk*"] = num;
                    }
                    return num;
                }
                if (this.UseRecommendedToothProportions)
                {
                    return this.RecommendedWorkingDepthFactor;
                }
                return this.SpecifiedWorkingDepthFactor;
            }
            set
            {
                if (this.ToothProportionsInputMethod != ToothProportionsInputMethod.OldGleasonFactors)
                {
                    throw new InvalidOperationException("Cannot set Working Depth Factor when tooth proportions input method is not 'Gleason Factors (old)'");
                }
                this.SpecifiedWorkingDepthFactor = value;
                this.AWRT();
            }
        }

        public double SpecifiedWorkingDepthFactor
        {
            get
            {
                // Lazy default as for the whole depth factor, using 1.6 when no recommendation
                // exists.
                if (this._workingDepthFactor == 0.0)
                {
                    if (double.IsNaN(this.RecommendedWorkingDepthFactor))
                    {
                        this._workingDepthFactor = 1.6;
                    }
                    else
                    {
                        this._workingDepthFactor = this.RecommendedWorkingDepthFactor;
                    }
                }
                return this._workingDepthFactor;
            }
            set
            {
                if (value <= 0.0)
                {
                    throw new ArgumentException("Working Depth Factor should be bigger than 0. ");
                }
                this._workingDepthFactor = value;
                this.AWRT();
            }
        }

        [ReportProperty("Wheel Addendum Factor", "a<sub>oG</sub>*", MeasurementType.Number, new UVL[0])]
        [Description("Wheel addendum is the result of a function of the wheel addendum factor, the working depth factor the gear ratio and the gear set module")]
        [Category("Inputs for Tooth Proportions")]
        public double WheelAddendumFactor
        {
            // Readable only with old Gleason factors and recommended proportions, and throws
            // otherwise; the specified value lives in WheelAddendumMultiplier.
            get
            {
                if (this.ToothProportionsInputMethod != ToothProportionsInputMethod.OldGleasonFactors)
                {
                    throw new Exception("Gleason only factor, can only set Wheel Addendum Factor on Gleason designs");
                }
                if (!this.UseRecommendedToothProportions)
                {
                    throw new Exception("If using specified values use WheelAddendumMultiplierGleason");
                }
                return this.RecommendedWheelAddendumFactor;
            }
        }

        public double WheelAddendumFactorForMultiplier(double wheelAddendumMultiplier)
        {
            double num = MathFunctions.Square(this.GearRatio);
            double num2 = num / (num - 1.0) * (wheelAddendumMultiplier - 0.5 * this.WorkingDepthFactor / num);
            return num2;
        }

        [ReportProperty("Wheel Addendum Multiplier", MeasurementType.Number, new UVL[0])]
        [Category("Inputs for Tooth Proportions")]
        [Description("Wheel addendum is equal to the product of the wheel addendum multiplier and the gear set module")]
        public double WheelAddendumMultiplier
        {
            get
            {
                // Recommended multiplier: m = f + (½hk* − f)/u². For example, f 0.46, hk* 2 and u
                // 2 give 0.46 + 0.54/4 = 0.595.
                if (this.UseRecommendedToothProportions)
                {
                    double ratio = this.GearRatio;
                    return this.WheelAddendumFactor + ((0.5 * this.WorkingDepthFactor - this.WheelAddendumFactor) / (ratio * ratio));
                }
                // A zero stored multiplier is seeded by briefly turning recommended proportions
                // on, reading the recommended multiplier, and turning them off again. Both toggles
                // go through the setter, which calls AWRT. The recommended branch reads
                // WheelAddendumFactor, which throws unless old Gleason factors are in use.
                if (this._wheelAddendumFactor == 0.0)
                {
                    this.UseRecommendedToothProportions = true;
                    this._wheelAddendumFactor = this.WheelAddendumMultiplier;
                    this.UseRecommendedToothProportions = false;
                }
                return this._wheelAddendumFactor;
            }
            set
            {
                if (value <= 0.0)
                {
                    throw new ArgumentException("Mean Addendum Multiplier must be greater than 0");
                }
                // Rejects non-positive values, and rejects any write while recommended proportions
                // are on.
                if (this.UseRecommendedToothProportions)
                {
                    throw new Exception("Cannot set if using recommended values");
                }
                this._wheelAddendumFactor = value;
                this.AWRT();
            }
        }

        public bool ToothProportionsSpecifiedAtMeanSection
        {
            get
            {
                // Only AddendumAndDepthFactors puts the base proportions at the mean section;
                // imported designs and the other two methods work from the outer section. An
                // unknown enum value throws.
                if (this.IsGleasonCAGELink || this.IsKimosOrGEMS)
                {
                    return false;
                }
                switch (this.ToothProportionsInputMethod)
                {
                    case ToothProportionsInputMethod.DirectDimensionalInput:
                        return false;

                    case ToothProportionsInputMethod.AddendumAndDepthFactors:
                        return true;

                    case ToothProportionsInputMethod.OldGleasonFactors:
                        return false;

                    default:
                        throw EnumUtility.UnhandledValue<ToothProportionsInputMethod>(this.ToothProportionsInputMethod);
                }
            }
        }

        public virtual double RecommendedMeanDepthFactor
        {
            get
            {
                return 2.0;
            }
        }

        /// <summary>
        /// Computes 0.21 + 0.29/u²; for example, u 2 gives 0.2825 and u 1 gives 0.5.
        /// </summary>
        public virtual double RecommendedMeanAddendumFactor
        {
            get
            {
                return (0.21 + (0.29 / MathFunctions.Square(this.GearRatio)));
            }
        }

        public double RecommendedMeanClearanceFactor
        {
            get
            {
                // Standard Gleason uses 0.15; all other designs use 0.125, the same as the field
                // default.
                if (this.IsStandardGleason)
                {
                    return 0.15;
                }
                return 0.125;
            }
        }

        [Category("Inputs for Tooth Proportions")]
        [Description("The working depth at the mean section is calculated as the mean depth factor multiplied by the mean normal module, according to ANSI/AGMA 2005-D03, p25. Unless the Tooth Taper Root Line Tilt Method is not set to About Large End.")]
        [ReportProperty("Mean Depth Factor", "k<sub>1</sub>", MeasurementType.Number, new UVL[0])]
        public double MeanDepthFactor
        {
            // Outside the mean-section method, the factor is back-computed as hm·Ro/(GBO·cosψ·Rm),
            // the inverse of MeanWorkingDepthBasic, and written to the field. A later switch to
            // AddendumAndDepthFactors without recommended values therefore starts from the last
            // value read. For example, hm 8.5, Ro/Rm 1/0.85, GBO 5 and ψ 0 give 2.
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return this.GleasonDesign.MeanDepthFactor;
                }
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    if (this.UseRecommendedToothProportions)
                    {
                        return this.RecommendedMeanDepthFactor;
                    }
                    return this._meanDepthFactor;
                }
                this._meanDepthFactor = this.MeanWorkingDepth * this.OuterConeDistance / (this.GBO * Math.Cos(this.SpiralAngle) * this.MeanConeDistance);
                return this._meanDepthFactor;
            }
            set
            {
                if (!this.ToothProportionsSpecifiedAtMeanSection)
                {
                    throw new InvalidOperationException("Can only set when tooth proportions are being specified on the mean section");
                }
                this._meanDepthFactor = value;
                this.AWRT();
            }
        }

        [Description("The Clearance is calculated as the mean clearance factor multiplied by the mean working depth, according to ANSI/AGMA 2005-D03, p25")]
        [Category("Inputs for Tooth Proportions")]
        [ReportProperty("Mean Clearance Factor", "k<sub>2</sub>", MeasurementType.Number, new UVL[0])]
        public double MeanClearanceFactor
        {
            // At the mean section, standard Gleason also forces the recommended value. Otherwise
            // k2 = hfG/hm − 1 + c1, written to the field as MeanDepthFactor does. For example, hfG
            // 7.16125, hm 8.5 and c1 0.2825 give 0.125.
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    if (this.UseRecommendedToothProportions || this.IsStandardGleason)
                    {
                        return this.RecommendedMeanClearanceFactor;
                    }
                    return this._meanClearanceFactor;
                }
                this._meanClearanceFactor = this.Wheel.MeanDedendum / this.MeanWorkingDepth - 1.0 + this.MeanAddendumFactor;
                return this._meanClearanceFactor;
            }
            set
            {
                if (!this.ToothProportionsSpecifiedAtMeanSection)
                {
                    throw new InvalidOperationException("Can only set when tooth proportions are being specified on the mean section");
                }
                this._meanClearanceFactor = value;
                this.AWRT();
            }
        }

        [Category("Inputs for Tooth Proportions")]
        [Description("The Mean Addendum on the Wheel is calculated as the mean addendum factor multiplied by the mean working depth, according to ANSI/AGMA 2005-D03, p26")]
        [ReportProperty("Mean Addendum Factor", "c<sub>1</sub>", MeasurementType.Number, new UVL[0])]
        public double MeanAddendumFactor
        {
            // Outside the mean section, c1 is the wheel's mean addendum over hm, also written to
            // the field; for example, 2.40125/8.5 = 0.2825.
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return this.GleasonDesign.MeanAddendumFactor;
                }
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    if (this.UseRecommendedToothProportions)
                    {
                        return this.RecommendedMeanAddendumFactor;
                    }
                    return this._meanAddendumFactor;
                }
                this._meanAddendumFactor = this.Wheel.MeanAddendum / this.MeanWorkingDepth;
                return this._meanAddendumFactor;
            }
            set
            {
                // The positivity check comes before the mode check, so a non-positive value
                // reports the argument error in any mode.
                if (value <= 0.0)
                {
                    throw new ArgumentException("Mean Addendum Factor must be greater than 0");
                }
                if (!this.ToothProportionsSpecifiedAtMeanSection)
                {
                    throw new InvalidOperationException("Can only set when tooth proportions are being specified on the mean section");
                }
                this._meanAddendumFactor = value;
                this.AWRT();
            }
        }

        [ReportProperty("Specified Pinion Dedendum Angle", MeasurementType.Angle, new UVL[0])]
        [Category("Inputs for Tooth Proportions")]
        public virtual double SpecifiedPinionDedendumAngle
        {
            // Face hobbing reads as 0 for native designs whatever is stored. The setter still
            // stores the value, except for a Gleason CAGE Link design, where it goes to the link
            // design and AWRT is not called.
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return ((GleasonMemberAngleResults)this.GleasonDesign.Results.PinionRoot).DedendumAngle;
                }
                if (this.IsKimosOrGEMS)
                {
                    return SequenceExtensions.FirstItem<AGMAGleasonConicalGearMeshDesign>(this.Meshes).Pinion.DedendumAngle;
                }
                if (this.ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceHobbing)
                {
                    return 0.0;
                }
                return this._specifiedPinionDedendumAngle;
            }
            set
            {
                if (this.IsGleasonCAGELink)
                {
                    this.GleasonDesign.PinionDedendumAngle = value;
                    return;
                }
                this._specifiedPinionDedendumAngle = value;
                this.AWRT();
            }
        }

        [Category("Inputs for Tooth Proportions")]
        [ReportProperty("Specified Wheel Dedendum Angle", MeasurementType.Angle, new UVL[0])]
        public virtual double SpecifiedWheelDedendumAngle
        {
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return ((GleasonMemberAngleResults)this.GleasonDesign.Results.WheelRoot).DedendumAngle;
                }
                if (this.IsKimosOrGEMS)
                {
                    return this.Wheel.DedendumAngle;
                }
                if (this.ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceHobbing)
                {
                    return 0.0;
                }
                return this._specifiedWheelDedendumAngle;
            }
            set
            {
                if (this.IsGleasonCAGELink)
                {
                    this.GleasonDesign.WheelDedendumAngle = value;
                    return;
                }
                this._specifiedWheelDedendumAngle = value;
                this.AWRT();
            }
        }

        /// <summary>
        /// Imported designs, and face-milled designs under direct input, default to UserSpecified;
        /// other designs use _Tapering.
        /// </summary>
        protected virtual SpiralBevelToothTaper DefaultToothTaper()
        {
            if (this.IsKimosOrGEMS)
            {
                return SpiralBevelToothTaper.UserSpecified;
            }
            if (this.ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceMilling && this.ToothProportionsInputMethod == ToothProportionsInputMethod.DirectDimensionalInput)
            {
                return SpiralBevelToothTaper.UserSpecified;
            }
            return _Tapering;
        }

        [Description("ISO 23509:2006 Table 4.")]
        [ReportProperty("Profile Shift Coefficient", "x<sub>hm1</sub>", MeasurementType.Number, new UVL[0])]
        public double ProfileShiftCoefficient
        {
            // Computes (0.5 − c1)·k1; for example, c1 0.2825 and k1 2 give 0.435, and c1 0.5 gives
            // 0.
            get
            {
                return ((0.5 - this.MeanAddendumFactor) * this.MeanDepthFactor);
            }
        }

        [ReportProperty("Basic Crown Gear Addendum Factor", "k<sub>hap</sub>", MeasurementType.Number, new UVL[0])]
        [Description("ISO 23509:2006 Table 4.")]
        public double BasicCrownGearAddendumFactor
        {
            get
            {
                return (this.MeanDepthFactor / 2.0);
            }
        }

        [ReportProperty("Basic Crown Gear Dedendum Factor", "k<sub>hfp</sub>", MeasurementType.Number, new UVL[0])]
        [Description("ISO 23509:2006 Table 4.")]
        public double BasicCrownGearDedendumFactor
        {
            // Computes (k2 + 0.5)·k1, e.g. (0.125 + 0.5)·2 = 1.25; the matching addendum factor
            // above is k1/2, here 1.
            get
            {
                return ((this.MeanClearanceFactor + 0.5) * this.MeanDepthFactor);
            }
        }

        [ReportProperty("Thickness Modification Coefficient (Theoretical)", "x<sub>smn</sub>", MeasurementType.Number, new UVL[0])]
        [Description("ISO 23509:2006 Table 4. This is the thickness modification coefficient without backlash")]
        public double ThicknessModificationCoefficientTheoretical
        {
            // Half the circular thickness factor, including any trial value during the strength
            // search.
            get
            {
                return (this.CircularThicknessFactor / 2.0);
            }
        }

        /// <summary>
        /// Tilted about the large end, each mean value is the outer basic value less half the face
        /// width times the tangent of a dedendum angle: the mating member's angle for addenda, the
        /// member's own for dedenda. For example, outer wheel addendum 2.3, b 30 and pinion
        /// dedendum angle 2° give 2.3 − 30·0.0349/2 ≈ 1.776. Otherwise the mean basic values are
        /// used unchanged.
        /// </summary>
        public double WheelMeanAddendum
        {
            get
            {
                if (this.IsTiltedAboutLargeEnd)
                {
                    return (this.WheelOuterAddendumBasic - ((this.Wheel.FaceWidth * Math.Tan(this.PinionDedendumAngle)) / 2.0));
                }
                return this.WheelMeanAddendumBasic;
            }
        }

        public double WheelMeanDedendum
        {
            get
            {
                if (this.IsTiltedAboutLargeEnd)
                {
                    return (this.WheelOuterDedendumBasic - ((this.Wheel.FaceWidth * Math.Tan(this.WheelDedendumAngle)) / 2.0));
                }
                return this.WheelMeanDedendumBasic;
            }
        }

        public double PinionMeanAddendum
        {
            get
            {
                if (this.IsTiltedAboutLargeEnd)
                {
                    return (this.PinionOuterAddendumBasic - ((this.Wheel.FaceWidth * Math.Tan(this.WheelDedendumAngle)) / 2.0));
                }
                return this.PinionMeanAddendumBasic;
            }
        }

        public double PinionMeanDedendum
        {
            get
            {
                if (this.IsTiltedAboutLargeEnd)
                {
                    return (this.PinionOuterDedendumBasic - ((this.Wheel.FaceWidth * Math.Tan(this.PinionDedendumAngle)) / 2.0));
                }
                return this.PinionMeanDedendumBasic;
            }
        }

        [ReportProperty("Outer Wheel Addendum", "h<sub>k</sub>", MeasurementType.LengthShort, new UVL[0])]
        [Category("Inputs for Tooth Proportions")]
        public double OuterWheelAddendum
        {
            // Direct input returns the specified field. Otherwise this is the outer basic value
            // or, when tilted about the mean point, the mean basic value plus half the face width
            // times tan(pinion dedendum angle). A Gleason CAGE Link design sends the setter's
            // value to the link design without calling AWRT.
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return ((GleasonMemberDepthResults)this.GleasonDesign.Results.Wheel).OuterAddendum;
                }
                if (this.IsKimosOrGEMS)
                {
                    return this.Wheel.OuterAddendum;
                }
                if (this.ToothProportionsInputMethod == ToothProportionsInputMethod.DirectDimensionalInput)
                {
                    return this._specifiedOuterWheelAddendum;
                }
                if (this.IsTiltedAboutLargeEnd)
                {
                    return this.WheelOuterAddendumBasic;
                }
                return this.WheelMeanAddendumBasic + this.Wheel.FaceWidth * Math.Tan(this.PinionDedendumAngle) / 2.0;
            }
            set
            {
                if (this.IsGleasonCAGELink)
                {
                    this.GleasonDesign.OuterWheelAddendum = value;
                    return;
                }
                this._specifiedOuterWheelAddendum = value;
                this.AWRT();
            }
        }

        /// <summary>
        /// Has no direct-input branch, so native designs always derive it from the basic values.
        /// </summary>
        public double OuterWheelDedendum
        {
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return ((GleasonMemberDepthResults)this.GleasonDesign.Results.Wheel).OuterDedendum;
                }
                if (this.IsKimosOrGEMS)
                {
                    return this.Wheel.OuterDedendum;
                }
                if (this.IsTiltedAboutLargeEnd)
                {
                    return this.WheelOuterDedendumBasic;
                }
                return this.WheelMeanDedendumBasic + this.Wheel.FaceWidth * Math.Tan(this.WheelDedendumAngle) / 2.0;
            }
        }

        public double OuterPinionAddendum
        {
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return ((GleasonMemberDepthResults)this.GleasonDesign.Results.Pinion).OuterAddendum;
                }
                if (this.IsKimosOrGEMS)
                {
                    return SequenceExtensions.FirstItem<AGMAGleasonConicalGearMeshDesign>(this.Meshes).Pinion.OuterAddendum;
                }
                if (this.IsTiltedAboutLargeEnd)
                {
                    return this.PinionOuterAddendumBasic;
                }
                return this.PinionMeanAddendumBasic + this.Wheel.FaceWidth * Math.Tan(this.WheelDedendumAngle) / 2.0;
            }
        }

        public double OuterPinionDedendum
        {
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return ((GleasonMemberDepthResults)this.GleasonDesign.Results.Pinion).OuterDedendum;
                }
                if (this.IsTiltedAboutLargeEnd)
                {
                    return this.PinionOuterDedendumBasic;
                }
                return this.PinionMeanDedendumBasic + this.Wheel.FaceWidth * Math.Tan(this.PinionDedendumAngle) / 2.0;
            }
        }

        /// <summary>
        /// Computes π·GBO/(2·Ro·tanφ·cosψ) times (1 − Rm·sinψ/rc), where rc is the wheel cutter
        /// radius. For ψ 0 the second factor is 1; for example, GBO 5, Ro 100 and φ 20° give
        /// 15.708/72.79 ≈ 0.216 rad.
        /// </summary>
        public virtual double DuplexSumOfDedendumAngles
        {
            get
            {
                double num = MathHelper.Pi * this.GBO / (2.0 * this.OuterConeDistance * Math.Tan(this.PressureAngle) * Math.Cos(this.SpiralAngle));
                double num2 = 1.0 - this.MeanConeDistance * Math.Sin(this.SpiralAngle) / this.Wheel.Cutter.Radius;
                return num * num2;
            }
        }

        [ReportProperty("Clearance", "c", MeasurementType.LengthShort, new UVL[0])]
        public override double Clearance
        {
            // Gleason CAGE Link designs take the clearance from the link's pinion root results;
            // all others, imported ones included, use ClearanceBasic.
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return ((GleasonMemberAngleResults)this.GleasonDesign.Results.PinionRoot).Clearance;
                }
                return this.ClearanceBasic;
            }
        }

        /// <summary>
        /// Outer depths and the outer wheel addendum are shown as inputs only under direct
        /// dimensional input.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.hiddenReportableProperties)
                {
                    yield return property;
                }
                if (this.ToothProportionsInputMethod != ToothProportionsInputMethod.DirectDimensionalInput)
                {
                    yield return () => this.OuterWorkingDepth;
                    yield return () => this.OuterWholeDepth;
                    yield return () => this.OuterWheelAddendum;
                }
            }
        }

        [ReportProperty("Outer Whole Depth", "h<sub>t</sub>", MeasurementType.LengthShort, new UVL[0])]
        [Category("Inputs for Tooth Proportions")]
        public double OuterWholeDepth
        {
            // Native designs under direct input return the specified field; otherwise the value is
            // the outer wheel addendum plus the outer wheel dedendum. For a Gleason link, the
            // setter writes both depth fields of the link design.
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return ((GleasonMemberDepthResults)this.GleasonDesign.Results.Pinion).WholeDepth;
                }
                if (this.IsKimosOrGEMS)
                {
                    if (this.Wheel.OHFT == null)
                    {
                        return double.NaN;
                    }
                    return this.Wheel.OHFT.RG;
                }
                if (this.ToothProportionsInputMethod == ToothProportionsInputMethod.DirectDimensionalInput)
                {
                    return this._specifiedOuterWholeDepth;
                }
                return (this.OuterWheelAddendum + this.OuterWheelDedendum);
            }
            set
            {
                if (this.IsGleasonCAGELink)
                {
                    this.GleasonDesign.OuterWholeDepth = value;
                    this.GleasonDesign.WholeDepth = value;
                    return;
                }
                this._specifiedOuterWholeDepth = value;
                this.AWRT();
            }
        }

        [Category("Inputs for Tooth Proportions")]
        [ReportProperty("Outer Working Depth", "h<sub>k</sub>", MeasurementType.LengthShort, new UVL[0])]
        public sealed override double OuterWorkingDepth
        {
            get
            {
                if (this.IsGleasonCAGELink)
                {
                    if (this.GleasonDesign.HasFailed)
                    {
                        return double.NaN;
                    }
                    return ((GleasonMemberDepthResults)this.GleasonDesign.Results.Pinion).WorkingDepth;
                }
                if (this.IsKimosOrGEMS)
                {
                    if (this.Wheel.OHFT == null)
                    {
                        return double.NaN;
                    }
                    return this.Wheel.OHFT.KG;
                }
                if (this.ToothProportionsInputMethod == ToothProportionsInputMethod.DirectDimensionalInput)
                {
                    return this._specifiedOuterWorkingDepth;
                }
                // The working depth is the whole depth less the clearance, e.g. 9.44 − 0.94 = 8.5.
                double num = this.OuterWholeDepth - this.Clearance;
                return num;
            }
            set
            {
                this._specifiedOuterWorkingDepth = value;
                this.AWRT();
            }
        }

        [ReportProperty("Mean Working Depth", "h", MeasurementType.LengthShort, new UVL[0])]
        public override double MeanWorkingDepth
        {
            // Imported designs add the pinion and wheel KT values; native designs add the two mean
            // addenda.
            get
            {
                if (this.IsKimosOrGEMS)
                {
                    if (this.HTL == null)
                    {
                        return double.NaN;
                    }
                    return this.Pinion.OHFT.KT + this.Wheel.OHFT.KT;
                }
                double num = this.PinionMeanAddendum + this.WheelMeanAddendum;
                return num;
            }
        }

        [ReportProperty("Mean Whole Depth", "h<sub>m</sub>", MeasurementType.LengthShort, new UVL[0])]
        public double MeanWholeDepth
        {
            get
            {
                if (this.IsKimosOrGEMS)
                {
                    if (this.HTL == null)
                    {
                        return double.NaN;
                    }
                    return this.Wheel.OHFT.KT + this.Wheel.OHFT.XT;
                }
                double num = this.MeanWorkingDepth + this.Clearance;
                return num;
            }
        }

        /// <summary>
        /// Takes atan of the dedendum over the cone distance at the base section: mean values and
        /// Rm for the mean-section method, outer values and Ro otherwise. For example, 3.24 over
        /// 100 gives about 1.86°.
        /// </summary>
        public virtual double StandardPinionDedendumAngle
        {
            get
            {
                double num;
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    num = Math.Atan(this.PinionMeanDedendumBasic / this.MeanConeDistance);
                }
                else
                {
                    num = Math.Atan(this.PinionOuterDedendumBasic / this.OuterConeDistance);
                }
                return num;
            }
        }

        public virtual double StandardWheelDedendumAngle
        {
            get
            {
                double num;
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    num = Math.Atan(this.WheelMeanDedendumBasic / this.MeanConeDistance);
                }
                else
                {
                    num = Math.Atan(this.WheelOuterDedendumBasic / this.OuterConeDistance);
                }
                return num;
            }
        }

        public double WheelStandardDedendumAngle
        {
            get
            {
                return this.StandardWheelDedendumAngle;
            }
        }

        public double PinionStandardDedendumAngle
        {
            get
            {
                return this.StandardPinionDedendumAngle;
            }
        }

        /// <summary>
        /// Used as the Standard taper sum, as the base of the tilted root line sum, and in the
        /// crown gear spiral term.
        /// </summary>
        public double StandardSumOfDedendumAngles
        {
            get
            {
                return this.StandardPinionDedendumAngle + this.StandardWheelDedendumAngle;
            }
        }

        /// <summary>
        /// The basic values form two chains that must not loop. At the mean section,
        /// MeanWorkingDepthBasic from k1 is the base: the wheel addendum is c1 times it, the pinion
        /// addendum the rest, the clearance k2 times it, each dedendum the whole depth less the
        /// addendum, and outer values add ½b·tan of a standard dedendum angle. Otherwise outer
        /// values from GBO are the base, and mean values subtract the same term.
        /// </summary>
        private double PinionMeanAddendumBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.MeanWorkingDepthBasic - this.WheelMeanAddendumBasic;
                }
                return this.PinionOuterAddendumBasic - 0.5 * this.Wheel.FaceWidth * Math.Tan(this.StandardWheelDedendumAngle);
            }
        }

        private double PinionMeanDedendumBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.MeanWholeDepthBasic - this.PinionMeanAddendumBasic;
                }
                return this.PinionOuterDedendumBasic - 0.5 * this.Wheel.FaceWidth * Math.Tan(this.StandardPinionDedendumAngle);
            }
        }

        /// <summary>
        /// Mean-section example: k1 2, GBO 5, ψ 0 and Rm/Ro 0.85 give a working depth of 8.5; c1
        /// 0.2825 then gives a wheel addendum of 2.40125, leaving 6.09875 for the pinion.
        /// </summary>
        public double WheelMeanAddendumBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.MeanAddendumFactor * this.MeanWorkingDepthBasic;
                }
                return this.WheelOuterAddendumBasic - 0.5 * this.Wheel.FaceWidth * Math.Tan(this.StandardPinionDedendumAngle);
            }
        }

        public double WheelMeanDedendumBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.MeanWholeDepthBasic - this.WheelMeanAddendumBasic;
                }
                return this.WheelOuterDedendumBasic - 0.5 * this.Wheel.FaceWidth * Math.Tan(this.StandardWheelDedendumAngle);
            }
        }

        public double PinionOuterAddendumBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.PinionMeanAddendumBasic + 0.5 * this.Wheel.FaceWidth * Math.Tan(this.WheelStandardDedendumAngle);
                }
                return this.OuterWorkingDepthBasic - this.WheelOuterAddendumBasic;
            }
        }

        public double PinionOuterDedendumBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.PinionMeanDedendumBasic + 0.5 * this.Wheel.FaceWidth * Math.Tan(this.StandardPinionDedendumAngle);
                }
                return this.OuterWholeDepthBasic - this.PinionOuterAddendumBasic;
            }
        }

        /// <summary>
        /// Outer-section example with GBO 5, hk* 1.7, ht* 1.888 and multiplier 0.46: wheel addendum
        /// 2.3, working depth 8.5, pinion addendum 6.2, whole depth 9.44, dedenda 7.14 and 3.24,
        /// clearance 0.94.
        /// </summary>
        public double WheelOuterAddendumBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.WheelMeanAddendumBasic + 0.5 * this.Wheel.FaceWidth * Math.Tan(this.PinionStandardDedendumAngle);
                }
                // Under direct input, the outer wheel addendum comes from OuterWheelAddendum,
                // which returns the specified field.
                if (this.ToothProportionsInputMethod == ToothProportionsInputMethod.DirectDimensionalInput)
                {
                    return this.OuterWheelAddendum;
                }
                return this.WheelAddendumMultiplier * this.GBO;
            }
        }

        public double WheelOuterDedendumBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.WheelMeanDedendumBasic + 0.5 * this.Wheel.FaceWidth * Math.Tan(this.StandardWheelDedendumAngle);
                }
                return this.OuterWholeDepthBasic - this.WheelOuterAddendumBasic;
            }
        }

        public double MeanWorkingDepthBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.MeanDepthFactor * this.GBO * Math.Cos(this.SpiralAngle) * this.MeanConeDistance / this.OuterConeDistance;
                }
                return this.PinionMeanAddendumBasic + this.WheelMeanAddendumBasic;
            }
        }

        public double OuterWorkingDepthBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.PinionOuterAddendumBasic + this.WheelOuterAddendumBasic;
                }
                // Gleason link and direct input take the outer working depth property instead of a
                // factor.
                if (this.IsGleasonCAGELink || this.ToothProportionsInputMethod == ToothProportionsInputMethod.DirectDimensionalInput)
                {
                    return this.OuterWorkingDepth;
                }
                return this.WorkingDepthFactor * this.GBO;
            }
        }

        public double ClearanceBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.MeanClearanceFactor * this.MeanWorkingDepthBasic;
                }
                return this.OuterWholeDepthBasic - this.OuterWorkingDepthBasic;
            }
        }

        public double MeanWholeDepthBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.MeanWorkingDepthBasic + this.ClearanceBasic;
                }
                return this.PinionMeanAddendumBasic + this.WheelMeanAddendumBasic;
            }
        }

        public double OuterWholeDepthBasic
        {
            get
            {
                if (this.ToothProportionsSpecifiedAtMeanSection)
                {
                    return this.PinionOuterAddendumBasic + this.PinionOuterDedendumBasic;
                }
                // The whole depth comes from the factor, plus AdditionalOuterWholeDepth only under
                // old Gleason factors.
                if (this.IsGleasonCAGELink || this.ToothProportionsInputMethod == ToothProportionsInputMethod.DirectDimensionalInput)
                {
                    return this.OuterWholeDepth;
                }
                double num = this.WholeDepthFactor * this.GBO;
                if (this.ToothProportionsInputMethod == ToothProportionsInputMethod.OldGleasonFactors && this.AdditionalOuterWholeDepth != 0.0)
                {
                    num += this.AdditionalOuterWholeDepth;
                }
                return num;
            }
        }

        public virtual GleasonCALLEMEXLink.ToothTaper ToothTaperForGleason()
        {
            return this.ToothTaperForGleason(this.ToothTaper);
        }

        /// <summary>
        /// Maps the taper to the link's enum. Standard becomes TaperedAddendumAndDedendum unless
        /// old Gleason factors are used, and the tilted root line splits by tilt side. An unmatched
        /// value falls back to Standard.
        /// </summary>
        public GleasonCALLEMEXLink.ToothTaper ToothTaperForGleason(SpiralBevelToothTaper taper)
        {
            switch (taper)
            {
                case SpiralBevelToothTaper.Duplex:
                    return GleasonCALLEMEXLink.ToothTaper.Duplex;

                case SpiralBevelToothTaper.Standard:
                    if (this.ToothProportionsInputMethod == ToothProportionsInputMethod.OldGleasonFactors)
                    {
                        return GleasonCALLEMEXLink.ToothTaper.Standard;
                    }
                    return GleasonCALLEMEXLink.ToothTaper.TaperedAddendumAndDedendum;

                case SpiralBevelToothTaper.TiltedRootLine:
                    if (this.IsTiltedAboutMeanPoint)
                    {
                        return GleasonCALLEMEXLink.ToothTaper.TiltedRootLineAboutMeanPoint;
                    }
                    return GleasonCALLEMEXLink.ToothTaper.TiltedRootLineAboutLargeEnd;

                case SpiralBevelToothTaper.UserSpecified:
                    return GleasonCALLEMEXLink.ToothTaper.UserSpecified;

                default:
                    return GleasonCALLEMEXLink.ToothTaper.Standard;
            }
        }

        /// <summary>
        /// Clears the cached link design, then builds a new one from an embedded template: the
        /// zerol template for AGMAGleasonZerolBevelGearSetDesign and the spiral one otherwise. It
        /// copies taper, thickness method, cutter, proportions and tooth data into the new design
        /// and passes it to ApplyGleasonDesign at the end.
        /// </summary>
        public override void UpdateGleasonDesign()
        {
            this._cachedGleasonDesign = null;
            string template;
            if (this is AGMAGleasonZerolBevelGearSetDesign)
            {
                template = EmbeddedResources.ReadText(CallemexAssembly.GleasonCALLEMEXLink, "CALLEMEX.GleasonCALLEMEXLink.Templates", "Zerol.json");
            }
            else
            {
                template = EmbeddedResources.ReadText(CallemexAssembly.GleasonCALLEMEXLink, "CALLEMEX.GleasonCALLEMEXLink.Templates", "Spiral.json");
            }
            GleasonSpiralBevelDesign design = new GleasonSpiralBevelDesign(template, true, true);
            design.SpiralAngle = this.SpiralAngle;
            design.ToothTaper = this.ToothTaperForGleason();
            // A user-specified taper with a non-zero dedendum angle, or face hobbing, sends
            // explicit dimensions and angles. For face hobbing nothing below rewrites them. For
            // face milling under direct input or old Gleason factors, the Dimensions branch writes
            // them again.
            if ((this.ToothTaper == SpiralBevelToothTaper.UserSpecified && (this.PinionDedendumAngle != 0.0 || this.WheelDedendumAngle != 0.0)) || this.ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceHobbing)
            {
                design.OuterWorkingDepth = this.OuterWorkingDepth;
                design.OuterWheelAddendum = this.OuterWheelAddendum;
                design.OuterWholeDepth = this.OuterWholeDepth;
                design.WholeDepth = this.OuterWholeDepth;
                design.PinionDedendumAngle = this.PinionDedendumAngle;
                design.WheelDedendumAngle = this.WheelDedendumAngle;
                design.WheelDedendumAngleInput = this.WheelDedendumAngle;
                design.PinionDedendumAngleInput = this.PinionDedendumAngle;
                design.PinionFaceAngleChange = 0.0;
                design.WheelFaceAngleChange = 0.0;
                design.PinionRootAngleChange = 0.0;
                design.WheelRootAngleChange = 0.0;
            }
            switch (this.ToothThicknessSpecificationMethod)
            {
                case ToothThicknessSpecificationMethod.WheelFinishCutterPointWidth:
                    design.StrengthCalculationMethod = GleasonCALLEMEXLink.StrengthProportionsCalculationMethod.WheelFinishCutterPointWidth;
                    design.WheelCutterPointWidth = this.WheelFinishCutterPointWidth;
                    break;

                // The circular thickness factor method is sent as a cutter point width for face
                // milling and as a mean slot width otherwise; both take
                // WheelFinishCutterPointWidth.
                case ToothThicknessSpecificationMethod.CircularThicknessFactor:
                    if (this.ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceMilling)
                    {
                        design.StrengthCalculationMethod = GleasonCALLEMEXLink.StrengthProportionsCalculationMethod.WheelFinishCutterPointWidth;
                        design.WheelCutterPointWidth = this.WheelFinishCutterPointWidth;
                    }
                    else
                    {
                        design.StrengthCalculationMethod = GleasonCALLEMEXLink.StrengthProportionsCalculationMethod.WheelMeanSlotWidth;
                        design.WheelMeanSlotWidth = this.WheelFinishCutterPointWidth;
                    }
                    break;

                case ToothThicknessSpecificationMethod.WheelMeanSlotWidth:
                    design.StrengthCalculationMethod = GleasonCALLEMEXLink.StrengthProportionsCalculationMethod.WheelMeanSlotWidth;
                    design.WheelMeanSlotWidth = this.WheelFinishCutterPointWidth;
                    break;

                // EqualLife and EqualStress send only the method, with no thickness value.
                case ToothThicknessSpecificationMethod.EqualLife:
                    design.StrengthCalculationMethod = GleasonCALLEMEXLink.StrengthProportionsCalculationMethod.EqualLife;
                    break;

                case ToothThicknessSpecificationMethod.EqualStress:
                    design.StrengthCalculationMethod = GleasonCALLEMEXLink.StrengthProportionsCalculationMethod.EqualStress;
                    break;

                case ToothThicknessSpecificationMethod.PinionMeanTransverseCircularThickness:
                    design.StrengthCalculationMethod = GleasonCALLEMEXLink.StrengthProportionsCalculationMethod.PinionThickness;
                    design.PinionThickness = this.PinionMeanTransverseCircularThickness;
                    break;

                case ToothThicknessSpecificationMethod.PinionOuterTransverseCircularThickness:
                    design.StrengthCalculationMethod = GleasonCALLEMEXLink.StrengthProportionsCalculationMethod.PinionThickness;
                    design.PinionThickness = this.PinionOuterTransverseCircularThickness;
                    break;

                case ToothThicknessSpecificationMethod.StrengthFactor:
                    design.StrengthCalculationMethod = GleasonCALLEMEXLink.StrengthProportionsCalculationMethod.StrengthFactor;
                    design.StrengthFactor = this.StrengthFactor;
                    break;
            }
            design.CutterRadius = this.CutterRadius;
            design.CutterMethod = this.ManufacturingMethod;
            if (this.ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceMilling)
            {
                design.CutterType = GleasonCALLEMEXLink.CutterType.FaceMilling;
            }
            else
            {
                design.CutterType = GleasonCALLEMEXLink.CutterType.FaceHobbing;
            }
            design.ApplyCutterDefaults();
            design.DesignName = this.Name;
            design.ManufacturingProcess = this.Wheel.ManufactureMethod == ConicalManufactureMethods.GeneratingTilt ? GleasonCALLEMEXLink.GearMemberManufacturingProcess.TiltGenerated : GleasonCALLEMEXLink.GearMemberManufacturingProcess.Standard;
            design.ShaftAngle = this.Meshes[0].DWET;
            design.PinionOffset = this.Meshes[0].PinionOffset;
            design.OuterTransverseModule = this.GBO;
            design.NormalBacklash = this.Meshes[0].NormalBacklash;
            // Zeroed again after ApplyCutterDefaults, so both face angle changes are sent as 0 on
            // every path.
            design.PinionFaceAngleChange = 0.0;
            design.WheelFaceAngleChange = 0.0;
            design.RotationalDirection = GleasonCALLEMEXLink.RotationalDirection.Both;
            design.Pinion.IsActive = true;
            design.Wheel.IsActive = true;
            if (this.ManufacturingMethod == GleasonCALLEMEXLink.CutterMethod.FaceHobbing)
            {
                design.ToothProportionsMethod = GleasonCALLEMEXLink.ToothProportionsSpecificationMethods.Dimensions;
            }
            else
            {
                switch (this.ToothProportionsInputMethod)
                {
                    case ToothProportionsInputMethod.DirectDimensionalInput:
                    case ToothProportionsInputMethod.OldGleasonFactors:
                        design.ToothProportionsMethod = GleasonCALLEMEXLink.ToothProportionsSpecificationMethods.Dimensions;
                        // With recommended proportions, each dimension is sent as 0.0 instead of
                        // the computed value.
                        design.OuterWorkingDepth = this.UseRecommendedToothProportions ? 0.0 : this.OuterWorkingDepth;
                        design.OuterWheelAddendum = this.UseRecommendedToothProportions ? 0.0 : this.OuterWheelAddendum;
                        design.OuterWholeDepth = this.UseRecommendedToothProportions ? 0.0 : this.OuterWholeDepth;
                        design.WholeDepth = this.UseRecommendedToothProportions ? 0.0 : this.OuterWholeDepth;
                        design.PinionDedendumAngle = this.UseRecommendedToothProportions ? 0.0 : this.PinionDedendumAngle;
                        design.WheelDedendumAngle = this.UseRecommendedToothProportions ? 0.0 : this.WheelDedendumAngle;
                        design.WheelDedendumAngleInput = this.UseRecommendedToothProportions ? 0.0 : this.WheelDedendumAngle;
                        design.PinionDedendumAngleInput = this.UseRecommendedToothProportions ? 0.0 : this.PinionDedendumAngle;
                        design.PinionRootAngleChange = 0.0;
                        design.WheelRootAngleChange = 0.0;
                        break;

                    case ToothProportionsInputMethod.AddendumAndDepthFactors:
                        design.ToothProportionsMethod = GleasonCALLEMEXLink.ToothProportionsSpecificationMethods.Factors;
                        break;
                }
            }
            design.MeanAddendumFactor = this.MeanAddendumFactor;
            design.MeanDepthFactor = this.MeanDepthFactor;
            design.SpiralHand = this.HandOfSpiral == Hand.Left ? GleasonCALLEMEXLink.SpiralHand.Left : GleasonCALLEMEXLink.SpiralHand.Right;
            design.PinionFaceWidth = this.Pinions[0].FaceWidth;
            design.WheelFaceWidth = this.Wheel.FaceWidth;
            design.Pinion.NumberOfTeeth = this.Pinions[0].NumberOfTeeth;
            design.Wheel.NumberOfTeeth = this.Wheel.NumberOfTeeth;
            // All four flank pressure angles equal PressureAngle, and the total is twice it, e.g.
            // 20° gives 40°.
            design.TotalPressureAngle = 2.0 * this.PressureAngle;
            design.PressureAngle = this.PressureAngle;
            design.Pinion.PressureAngles.Drive = this.PressureAngle;
            design.Pinion.PressureAngles.Coast = this.PressureAngle;
            design.Wheel.PressureAngles.Drive = this.PressureAngle;
            design.Wheel.PressureAngles.Coast = this.PressureAngle;
            design.PinionCutterDiameter = this.Pinions[0].Cutter.NominalDiameter;
            design.WheelCutterDiameter = this.Wheel.Cutter.NominalDiameter;
            this.ApplyGleasonDesign(design);
        }

        /// <summary>
        /// All four flank pressure angles are the single PressureAngle, including NaN for a failed
        /// link or a missing import.
        /// </summary>
        public override double PinionDrivePressureAngle
        {
            get
            {
                return this.PressureAngle;
            }
        }

        public override double PinionCoastPressureAngle
        {
            get
            {
                return this.PressureAngle;
            }
        }

        public override double WheelDrivePressureAngle
        {
            get
            {
                return this.PressureAngle;
            }
        }

        public override double WheelCoastPressureAngle
        {
            get
            {
                return this.PressureAngle;
            }
        }

        /// <summary>
        /// The base gets the first chance; only ToothThicknessSpecificationMethodSelection is
        /// handled here, and any other property throws. The old ideal factor and selection are read
        /// before the new selection is applied and the new ones after, so the change records both
        /// sides.
        /// </summary>
        public override UndoableChange CreateUndoAction(PropertyChange change, object newValue)
        {
            UndoableChange undoAction = base.CreateUndoAction(change, newValue);
            if (undoAction != null)
            {
                return undoAction;
            }
            if (change.Property.Name == PropertyNames.NameOf((IReportable)this, (Expression<GXL>)(() => this.ToothThicknessSpecificationMethodSelection)))
            {
                Overridable<double> oldCircularThicknessFactor = this.IdealCircularThicknessFactor;
                EnumWithSelectedValue<ToothThicknessSpecificationMethod> oldMethod = this.ToothThicknessSpecificationMethodSelection;
                this.ToothThicknessSpecificationMethodSelection = (EnumWithSelectedValue<ToothThicknessSpecificationMethod>)newValue;
                return new ToothThicknessSpecificationMethodChange(new UndoContext(change, ""), oldMethod, this.ToothThicknessSpecificationMethodSelection, oldCircularThicknessFactor, this.IdealCircularThicknessFactor);
            }
            throw new InvalidOperationException("The property " + change.Property.Name + " is not undoable.");
        }

        /// <summary>
        /// Averages the pinion pitch angle over the meshes; with no meshes the division is 0/0 and
        /// gives NaN.
        /// </summary>
        private double CalculateAveragePinionPitchAngle()
        {
            double num = 0.0;
            foreach (AGMAGleasonConicalGearMeshDesign mesh in this.Meshes)
            {
                num += mesh.Pinion.PitchAngle;
            }
            num /= this.Meshes.Count;
            return num;
        }
    }
}
