/*
 * Rates one flank of a cylindrical gear in a mesh. Geometry is read from the gear's rating
 * properties, and pitches and angles are derived from the module, pressure angle and helix angle.
 * Stresses and the material's fatigue curves become safety factors, damage, reliabilities and
 * permissible stresses. Stresses come from mesh-level results (LTCA or significant contact-pattern
 * values) when those apply, otherwise from the abstract calculations a subclass supplies. Fatigue
 * curves, stresses, safety-factor items and the geometry status report are stored in Cache under
 * string keys, so repeated reads reuse the first result, and the reportable-property lists hide
 * results that do not apply to the current material, operating time or mesh validity.
 */
namespace CALLEMEX {

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;

    using MathUtility;

    using Materials;

    using MastaAPIUtility.UnitsAndMeasurements;

    using Utility.Property;
    using Utility.Translation;
  using CALLEMEX.Gears.Rating.Cylindrical;
  using CommonCylindricalGear = JFG;
  using CylindricalGearRatingCalculationProperties = DLG;
  using CylindricalMesh = TLG;
  using CylindricalGearRatingOutput = BLG;
  using CylindricalGearMaterial = WHD;
  using ApproximateFatigueCurve = XIP;
  using DutyCycle = ZQG;
  using SafetyFactorItem = CIP;
  using FatigueSafetyFactorItem = FXP;
  using ServiceFactors = YJG;
  using DamageSafetyFactorItem = CXP;

  [Description("Cylindrical Gear Single Flank Rating")]
  public abstract partial class CylindricalGearSingleFlankRating : CommonCylindricalGear
  {
    /// <summary>
    /// Material also backs GearMaterial and supplies the fatigue curves, life factors and hardness
    /// flags used below.
    /// </summary>
    public abstract CylindricalGearMaterial Material { get; }
    /// <summary>
    /// Here it is called from FailureProbabilityRange only, when range factors are enabled for the
    /// mode's group or for modes outside the bending and contact groups.
    /// </summary>
    protected abstract double FailureProbability(FailureModes mode);
    /// <summary>
    /// Fallback for BendingStress when neither an LTCA stress nor a significant contact-pattern
    /// stress applies; its result is cached under "CalculatedBendingStress".
    /// </summary>
    protected abstract double CalculatedBendingStress();
    /// <summary>
    /// Fallback for ContactStress when the mesh does not use transverse load factors; cached under
    /// "CalculatedContactStress".
    /// </summary>
    protected abstract double CalculatedContactStress();
    public abstract double ContactStressAt(double input, bool option);
    public abstract double BendingStressAt(double input, bool option);
    public abstract double PermissibleContactStressAt(double input, bool option);
    public abstract double PermissibleBendingStressAt(double input, bool option);
    /// <summary>
    /// The two hardness limits split complex cast-iron materials into the bands checked in
    /// WeldingFacBase.
    /// </summary>
    protected abstract double LowerHardnessLimit { get; }
    protected abstract double UpperHardnessLimit { get; }

    protected CylindricalGearSingleFlankRating(CylindricalGearRatingCalculationProperties properties, CylindricalMesh mesh) : base(properties, mesh)
    {
    }
    /// <summary>
    /// Added as a warning to the geometry status report when rating uses the substitute
    /// manufacturing configuration.
    /// </summary>
    private static readonly TranslatableString0Parameters _geometryDataSourceWarning = "Rough manufacturing configuration is used for rating instead of Finish manufacturing configuration, please see status for more information.";
    /// <summary>
    /// These re-typed accessors cast the base values; an explicit reference cast throws
    /// InvalidCastException if the base holds an object of another type.
    /// </summary>
    public new CylindricalGearRatingCalculationProperties Properties
    {
      get => (CylindricalGearRatingCalculationProperties)base.Properties;
      set => base.Properties = value;
    }
    public new CylindricalMesh Mesh
    {
      get => (CylindricalMesh)base.Mesh;
      set => base.Mesh = value;
    }
    public new CylindricalGearRatingOutput Output
    {
      get => (CylindricalGearRatingOutput)base.Output;
      set => base.Output = value;
    }
    /// <summary>
    /// Drive or driven is decided by comparing this gear's properties with those the output records
    /// for each role; the stress source, LTCA stress and bending stress below all branch on it.
    /// </summary>
    public bool IsDrive => Properties == Output.DriveGear;
    public bool IsDriven => Properties == Output.DrivenGear;
    [MastaProperty("Metal/Plastic")]
    public MetalPlasticType MetalPlastic => Properties.MetalPlastic;
    public bool HasComplexMaterial => Properties.HasComplexMaterial;
    bool hasPlasticConstant => Properties.IsPlasticConstant;
    public double Zs => Properties.Zs;
    [MastaProperty("Normal Pressure Angle", "&alpha;<sub>n</sub>", MeasurementType.Angle)]
    public double NormalPressureAngle => Properties.NormalPressureAngle;
    [MastaProperty("Helix Angle", MeasurementType.Angle)]
    public double HelixAngle => Properties.HelixAngle;
    public double FaceWidth => Properties.FaceWidth;
    public double ReferenceDiameter => Properties.ReferenceDiameter;
    public double StrengthFaceWidth => Properties.StrengthFaceWidth;
    public double PinionFaceWidth => Properties.PinionFaceWidth;
    public double EffectiveFaceWidth => Properties.EffectiveFaceWidth;
    [MastaProperty("Pitch Diameter", "d<sub>w</sub>", MeasurementType.LengthShort)]
    public double PitchDiameter => Properties.PitchDiameter;
    public double PitchRadius => PitchDiameter / 2.0;
    public double WheelPitchDiameter => Properties.WheelPitchDiameter;
    public double TipFormDiameter => Properties.TipFormDiameter;
    public double TipDiameter => Properties.TipDiameter;
    [MastaProperty("Tip Relief", "C<sub>a</sub>", MeasurementType.LengthVeryShort)]
    public double TipRelief => Properties.TipRelief;
    [MastaProperty("Root Relief", "C<sub>f</sub>", MeasurementType.LengthVeryShort)]
    public double RootRelief => Properties.RootRelief;
    public double RootDiameter => Properties.RootDiameter;
    [MastaProperty("Base Diameter", "d<sub>b</sub>", MeasurementType.LengthShort)]
    public double BaseDiameter => ReferenceDiameter * Math.Cos(TransversePressureAngle);
    public bool IsInternal => Properties.IsInternal;
    public bool IsTherminallyStressed => Properties.IsTherminallyStressed;
    public double NonStandardBarSize => Properties.NonStandardBarSize;
    public double InterferenceFitBoreDiameter => Properties.InterferenceFitBoreDiameter;
    [MastaProperty("Rim Thickness", MeasurementType.LengthShort)]
    public double RimThickness => Properties.RimThickness;
    public double RimThicknessTo(double diameter) => CylindricalMethods.RimThicknessTo(Properties, diameter);
    [MastaProperty("Tooth Root Chord At Critical Section", "S<sub>Fn</sub>", MeasurementType.LengthShort)]
    public virtual double RootFilletWidthSection
    {
      get
      {
        return Properties.RootFilletWidthSection;
      }
    }
    [MastaProperty("Bending Moment Arm", "h<sub>Fe</sub>", MeasurementType.LengthShort)]
    public virtual double ArmBending
    {
      get
      {
        return Properties.ArmBending;
      }
    }
    [MastaProperty("Root Fillet Radius", "&rho;<sub>F</sub>", MeasurementType.LengthShort)]
    public virtual double RootFilletRadius
    {
      get
      {
        return Properties.RootFilletRadius;
      }
    }
    /// <summary>
    /// Root chord at the critical section in normal modules, e.g. 4.2 at module 2 gives 2.1.
    /// </summary>
    public double Sf0w
    {
      get
      {
        return RootFilletWidthSection / NormalModule;
      }
    }
    /// <summary>
    /// Bending moment arm in normal modules; a zero module gives an infinite or NaN value.
    /// </summary>
    public double hf0w
    {
      get
      {
        return ArmBending / NormalModule;
      }
    }
    [MastaProperty("Flank Roughness (Rz)", "R<sub>z</sub>", MeasurementType.LengthVeryShort)]
    public double FlankRoughness
    {
      get
      {
        return Properties.FlankRoughness;
      }
    }
    [MastaProperty("Fillet Roughness (Rz)", "R<sub>z</sub>", MeasurementType.LengthVeryShort)]
    public double FilletRoughness
    {
      get
      {
        return Properties.FilletRoughness;
      }
    }
    [MastaProperty("Tooth Passing Speed", "n", MeasurementType.AngularVelocity)]
    public override double ToothPassingSpeed
    {
      get
      {
        return base.ToothPassingSpeed;
      }
    }
    [MastaProperty("Gear Rotation Speed", MeasurementType.AngularVelocity)]
    public double InputSpeed
    {
      get
      {
        return Properties.RotationSpeed;
      }
    }
    public double FormDiameter
    {
      get
      {
        return Properties.FormDiameter;
      }
    }
    public override GearMaterial GearMaterial
    {
      get
      {
        return Material;
      }
    }
    [MastaProperty("Normal Module", "m<sub>n</sub>", MeasurementType.LengthShort)]
    public double NormalModule
    {
      get
      {
        return Properties.NormalModule;
      }
    }
    public double HelixAngleSign
    {
      get
      {
        // Internal gears take -1 and external gears +1.
        return IsInternal ? -1 : 1;
      }
    }
    public double BasePitchRadius
    {
      get
      {
        return 0.5 * BaseDiameter;
      }
    }
    [MastaProperty("Transverse Pressure Angle", "&alpha;<sub>t</sub>", MeasurementType.Angle)]
    public double TransversePressureAngle
    {
      get
      {
        // Converts the normal pressure angle to the transverse plane: alpha_n = 20 and beta = 30
        // degrees give tan 20 / cos 30 = 0.3640 / 0.8660 = 0.4203, about 22.8 degrees; at beta = 0
        // it equals alpha_n.
        return Math.Atan(Math.Tan(NormalPressureAngle) / Math.Cos(HelixAngle));
      }
    }
    public double LeadAngle
    {
      get
      {
        return Math.Abs(Zs);
      }
    }
    [MastaProperty("Base Helix Angle", "&beta;<sub>b</sub>", MeasurementType.Angle)]
    public double BaseHelixAngle
    {
      get
      {
        return CGM.MT(HelixAngle, NormalPressureAngle);
      }
    }
    [MastaProperty("Base Transverse Pitch", "p<sub>bt</sub>", MeasurementType.LengthShort)]
    public double BaseTransversePitch
    {
      get
      {
        // Pi times the normal module over cos beta, times cos alpha_t, giving the base pitch
        // measured in the transverse plane.
        return MathConstants.Pi * NormalModule * Math.Cos(TransversePressureAngle) / Math.Cos(HelixAngle);
      }
    }
    [MastaProperty("Normal Base Pitch", "p<sub>bn</sub>", MeasurementType.LengthShort)]
    public double BasePitch
    {
      get
      {
        // e.g. m_n = 2 and alpha_n = 20 degrees give pi * 2 * 0.9397, about 5.90.
        return MathConstants.Pi * NormalModule * Math.Cos(NormalPressureAngle);
      }
    }
    public double NormalToBase
    {
      get
      {
        // Half the difference of the tip and root diameters, the radial depth from the root circle
        // to the tip circle; e.g. 104 and 95 give 4.5.
        return 0.5 * (TipDiameter - RootDiameter);
      }
    }
    [MastaProperty("Angular Velocity", "&omega;", MeasurementType.AngularVelocity)]
    public double AngularVelocity
    {
      get
      {
        // Returns the tooth passing speed unchanged, with no unit conversion.
        return ToothPassingSpeed;
      }
    }
    public double HalfReferenceDiameterOverModule
    {
      get
      {
        return 0.5 * ReferenceDiameter / NormalModule;
      }
    }
    /// <summary>
    /// Wear divides permissible by averaged wear. Fatigue modes divide a limit stress by the cached
    /// stress from StressFor. Static modes divide AllowableStress, which is NaN for complex or
    /// plastic gears. Every other mode gives NaN.
    /// </summary>
    public override double FailureMargin(FailureModes mode)
    {
      if (mode == FailureModes.Wear)
      {
        return PermissibleLinearWear / AveragedLinerWear;
      }
      double d = StressFor(mode);
      if (mode == FailureModes.ToothContact || mode == FailureModes.ToothRootBendingFatigue)
      {
        if (!HasComplexMaterial)
        {
          // For non-complex materials the plastic output types cannot be rated from a fatigue
          // curve, so NaN is returned before any curve is requested.
          if (Output is MachinedPlasticGear || Output is InjectionMoldedPlasticGear)
            return double.NaN;
          var time = FailureTimeData(mode);
          // The limit is read off the mode's cached fatigue curve at LimitNumberOfCycles; e.g. a
          // limit of 1500 against a stress of 1200 gives 1.25.
          return time.StressAtCycles(LimitNumberOfCycles) / d;
        }
        else
        {
          // With complex material, a constant-plastic gear with neither contact fatigue nor static
          // contact data gets an infinite contact margin. The first else pairs with the inner if,
          // and the last else covers bending fatigue.
          if (mode == FailureModes.ToothContact)
            if (hasPlasticConstant && !Material.HasContactFatigueData && !Material.HasContactStaticData)
              return double.PositiveInfinity;
            else return PittingStressLimit / d;
          else return BendingStressLimit / d;
        }
      }
      if (mode == FailureModes.ToothContactStatic || mode == FailureModes.ToothRootBendingStatic)
        return AllowableStress(mode) / d;
      return double.NaN;
    }
    public override double AllowableStress(FailureModes mode)
    {
      // Complex materials and both plastic output types have no allowable stress here, which also
      // makes their static margins NaN.
      if (HasComplexMaterial || Output is InjectionMoldedPlasticGear || Output is MachinedPlasticGear)
        return double.NaN;
      // Static modes take the curve's static stress; fatigue and other modes fall through to the
      // base.
      if (mode == FailureModes.ToothContactStatic || mode == FailureModes.ToothRootBendingStatic)
        return FailureTimeData(mode).StaticStress;
      return base.AllowableStress(mode);
    }
    [MastaProperty("Contact Safety Factor for Fatigue", "S<sub>H</sub>", MeasurementType.SafetyFactor)]
    public double ContactSafetyFactor
    {
      get
      {
        return FailureMargin(FailureModes.ToothContact);
      }
    }
    [MastaProperty("Bending Safety Factor for Fatigue", "S<sub>F</sub>", MeasurementType.SafetyFactor), Category("Bending")]
    public double BendingSafetyFactor
    {
      get
      {
        return FailureMargin(FailureModes.ToothRootBendingFatigue);
      }
    }
    [MastaProperty("Safety Factor (Wear)", "S<sub>W</sub>", MeasurementType.SafetyFactor)]
    public double WSValue
    {
      get
      {
        return FailureMargin(FailureModes.Wear);
      }
    }
    [Description("The gear reliability rating method according to ISO and DIN are based on the AGMA rating method with 1% failure rate.")]
    [MastaProperty("Reliability (Contact)", MeasurementType.Percentage, MeasurementUnit.Percent, StringToDisplayIfNaN = "Not Rateable")]
    public double FatigueReliabilityCurveHFL
    {
      get
      {
        // Reliability is evaluated from the contact fatigue safety factor.
        return RideReliability(FailureModes.ToothContact, ContactSafetyFactor);
      }
    }
    [Description("The gear reliability rating method according to ISO and DIN are based on the AGMA rating method with 1% failure rate.")]
    [Category("Bending")]
    [MastaProperty("Reliability (Bending)", MeasurementType.Percentage, MeasurementUnit.Percent, StringToDisplayIfNaN = "Not Rateable")]
    public double FatigueReliabilityCurveHFT
    {
      get
      {
        return RideReliability(FailureModes.ToothRootBendingFatigue, BendingSafetyFactor);
      }
    }
    public override double RideReliability(FailureModes mode, double safetyfactor)
    {
      // Same exclusion as AllowableStress: NaN for complex material or either plastic output type.
      if (HasComplexMaterial || Output is MachinedPlasticGear || Output is InjectionMoldedPlasticGear)
        return double.NaN;
      return base.RideReliability(mode, safetyfactor);
    }
    public sealed override ApproximateFatigueCurve FailureTimeData(FailureModes mode)
    {
      // Throws before any caching for modes outside FatigueCurveModes, so callers such as Damage
      // and the stress limits pass the ArgumentException on.
      if (!FailureModeGroups.FatigueCurveModes.Contains(mode))
        throw new ArgumentException("This is not valid for plastic gears.");
      // One cache entry per mode value, so the contact and contact-static curves are built and
      // stored separately even though they use the same probability modes.
      string key = "SNCurveFor" + (int)mode;
      ApproximateFatigueCurve func()
      {
        double factor = 1;
        // Bending defaults: the curve spans the bending-fatigue and bending-static probability
        // ranges, and contact modes replace both below.
        FailureModes modeForMin = FailureModes.ToothRootBendingFatigue;
        FailureModes modeForMax = FailureModes.ToothRootBendingStatic;
        switch (mode)
        {
          case FailureModes.ToothContact:
          case FailureModes.ToothContactStatic:
            modeForMin = FailureModes.ToothContact;
            modeForMax = FailureModes.ToothContactStatic;
            break;
          case FailureModes.ToothRootBendingFatigue:
            // Only bending fatigue scales the probability ranges, by the reversed bending factor,
            // whose calculated value is 0.7 for a non-symmetric alloy and 1.0 otherwise; e.g.
            // ranges of 1.0 become 0.7.
            factor = (double)ReversedBendingFactor;
            break;
          case FailureModes.ToothRootBendingStatic:
            break;
          default:
            // A fatigue-curve mode other than the four listed gets a null curve, which is cached
            // like any other result.
            return null;
        }
        var result = Material.FailureTimeData(mode, FailureProbabilityRange(modeForMin) * factor, FailureProbabilityRange(modeForMax) * factor);
        return result;
      }
      return Cache.GetOrAdd<ApproximateFatigueCurve>(key, func);
    }
    public override double Damage(FailureModes mode, bool isWhole = true, double fac = 1)
    {
      // Damage is evaluated on the mode's curve at the current stress times fac over
      // LimitNumberOfCycles; fac lets the damage callback in SafetyFactorItem rescale the stress.
      return FailureTimeData(mode).Damage(StressFor(mode) * fac, LimitNumberOfCycles, isWhole);
    }
    public override SafetyFactorItem SafetyFactorItem(FailureModes mode, DutyCycle duty, bool isApplyFac = true)
    {
      SafetyFactorItem result = null;
      // The key holds the mode and isApplyFac only.
      var key = "SafetyFactorItem: " + mode + " : " + isApplyFac;
      if (!Cache.TryGetValue<SafetyFactorItem>(key, out result))
      {
        // Non-complex materials delegate to the base on every cache miss, and this method does not
        // store that result.
        if (!HasComplexMaterial)
          return base.SafetyFactorItem(mode, duty, isApplyFac);
        bool isfatigue = mode == FailureModes.ToothContact || mode == FailureModes.ToothRootBendingFatigue;
        if (isfatigue)
          result = new FatigueSafetyFactorItem(new DamageSafetyFactorItem.DamageFunction((isWhole, factor) => Damage(mode, isWhole, factor)), EffectiveOperatingTime);
        else
          result = new SafetyFactorItem();
        // Safety, duty and service factors are all filled in before the item is cached.
        result.SafetyFactor = FailureMargin(mode);
        result.DutyFactor = duty.EffectivePowerFor(mode);
        result.ServiceFactor = ServiceFactors.For(duty, mode);
        Cache[key] = result;
      }
      return result;
    }
    protected override double FailureProbabilityForTypicalApplication(FailureModes mode, double safetyFactor)
    {
      // The failure probability falls from 1% at a safety factor of 1 as the factor to the power
      // -11.28413, and one minus it is returned, clamped at 0. A factor of 2 gives about 0.000004
      // and a result near 0.999996; a factor of 0.5 gives about 24.9, which is clamped to 0.
      double prob = 0.01 * Math.Pow(safetyFactor, -11.28413);
      return Math.Max((1 - prob), 0);
    }
    public static double MortarProbability(double safetyFactor)
    {
      // The objective is zero where the curve at p equals the given safety factor. The search
      // covers p from 0 to 100 with both tolerances at 1e-8.
      Func<double, double> curve = p => 0.42718 - Math.Log(p) / 8.4419 - 1.5656 * MathHelper.Root(p) + Math.Pow(p, 0.78063);
      CRN obj = new CRN((x, args) => Math.Abs(curve(x) - safetyFactor));
      YRN solver = new YRN(obj, new DoubleRange(0, 100), 1e-08, 1e-08);
      return solver.FU();
    }
    /// <summary>
    /// Returns 1.0 for a bending or contact mode whose group has no range factors, so the fatigue
    /// curve is built with unscaled probabilities; modes outside both groups always use
    /// FailureProbability.
    /// </summary>
    protected double FailureProbabilityRange(FailureModes mode)
    {
      if (mode == FailureModes.ToothRootBendingFatigue || mode == FailureModes.ToothRootBendingStatic)
      {
        if (!HasRangeFactorsBending)
          return 1.0;
      }
      if (mode == FailureModes.ToothContact || mode == FailureModes.ToothContactStatic)
      {
        if (!HasRangeFactorsContact)
          return 1.0;
      }
      return FailureProbability(mode);
    }
    [MastaProperty("Damage (Contact)", MeasurementType.Damage, StringToDisplayIfNaN = "Not Rateable")]
    public double MaxPhaseDamageContact
    {
      get
      {
        return Damage(FailureModes.ToothContact);
      }
    }
    [MastaProperty("Static Safety Factor (Contact)", "S<sub>H</sub>", MeasurementType.SafetyFactor)]
    public double ContactSafetyFactorS
    {
      get
      {
        return FailureMargin(FailureModes.ToothContactStatic);
      }
    }
    [Category("Bending"), MastaProperty("Damage (Bending)", MeasurementType.Damage, StringToDisplayIfNaN = "Not Rateable")]
    public double BendingPhaseDamage
    {
      get
      {
        return Damage(FailureModes.ToothRootBendingFatigue);
      }
    }
    [MastaProperty("Static Safety Factor (Bending)", "S<sub>F</sub>", MeasurementType.SafetyFactor), Category("Bending")]
    public double BendingSafetyFactorS
    {
      get
      {
        return FailureMargin(FailureModes.ToothRootBendingStatic);
      }
    }
    [MastaProperty("Damage (Wear)", MeasurementType.Damage, StringToDisplayIfNaN = "Not Rateable")]
    public double MaxPhaseDamageWear
    {
      get
      {
        return Damage(FailureModes.Wear);
      }
    }
    [MastaProperty("Thermal Contact Coefficient For Report", "B<sub>M</sub>", MeasurementType.ThermalContactCoefficient, Shorthand = "Thermal Contact Coefficient")]
    public double ThermalContactCoefficient
    {
      get
      {
        return (double)Properties.ThermalContactCoefficient;
      }
    }
    public double GeometryFactorContact(double xmesh)
    {
      // The pinion uses the mesh's end psi value and the wheel the start value at the same mesh
      // position, both scaled by tooth passing speed; a gear that is neither throws.
      if (this == Mesh.Pinion)
        return ToothPassingSpeed * Mesh.PsiEnd(xmesh);
      if (this == Mesh.Wheel)
        return ToothPassingSpeed * Mesh.PsiStart(xmesh);
      throw new InvalidOperationException("This gear does not exist in the gear mesh. ");
    }
    [MastaProperty("Contact Stress Source")]
    public string ContactStressSource
    {
      get
      {
        return CylindricalUtility.PrimarySourceToString(Mesh.Properties.PrimaryContactLimit, Mesh.Properties);
      }
    }
    [MastaProperty("Tooth Root Stress Source")]
    public string RootStressSource
    {
      get
      {
        {
          // The drive gear reports the secondary source and the driven gear the primary source
          // when that significant contact pattern exists; otherwise the mesh's face loading model
          // names the source. CalculateBendingStress picks its stress with the same branching.
          if (IsDrive)
          {
            if (Mesh.Properties.HasSecondarySignificantContactPattern) return Mesh.Properties.SecondaryStressSource;
          }
          else
          {
            if (Mesh.Properties.HasPrimarySignificantContactPattern) return Mesh.Properties.PrimaryStressSource;
          }
        }
        return Mesh.FaceLoadingModel;
      }
    }
    public bool IsDedendumLTCA
    {
      get
      {
        // A case-insensitive match on "ltca" in the source name, gated by the global rating
        // setting.
        return (RatingSettings.Instance.UseLTCAStressesInGearRating && StringMethods.ContainsIgnoringCase(RootStressSource, "ltca"));
      }
    }
    public override double StressFor(FailureModes mode)
    {
      if (mode == FailureModes.ToothContact || mode == FailureModes.ToothContactStatic)
        return ContactStress;
      if (mode == FailureModes.ToothRootBendingFatigue || mode == FailureModes.ToothRootBendingStatic)
        return BendingStress;
      // Any mode other than the four contact and bending modes, wear included, maps to averaged
      // linear wear.
      return AveragedLinerWear;
    }
    [MastaProperty("Pitting Stress Limit", "&sigma;<sub>HG</sub>", MeasurementType.Stress)]
    public virtual double PittingStressLimit
    {
      get
      {
        // The same curve value that FailureMargin uses for non-complex contact, so both read one
        // cached curve.
        double value = FailureTimeData(FailureModes.ToothContact).StressAtCycles(LimitNumberOfCycles);
        return value;
      }
    }
    [MastaProperty("Pitting Stress Limit for Reference Stress", "&sigma;<sub>HG(Ref)</sub>", MeasurementType.Stress)]
    public double PittingStressLimitForRef
    {
      get
      {
        // Evaluated at the material's reference cycle count instead of LimitNumberOfCycles.
        double value = FailureTimeData(FailureModes.ToothContact).StressAtCycles(Material.NCref);
        return value;
      }
    }
    [MastaProperty("Pitting Stress Limit for Static Stress", "&sigma;<sub>HG(Stat)</sub>", MeasurementType.Stress)]
    public double PittingStressLimitForStaticStress
    {
      get
      {
        double value = FailureTimeData(FailureModes.ToothContactStatic).StaticStress;
        return value;
      }
    }
    [MastaProperty("Tooth Root Stress Limit for Static Stress", "&sigma;<sub>FG(Stat)</sub>", MeasurementType.Stress)]
    public double BendingStressLimitForStaticStress
    {
      get
      {
        double value = FailureTimeData(FailureModes.ToothRootBendingStatic).StaticStress;
        return value;
      }
    }
    [MastaProperty("Tooth Root Stress Limit for Reference Stress", "&sigma;<sub>FG(Ref)</sub>", MeasurementType.Stress)]
    public double BendingStressLimitForRef
    {
      get
      {
        double value = FailureTimeData(FailureModes.ToothRootBendingFatigue).StressAtCycles(Material.FXref);
        return value;
      }
    }
    [MastaProperty("Tooth Root Stress Limit", "&sigma;<sub>FG</sub>", MeasurementType.Stress), Category("Bending")]
    public virtual double BendingStressLimit
    {
      get
      {
        double value = FailureTimeData(FailureModes.ToothRootBendingFatigue).StressAtCycles(LimitNumberOfCycles);
        return value;
      }
    }
    public virtual double PermissibleWearStress
    {
      get
      {
        return 0.0;
      }
    }
    [MastaProperty("Tooth Root Stress", "&sigma;<sub>F</sub>", MeasurementType.Stress)]
    public double BendingStress
    {
      get
      {
        // Stored under "CalculatedBendingStress", so CalculateBendingStress runs only when that
        // entry is absent.
        return Cache.GetOrAdd<double>("CalculatedBendingStress", new Func<double>(CalculateBendingStress));
      }
    }

    protected virtual double LTCAStressProperty
    {
      get
      {
        // The driven gear reads the mesh's maximum bending stress, and the drive gear the pinion
        // variant.
        if (!IsDrive)
          return Mesh.Properties.MaxCalculatedBendingStress;
        else
          return Mesh.Properties.MaxCalculatedBendingStress_Pinion;
      }
    }

    [MastaProperty("Calculated Contact Stress", "&sigma;<sub>H</sub>", MeasurementType.Stress)]
    public double ContactStress
    {
      get
      {
        return Cache.GetOrAdd<double>("CalculatedContactStress", new Func<double>(CalculateContactStress));
      }
    }

    [MastaProperty("Permissible Contact Stress", "&sigma;<sub>HP</sub>", MeasurementType.Stress)]
    public virtual double PermissiblePittingStress
    {
      get
      {
        // The limit is divided by the output's minimum factor, e.g. 1500 / 1.25 = 1200; the static
        // and reference variants below divide by the mesh's PittingSFmin instead.
        return PittingStressLimit / MinimumSafetyFactorPitting;
      }
    }
    [MastaProperty("Permissible Contact Stress for Static Stress", "&sigma;<sub>HP(Stat)</sub>", MeasurementType.Stress)]
    public double PermissiblePittingStressS
    {
      get
      {
        return PittingStressLimitForStaticStress / Mesh.Properties.PittingSFmin;
      }
    }
    [MastaProperty("Permissible Contact Stress for Reference Stress", "&sigma;<sub>HP(Ref)</sub>", MeasurementType.Stress)]
    public double PermissiblePittingStressRef
    {
      get
      {
        return PittingStressLimitForRef / Mesh.Properties.PittingSFmin;
      }
    }
    [MastaProperty("Permissible Tooth Root Bending Stress", "&sigma;<sub>FP</sub>", MeasurementType.Stress)]
    public virtual double PermissibleBendingStress
    {
      get
      {
        return BendingStressLimit / MinimumSafetyFactorBending;
      }
    }
    [MastaProperty("Permissible Tooth Root Bending Stress for Static Stress", "&sigma;<sub>FP(Stat)</sub>", MeasurementType.Stress)]
    public double PermissibleBendingStressS
    {
      get
      {
        // The static and reference bending limits use the mesh's BendingSFmin, whereas
        // PermissibleBendingStress uses the output's.
        return BendingStressLimitForStaticStress / Mesh.Properties.BendingSFmin;
      }
    }
    [MastaProperty("Permissible Tooth Root Bending Stress for Reference Stress", "&sigma;<sub>FP(Ref)</sub>", MeasurementType.Stress)]
    public double PermissibleBendingStressRef
    {
      get
      {
        return BendingStressLimitForRef / Mesh.Properties.BendingSFmin;
      }
    }
    [MastaProperty("Permissible Linear Wear", "W<sub>zul</sub>", MeasurementType.LengthShort)]
    public double PermissibleLinearWear
    {
      get
      {
        return Properties.PermissibleLinearWear;
      }
    }
    [MastaProperty("Averaged Linear Wear", "W<sub>m</sub>", MeasurementType.LengthShort)]
    public virtual double AveragedLinerWear
    {
      get
      {
        // The default of 1.0 makes the wear margin equal to the permissible linear wear unless a
        // subclass overrides it.
        return 1.0;
      }
    }
    [MastaProperty("Minimum Factor of Safety (Pitting Fatigue)", MeasurementType.SafetyFactor)]
    public virtual double MinimumSafetyFactorPitting
    {
      get
      {
        return Output.PittingSFmin;
      }
    }
    [MastaProperty("Minimum Factor of Safety (Bending Fatigue)", MeasurementType.SafetyFactor)]
    public virtual double MinimumSafetyFactorBending
    {
      get
      {
        return Output.BendingSFmin;
      }
    }
    [MastaProperty("Allowable Stress Number (Contact)", "&sigma;<sub>H lim</sub>", MeasurementType.Stress)]
    public virtual double ContactAllowableStressNumber
    {
      get
      {
        return Material.SigmaHlim;
      }
    }
    [MastaProperty("Allowable Stress Number (Bending)", "&sigma;<sub>FE</sub>", MeasurementType.Stress)]
    public virtual double BendingAllowableStressNumber
    {
      get
      {
        return Material.SigmaFE;
      }
    }
    [MastaProperty("Nominal Stress Number (Bending)", "&sigma;<sub>F lim</sub>", MeasurementType.Stress)]
    public double BendingStressAllowableStrengthCurveEnd
    {
      get
      {
        return BendingStressAllowableStrengthCurveRemoteEndBase();
      }
    }
    public virtual double BendingStressAllowableStrengthCurveRemoteEndBase()
    {
      return Material.BendingStressAllowableStrengthCurveRemoteEnd;
    }
    [MastaProperty("Reversed Bending Factor", MeasurementType.Number)]
    public Overridable<double> ReversedBendingFactor
    {
      get
      {
        // The calculated value goes onto a clone of the stored overridable, or onto a new one when
        // none is stored, so each read returns a fresh object.
        Overridable<double> value = Properties.ReversedBendingFactor?.Clone() ?? new Overridable<double>();
        value.SetCalculatedValue(CalculatedReversedBendingFactor());
        return value;
      }
    }
    protected virtual double CalculatedReversedBendingFactor()
    {
      if (Properties.NonSymmetricAlloy)
        return 0.7;
      else
        return 1.0;
    }
    [MastaProperty("Life Factor For Contact Stress", "Z<sub>NT</sub>", MeasurementType.Number)]
    public virtual double LifeFactorContact
    {
      get
      {
        return Material.StressLifeFactor(LimitNumberOfCycles, FailureModes.ToothContact);
      }
    }
    public virtual double LifeFactorContactStatic
    {
      get
      {
        // A single cycle gives the static end of the life factor; the Ref variants use the
        // material's reference cycle counts.
        return Material.StressLifeFactor(1.0, FailureModes.ToothContact);
      }
    }
    public virtual double LifeFactorContactRef
    {
      get
      {
        return Material.StressLifeFactor(Material.NCref, FailureModes.ToothContact);
      }
    }
    [MastaProperty("Stress Cycle Factor (Bending)", "Y<sub>N</sub>", MeasurementType.Number, Shorthand = "Stress Cycle Factor")]
    public virtual double StressCycleFactorBending
    {
      get
      {
        return Material.StressLifeFactor(LimitNumberOfCycles, FailureModes.ToothRootBendingFatigue);
      }
    }
    
    public virtual double StressCycleFactorBendingStatic
    {
      get
      {
        return Material.StressLifeFactor(1.0, FailureModes.ToothRootBendingFatigue);
      }
    }
    public virtual double StressCycleFactorBendingRef
    {
      get
      {
        return Material.StressLifeFactor(Material.FXref, FailureModes.ToothRootBendingFatigue);
      }
    }
    [MastaProperty("Size Factor (Contact)", "Z<sub>X</sub>", MeasurementType.Number)]
    public virtual double SizeFactorContact
    {
      get
      {
        return 1.0;
      }
    }

    [MastaProperty("Rim Thickness Factor", "K<sub>B</sub>", MeasurementType.Number)]
    public virtual double RimThicknessFactor
    {
      get
      {
        return 1.0;
      }
    }
    public double WeldingFacBase
    {
      get
      {
        // Checks run in order and the first match wins. Complex cast-iron calculation above the
        // upper hardness gives 0.85. Structural non-cast-iron steel, or complex cast iron above
        // the lower hardness, gives 1.0. Below the lower hardness gives 1.15, remaining cast iron
        // 1.5, anything else 1.0. A hardness exactly at the lower limit skips the 1.0 and 1.15
        // branches and becomes 1.5 if the material is cast iron.
        if (Material.HasComplexCastIronCalc && (Material.ReferenceHardness > UpperHardnessLimit)) return 0.85;
        if ((Material.IsStructuralSteel) && (!Material.IsCastIron) || (Material.HasComplexCastIronCalc && (Material.ReferenceHardness > LowerHardnessLimit))) return 1.0;
        if ((Material.HasComplexCastIronCalc && (Material.ReferenceHardness < LowerHardnessLimit))) return 1.15;
        if ((Material.IsCastIron) || (Material.IsCastIron)) return 1.5;
        return 1.0;
      }
    }
    [Description("Used in MASTA's scuffing rating calculations"), MastaProperty("Welding/Structural Factor", "X<sub>w</sub>", MeasurementType.Number)]
    public Overridable<double> WeldingFac
    {
      get
      {
        // Unlike ReversedBendingFactor, this writes the calculated value into the overridable held
        // by Properties and returns that same instance, so every read updates the stored object.
        Properties.WeldingFac.SetCalculatedValue(WeldingFacBase);
        return Properties.WeldingFac;
      }
    }

    protected override IEnumerable<string> invalidReportablePropertyStrings
    {
      get
      {
        // With an invalid mesh, every reportable property name on this object except Name is
        // marked invalid; otherwise the Bending category is added to the base list when the root
        // fillet radius is NaN.
        if (!Mesh.IsValid)
          return CollectionMethods.Except(MastaPropertyAttribute.PropertyNames(this, false), ReportableProperties.NamesOf(this, () => Name), null);
        return CollectionMethods.ConcatIf(base.invalidReportablePropertyStrings, double.IsNaN(RootFilletRadius), MastaPropertyAttribute.PropertyNames(this, false, "Bending"));
      }
    }

    protected override IEnumerable<Expression<GXL>> invalidReportableProperties
    {
      get
      {
        foreach (var property in base.invalidReportableProperties)
          yield return property;

        // Zero operating time hides fatigue damage, fatigue safety factors and reliabilities; a
        // nonzero time hides the static safety factors instead.
        if (Output.EffectiveOperatingTime == 0)
        {
          yield return () => MaxPhaseDamageContact;
          yield return () => BendingPhaseDamage;
          yield return () => ContactSafetyFactor;
          yield return () => BendingSafetyFactor;
          yield return () => FatigueReliabilityCurveHFT;
          yield return () => FatigueReliabilityCurveHFL;
        }
        else
        {
          yield return () => ContactSafetyFactorS;
          yield return () => BendingSafetyFactorS;
        }

        // Tip relief is hidden whenever a tip relief source is set.
        if (Output.TipReliefSource != TipReliefSource.None)
          yield return () => TipRelief;

        // The status row is shown only when the report has messages.
        if (!DataSourceStatus.HasMessages)
          yield return () => GeometryDataSourceStatus;

        // Complex materials hide the reliabilities, static results, thermal contact coefficient
        // and welding factor, and other materials hide the wear results. Some expressions can
        // therefore be yielded twice, such as the reliabilities at zero operating time.
        if (HasComplexMaterial)
        {
          yield return () => FatigueReliabilityCurveHFL;
          yield return () => FatigueReliabilityCurveHFT;
          yield return () => ContactSafetyFactorS;
          yield return () => BendingSafetyFactorS;
          yield return () => ThermalContactCoefficient;
          yield return () => PittingStressLimitForStaticStress;
          yield return () => BendingStressLimitForStaticStress;
          yield return () => WeldingFac;
        }
        else
        {
          yield return () => AveragedLinerWear;
          yield return () => MaxPhaseDamageWear;
          yield return () => PermissibleLinearWear;
          yield return () => WSValue;
        }

        // The metal/plastic choice is shown only when the pinion or the wheel has complex
        // material.
        if (!(Mesh.Pinion.HasComplexMaterial || Mesh.Wheel.HasComplexMaterial))
        {
          yield return () => MetalPlastic;
        }
      }
    }

    [MastaProperty("Rim Thickness Over Normal Module", MeasurementType.Number)]
    public double RimThicknessOverNormalModule
    {
      get
      {
        return RimThickness / NormalModule;
      }
    }

    public double Psis
    {
      get
      {
        // The angle whose cosine is base over form diameter; a form diameter below the base
        // diameter pushes the ratio above 1, and Math.Acos then returns NaN.
        double value = Math.Acos(BaseDiameter / FormDiameter);
        return value;
      }
    }

    [MastaProperty("Transverse Pitch", "p<sub>t</sub>", MeasurementType.LengthShort), Description("Circular Pitch on reference cylinder")]
    public double TransversePitch
    {
      get
      {
        // Equals pi times TransverseModule, since both use the same CGM.CT call.
        return MathConstants.Pi * CGM.CT(NormalModule, HelixAngle);
      }
    }

    [MastaProperty("Axial Pitch", "p<sub>x</sub>", MeasurementType.LengthShort)]
    public double AxialPitch
    {
      get
      {
        return CGM.XT(1, NormalModule, HelixAngle);
      }
    }

    [MastaProperty("Transverse Module", "m<sub>t</sub>", MeasurementType.LengthShort)]
    public double TransverseModule
    {
      get
      {
        return CGM.CT(NormalModule, HelixAngle);
      }
    }

    [MastaProperty("Normal Pitch", "p<sub>n</sub>", MeasurementType.LengthShort)]
    public double NormalPitch
    {
      get
      {
        return MathConstants.Pi * NormalModule;
      }
    }
    [MastaProperty("Geometry Data Source for Rating")]
    public
  CylindricalGearRatingGeometryDataSource GeometryCalcMode
    {
      get
      {
        return Properties.GeometryCalcMode;
      }
    }

    [JetBrains.Annotations.CanBeNull, MastaProperty("Geometry Data Source Status")]
    public PRE GeometryDataSourceStatus
    {
      get
      {
        // Summarized with an empty first argument and 1; the result can be null per its
        // annotation.
        return DataSourceStatus.Summarize("", 1);
      }
    }
    private StatusReport DataSourceStatus
    {
      get
      {
        // The report is built once and cached, so updateStatus, GeometryDataSourceStatus and the
        // reportable check share one instance.
        return Cache.GetOrAdd
          <StatusReport>
          ("GeometryDataSourceStatus", new Func<StatusReport>(GeometryDataStatus));
      }
    }
    protected override void updateStatus(HAL status)
    {
      base.updateStatus(status);
      // The base status is updated first, then the cached geometry source report is passed to
      // FZRG.
      status.FZRG(DataSourceStatus);
    }

    double CalculateBendingStress()
    {
      // An LTCA root stress takes precedence only for non-complex materials; complex materials go
      // straight to the contact-pattern checks.
      if (!HasComplexMaterial && IsDedendumLTCA)
        return LTCAStressProperty;
      if (IsDrive)
      {
        if (Mesh.Properties.HasSecondarySignificantContactPattern)
          return Mesh.Properties.MaxCalculatedBendingStress_Pinion;
      }
      else if (Mesh.Properties.HasPrimarySignificantContactPattern)
        return Mesh.Properties.MaxCalculatedBendingStress;
      return CalculatedBendingStress();
    }

    double CalculateContactStress()
    {
      // With transverse load factors, the mesh's transverse-load contact stress replaces the
      // subclass calculation.
      if (Mesh.Properties.UseTransverseLoadFactors)
        return Mesh.Properties.CalculatedTransverseLoadConditionContactStress;
      else
        return CalculatedContactStress();
    }

    private StatusReport GeometryDataStatus()
    {
      StatusReport status = new StatusReport("Geometry Data Source Status");

      // Only the substitute manufacturing configuration adds a warning; any other mode gives an
      // empty report.
      if (GeometryCalcMode == CylindricalGearRatingGeometryDataSource.SubstituteManufacturingConfiguration)
        status.AddWarning(_geometryDataSourceWarning);

      return status;
    }
  }
}
