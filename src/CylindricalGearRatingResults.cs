/*
 * Holds the contact, bending, scuffing and friction rating results for one cylindrical gear mesh
 * under one load case. Each rating library property builds a QVG from the mesh, the load case
 * DDGT, QTGT.NFGT and the inputsOutOfDate flag, calls one builder on it, stores the result in
 * Cache under a fixed string key and returns the stored object on later reads.
 * ISORatingForCurrentScuffingFlank picks the library from the plastic flags of the two gears and
 * then from QTGT.XKUT. The friction, efficiency, chart and scuffing temperature members all read
 * that library, passing through GetFrictionObjectForSpecifiedMethod and
 * CalculateMeshCoefficientOfFrictionForSpecifiedSchedule. SetOutOfDateStatusForInputProperties
 * must run before a rebuild for the new flag to reach the libraries.
 */
namespace CALLEMEX
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml;
  using System.Linq.Expressions;
  using System.ComponentModel;
  using MathUtility;
  using Materials;
  using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
  using Gears;
  using Materials.Efficiency;
  using Math = System.Math;
  using Utility.Property;
  using Report = Utility.Report;
  using Utility.Translation;
  using UtilityGUI.Charts;
  using Utility;

  /// <summary>
  /// Represents the results of contact and bending rating a pair of cylindrical gears
  /// </summary>
  [Description("Cylindrical Gear Mesh Rating")]
  public class CylindricalGearRatingResults : JXG
  {
    /// <summary>
    /// Passed to every QVG that the library properties build, and only set by
    /// SetOutOfDateStatusForInputProperties. A library already in Cache keeps the value it was
    /// built with until it is rebuilt.
    /// </summary>
    private bool inputsOutOfDate;

    /// <summary>
    /// Both constructors only forward to JXG, the second one reading from an XmlElement. This class
    /// adds no setup of its own, so inputsOutOfDate starts false.
    /// </summary>
    public CylindricalGearRatingResults(QYU mesh, YLG gearSetRating)
      : base(mesh, gearSetRating)
    {
    }

    public CylindricalGearRatingResults(XmlElement element, QYU mesh, YLG gearSetRating)
      : base(element, mesh, gearSetRating)
    {
    }

    public static readonly TranslatableString0Parameters scuffingReportPrefix = "Cylindrical Gear Mesh Rating Scuffing Report";

    public static readonly TranslatableString0Parameters microPittingMeshPointResults = "Micro Pitting Mesh Point Results";

    [ExpandableProperty("Cylindrical Mesh Single Flank Rating")]
    [Browsable(false)]
    public TLG PureIsoScuffingResults
    {
      get
      {
        // Under AGMA2101 the AGMA library is returned. Every other method goes through the switch
        // in ISORatingResults.
        if (QTGT.XKUT == CylindricalGearRatingMethods.AGMA2101)
        {
          return AGMARatingLib;
        }

        return ISORatingResults;
      }
    }

    [ExpandableProperty("Mesh Load Case")]
    public new SDU DDGT => (SDU)base.DDGT;

    /// <summary>
    /// Returns an object which defines all the methods used in rating this mesh
    /// </summary>
    [ExpandableProperty("Gear Set Rating")]
    public new YLG QTGT => (YLG)base.QTGT;

    /// <summary>
    /// Casts the base GAGT to ALG, so a value of any other type throws InvalidCastException. The
    /// scuffing lookups below compare against this property and its pinion counterpart to tell gear
    /// from pinion.
    /// </summary>
    public ALG ISOGearPairUpdatedStrength => (ALG)((JXG)this).GAGT;

    public ALG ISOPinionPairUpdatedStrength => (ALG)((JXG)this).DAGT;

    public override bool IDV(GearFlanks P)
    {
      // True only when the converted flank equals the active flank of the load case.
      CylindricalFlanks a = P.ToCylindricalFlank();
      return DDGT.XVV == a;
    }

    [SFL("Active Flank")]
    public CylindricalFlanks XVV => DDGT.XVV;

    [Browsable(false)]
    [ExpandableProperty("VDI Cylindrical Gear Single Flank Rating")]
    public SLG VDIScuffingResults
    {
      get
      {
        SLG a;

        // On a miss the VDI result is built if the checks pass; otherwise null is stored under the
        // same key, so the result is null whenever IsVDIScuffingValid is false.
        if (!Cache.FT("VDIRatingLib", out a))
        {
          if (IsVDIScuffingValid)
          {
            // Built from the SKGT of the library picked by the application-wide PLG.LYY.OJUT
            // setting, cast to DBG. That library can differ from the one
            // ISORatingForCurrentScuffingFlank picks from QTGT.XKUT.
            Cache["VDIRatingLib"] = a = new SLG((DBG)CalculateScuffingRatingObjectOnCurrentScuffingFlank().SKGT, NFGT);
          }
          else
          {
            a = null;
            Cache["VDIRatingLib"] = null;
          }
        }

        return a;
      }
    }

    /// <summary>
    /// The ratings hold when the set's design is valid for its recorded power flow and the mesh
    /// is loaded.
    /// </summary>
    public bool ValidRatings => QTGT.WDV && GQB;

    public bool IsVDIScuffingValid
    {
      get
      {
        // All four conditions must hold: MFW.AGY is true, the ratings are valid, the set's ZGGT is
        // false and the mesh's VHUT is false.
        return MFW.AGY && ValidRatings && !QTGT.ZGGT && !MFW.VHUT;
      }
    }

    protected override IEnumerable<Expression<GXL>> invalidReportableProperties
    {
      get
      {
        // The base entries are yielded first. The blocks below only add properties, each under its
        // own condition.
        foreach (Expression<GXL> property in base.invalidReportableProperties)
        {
          yield return property;
        }

        if (!ValidRatings)
        {
          yield return () => AGMARatingLib;
          yield return () => VDIScuffingResults;
          yield return () => XVV;
        }

        // The load sharing values are reported only when the set's MFW is a planetary set.
        if (!(QTGT.MFW is SDM))
        {
          yield return () => LoadSharingFactorSource;
          yield return () => KGamma;
        }

        if (!IsVDIScuffingValid)
        {
          yield return () => VDIScuffingResults;
        }

        // The Benedict and Kelley value and its chart are listed as invalid unless the current
        // scuffing flank rating is a plastic VDI 2736 mesh rating.
        if (!(ISORatingForCurrentScuffingFlank is Gears.RatingVDI2736.PlasticVDI2736AbstractMeshSingleFlankRating))
        {
          yield return () => MBenedictAndKelley;
          yield return () => FrictionCoeffOfDiameterBandK;
        }
      }
    }

    [ExpandableProperty("ISO/DIN Cylindrical Mesh Single Flank Rating")]
    public KBG ISORatingResults
    {
      get
      {
        // ISO6336_2006 has no case of its own. Like AGMA2101 and any unlisted value, it lands in
        // the default branch and gets the 2006 library.
        switch (QTGT.XKUT)
        {
          case CylindricalGearRatingMethods.ISO6336_2019:
            return ISO2019RatingLib;
          case CylindricalGearRatingMethods.ISO6336_1996:
            return ISO1996RatingLib;
          case CylindricalGearRatingMethods.DIN399041987:
            return DINLineOfActionRatingLib;
          case CylindricalGearRatingMethods.AGMA2101:
          default:
            return ISO2006RatingLib;
        }
      }
    }

    public KBG ISO2019RatingLib
    {
      get
      {
        BYG b;

        // The BYG built by LT() is stored and returned as a KBG. Every later read returns that
        // same stored object until a new entry is built.
        if (!Cache.FT("ISORatingLib2019", out b))
        {
          Cache["ISORatingLib2019"] = b = new QVG((QYU)MFW, DDGT, QTGT.NFGT, inputsOutOfDate).LT();
        }

        return b;
      }
    }

    public KBG ISO2006RatingLib
    {
      get
      {
        KBG c;

        if (!Cache.FT("ISORatingLib2006", out c))
        {
          // The 2006, 1996, DIN, AGMA and plastic getters differ only in the cache key and the QVG
          // builder they call. Each builds a new QVG from the same four inputs.
          Cache["ISORatingLib2006"] = c = new QVG((QYU)MFW, DDGT, QTGT.NFGT, inputsOutOfDate).WT();
        }

        return c;
      }
    }

    public PBG ISO1996RatingLib
    {
      get
      {
        PBG d;

        if (!Cache.FT("ISORatingLib1996", out d))
        {
          Cache["ISORatingLib1996"] = d = new QVG((QYU)MFW, DDGT, QTGT.NFGT, inputsOutOfDate).YT();
        }

        return d;
      }
    }

    [ExpandableProperty("Mesh Single Flank Rating")]
    [Browsable(false)]
    public TLG ISORatingForCurrentScuffingFlank
    {
      get
      {
        // The plastic checks come before the method. When both gears have VHUT set, the
        // plastic-plastic library is used; when exactly one does, the metal/plastic library is
        // used, whatever QTGT.XKUT holds.
        if (MFW.ITGT.VHUT || MFW.PTGT.VHUT)
        {
          if (MFW.ITGT.VHUT && MFW.PTGT.VHUT)
          {
            return PlasticVDI2736RatingLib;
          }

          return PlasticVDI2736RatingLibOnMetallicGear;
        }

        if (QTGT.XKUT == CylindricalGearRatingMethods.AGMA2101)
        {
          return AGMARatingLib;
        }

        if (QTGT.XKUT == CylindricalGearRatingMethods.DIN399041987)
        {
          return DINLineOfActionRatingLib;
        }
        else if (QTGT.XKUT == CylindricalGearRatingMethods.ISO6336_2006)
          return ISO2006RatingLib;
        else if (QTGT.XKUT == CylindricalGearRatingMethods.ISO6336_2019)
          return ISO2019RatingLib;

        // Any method not matched above falls through to the 1996/2007 library, including
        // ISO6336_1996. ISORatingResults instead sends unmatched and AGMA2101 methods
        // to the 2006 library, so the two properties can differ for the same QTGT.XKUT.
        return ISO1996RatingLib;
      }
    }

    /// <summary>
    /// Returns the scuffing results object for a given meshed gear.
    /// </summary>
    /// <param name="P"></param>
    /// <returns></returns>
    public YBG GetISOScuffingResultsLib(ALG P)
    {
      // The gear-side strength maps to ZKGT and the pinion-side strength to SKGT of
      // ISORatingResults. Any other ALG throws, with its name in the message.
      if (P == ISOGearPairUpdatedStrength)
      {
        return ISORatingResults.ZKGT;
      }
      else if (P == ISOPinionPairUpdatedStrength)
      {
        return ISORatingResults.SKGT;
      }

      throw new InvalidOperationException("Couldn't find ISO 6336 rater for " + P.Name);
    }

    public override JFG UUV(YFG P)
    {
      // Uses the same gear/pinion mapping as GetISOScuffingResultsLib, but reads the library for
      // the current scuffing flank, so plastic and AGMA meshes get their own raters.
      if (P == ISOGearPairUpdatedStrength)
      {
        return ISORatingForCurrentScuffingFlank.ZKGT;
      }
      else if (P == ISOPinionPairUpdatedStrength)
      {
        return ISORatingForCurrentScuffingFlank.SKGT;
      }

      throw new InvalidOperationException("Couldn't find rater for " + P.Name);
    }

    public UWG DINLineOfActionRatingLib
    {
      get
      {
        UWG f;

        if (!Cache.FT("DINRatingLib", out f))
        {
          Cache["DINRatingLib"] = f = new QVG((QYU)MFW, DDGT, QTGT.NFGT, inputsOutOfDate).ST();
        }

        return f;
      }
    }

    public EWG GetAGMAScuffingResultsLib(ALG P)
    {
      // Reads AGMARatingLib even when QTGT.XKUT is not AGMA2101, which builds and caches the AGMA
      // library on first use.
      if (P == ISOGearPairUpdatedStrength)
      {
        return AGMARatingLib.ZKGT;
      }
      else if (P == ISOPinionPairUpdatedStrength)
      {
        return AGMARatingLib.SKGT;
      }

      throw new InvalidOperationException("Couldn't find AGMA 2101 rater for " + P.Name);
    }

    [ExpandableProperty("AGMA Cylindrical Mesh Single Flank Rating")]
    public CWG AGMARatingLib
    {
      get
      {
        CWG j;

        if (!Cache.FT("AGMARatingLib", out j))
        {
          Cache["AGMARatingLib"] = j = new QVG((QYU)MFW, DDGT, QTGT.NFGT, inputsOutOfDate).HG();
        }

        return j;
      }
    }

    public Gears.RatingVDI2736.PlasticVDI2736GearMeshSingleFlankRating PlasticVDI2736RatingLib
    {
      get
      {
        Gears.RatingVDI2736.PlasticVDI2736GearMeshSingleFlankRating g;

        if (!Cache.FT("PlasticVDI2736RatingLib", out g))
        {
          Cache["PlasticVDI2736RatingLib"] = g = new QVG((QYU)MFW, DDGT, QTGT.NFGT, inputsOutOfDate).TG();
        }

        return g;
      }
    }

    public Gears.RatingVDI2736.MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating PlasticVDI2736RatingLibOnMetallicGear
    {
      get
      {
        Gears.RatingVDI2736.MetalPlasticOrPlasticMetalVDI2736GearMeshSingleFlankRating h;
        // Calls UG() when the gear held by the gear-side strength has VHUT set, and DG()
        // otherwise. Both results are stored under the key "PlasticVDI2736RatingLib".
        if (ISOGearPairUpdatedStrength.MFW.VHUT)
        {
          if (!Cache.FT("PlasticVDI2736RatingLib", out h))
          {
            Cache["PlasticVDI2736RatingLib"] = h = new QVG((QYU)MFW, DDGT, QTGT.NFGT, inputsOutOfDate).UG();
          }
        }
        else
        {
          if (!Cache.FT("PlasticVDI2736RatingLib", out h))
          {
            Cache["PlasticVDI2736RatingLib"] = h = new QVG((QYU)MFW, DDGT, QTGT.NFGT, inputsOutOfDate).DG();
          }
        }

        return h;
      }
    }

    public ScuffingResults GMUT
    {
      get
      {
        ScuffingResults d;
        // AGMA2101 and DIN are tested first. Every other method reads GMUT from the library that
        // ISORatingResults selects.
        if (QTGT.XKUT == CylindricalGearRatingMethods.AGMA2101)
        {
          d = AGMARatingLib.GMUT;
          return d;
        }

        ScuffingResults c;
        if (QTGT.XKUT == CylindricalGearRatingMethods.DIN399041987)
        {
          c = DINLineOfActionRatingLib.GMUT;
          return c;
        }

        ScuffingResults a = ISORatingResults.GMUT;
        return a;
      }
    }

    [System.ComponentModel.Description("Calculated using equation 111 in ISO 21771:2007 and this is equivalent to equation 17 in ISO/TR 14179-1:2001 for external gears.")]
    [SFL("Sliding Ratio at Start of Approach", "H<sub>s</sub>", MeasurementType.Number)]
    public double SlidingRatioAtStartOfApproach
    {
      get
      {
        // Takes the mesh gear that is not the load case's PTRT gear, while
        // SlidingRatioAtEndOfRecess takes the one that is. For example, when PTRT.MFW is ITGT,
        // this uses PTGT and the recess ratio uses ITGT.
        DZU a = (MFW.ITGT != DDGT.PTRT.MFW) ? MFW.ITGT : MFW.PTGT;
        return a.GZFT(DDGT.MFW);
      }
    }

    [System.ComponentModel.Description("Calculated using equation 111 in ISO 21771:2007 and this is equivalent to equation 18 in ISO/TR 14179-1:2001 for external gears.")]
    [SFL("Sliding Ratio at End of Recess", "H<sub>t</sub>", MeasurementType.Number)]
    public double SlidingRatioAtEndOfRecess
    {
      get
      {
        DZU a = (MFW.ITGT == DDGT.PTRT.MFW) ? MFW.ITGT : MFW.PTGT;
        return a.GZFT(DDGT.MFW);
      }
    }

    [System.ComponentModel.Description("Calculated using equation 16 in ISO/TR 14179-1:2001.")]
    [SFL("Mechanical Advantage", "M", MeasurementType.Number)]
    public double MechanicalAdvantage
    {
      get
      {
        // M = 2 cos α_w (H_s + H_t) / (H_s² + H_t²), α_w the working transverse pressure angle.
        double hs = SlidingRatioAtStartOfApproach, ht = SlidingRatioAtEndOfRecess;
        // Example: hs = ht = 1 and α_w = 20° give 2 × 0.9397 × 2 / 2 ≈ 1.879. If both ratios are
        // 0, the result is 0/0 = NaN.
        return 2 * Math.Cos(ISORatingResults.DDUT) * (hs + ht) / (hs * hs + ht * ht);
      }
    }

    public override WPP JUV()
    {
      // The friction method comes from the UCGT of the current scuffing flank library, so it
      // follows any change of rating method or gear material.
      return GetFrictionObjectForSpecifiedMethod(ISORatingForCurrentScuffingFlank.UCGT);
    }

    protected override string QUV
    {
      get
      {
        // For the two ISO/TR 14179-1 methods, the name of the load case's ZGRT database item is
        // added, because those models take their coefficients from it.
        string a = ISORatingForCurrentScuffingFlank.UCGT.ZT();
        Gears.CoefficientOfFrictionCalculationMethod b = ISORatingForCurrentScuffingFlank.UCGT;
        if (b == Gears.CoefficientOfFrictionCalculationMethod.ISO14179Part1 || b == Gears.CoefficientOfFrictionCalculationMethod.ISO14179Part1WithSurfaceRoughness)
        {
          a = a + " with coefficients defined in database item " + DDGT.ZGRT.Name;
        }

        return a;
      }
    }

    private WPP GetFrictionObjectForSpecifiedMethod(Gears.CoefficientOfFrictionCalculationMethod P)
    {
      // The first gear is ITGT when MFW.EKFT is true and PTGT otherwise; the second is whatever
      // MFW.OTGT returns for it. Several cases average a value over both gears, for example YHUT
      // values of 0.4 and 0.6 give 0.5.
      DZU a = (MFW.EKFT) ? MFW.ITGT : MFW.PTGT;
      DZU b = MFW.OTGT(a);

      switch (P)
      {
        case Gears.CoefficientOfFrictionCalculationMethod.ISO14179Part1:
          double pinionISO14179BetaB = DDGT.QTGT.YUB.OCDG(ISORatingForCurrentScuffingFlank.EQV);
          CSG pinonISO51790BetaB_Material = DDGT.ZGRT;
          // The QHTT values are cast to int, which drops any fractional part, for example 23.7
          // becomes 23.
          return new VSG((int)a.QHTT, (int)b.QHTT, 0.5 * MFW.QAFT(a), MFW.UVGT, pinionISO14179BetaB, pinonISO51790BetaB_Material, DDGT.QTGT.YUB.HXDG);
        case Gears.CoefficientOfFrictionCalculationMethod.ISO14179Part1WithSurfaceRoughness:
          double pinionISO14179BetaB_WithSurfaceRoughness = DDGT.QTGT.YUB.OCDG(ISORatingForCurrentScuffingFlank.EQV);
          CSG gearISO51790BetaB_WithSurfaceRoughness_Material = DDGT.ZGRT;
          // The roughness model takes the mean of the two gears' YHUT values, read through TGUG,
          // on top of the inputs of the plain Part 1 model.
          double averageRMSSurfaceAFinishInNI = 0.5 * (OverridableBase<double>.TGUG(a.VNFT.YHUT) + OverridableBase<double>.TGUG(b.VNFT.YHUT));
          return new VSG((int)a.QHTT, (int)b.QHTT, 0.5 * MFW.QAFT(a), MFW.UVGT, pinionISO14179BetaB_WithSurfaceRoughness, averageRMSSurfaceAFinishInNI, gearISO51790BetaB_WithSurfaceRoughness_Material, DDGT.QTGT.YUB.HXDG);
        case Gears.CoefficientOfFrictionCalculationMethod.ISO14179Part2:
          double averageRelativeCurvature = 0.5 * (a.VNFT.WPGT + b.VNFT.WPGT);
          double warren2KBetaB = ISORatingResults.EUMT;
          // The Warren and Martins cases build the same inputs. They differ only in the first
          // argument, YUB.TUMT versus YUB.LXDG, and in the model type.
          return new Warren2(DDGT.QTGT.YUB.TUMT, averageRelativeCurvature, MFW.UVGT, warren2KBetaB, MFW.QTGT.XSGT, MFW.QTGT.DVGT, MFW.DDUT);
        case Gears.CoefficientOfFrictionCalculationMethod.ISO14179Part2MartinsModification:
          double aveg = 0.5 * (a.VNFT.WPGT + b.VNFT.WPGT);
          double martinsKBetaB = ISORatingResults.EUMT;
          return new EZG(DDGT.QTGT.YUB.LXDG, aveg, MFW.UVGT, martinsKBetaB, MFW.QTGT.XSGT, MFW.QTGT.DVGT, MFW.DDUT);
        case Gears.CoefficientOfFrictionCalculationMethod.BenedictAndKelley:
          return new BenedictAndKelley(0.5 * (OverridableBase<double>.TGUG(a.VNFT.YHUT) + OverridableBase<double>.TGUG(b.VNFT.YHUT)), MFW.UVGT);
        case Gears.CoefficientOfFrictionCalculationMethod.DrozdovAndGavrikov:
          return new JSG(MFW.UVGT, 0.5 * MFW.QAFT(a));
        case Gears.CoefficientOfFrictionCalculationMethod.ISOTC60:
          double HotniSpecificLubricantCoeff = PhysicsConstants.UT(MFW.TDUT, MFW.DDUT);
          // The ISO TC60 and O'Donoghue and Cameron cases compute this value the same way. The
          // last argument is −1 when MFW.AGY is true and +1 otherwise.
          double ISOB10Approach = PhysicsConstants.P(a.ED(MFW.QAFT(a)), MFW.LNJT, HotniSpecificLubricantCoeff, (MFW.AGY) ? -1 : +1);
          return new FSG(0.5 * (OverridableBase<double>.TGUG(a.VNFT.YHUT) + OverridableBase<double>.TGUG(b.VNFT.YHUT)), ISOB10Approach, MFW.UVGT);
        case Gears.CoefficientOfFrictionCalculationMethod.Misharin:
          return new XSG();
        case Gears.CoefficientOfFrictionCalculationMethod.OdonoghueAndCameron:
          double hotniSpecificLubricantCoeff = PhysicsConstants.UT(MFW.TDUT, MFW.DDUT);
          double accel = PhysicsConstants.P(a.ED(MFW.QAFT(a)), MFW.LNJT, hotniSpecificLubricantCoeff, (MFW.AGY) ? -1 : +1);
          // This model averages the two gears' QEXT values, where the other roughness-based cases
          // average YHUT.
          return new ASG(accel, 0.5 * (OverridableBase<double>.TGUG(a.VNFT.QEXT) + OverridableBase<double>.TGUG(b.VNFT.QEXT)));
        case Gears.CoefficientOfFrictionCalculationMethod.UserSpecified:
          // The user-specified method wraps the load case's SGRT as a constant coefficient.
          // Misharin is built with no inputs, and any unlisted method ends in a throw of what
          // JMV.EG(P) returns.
          return new ConstantMeshFrictionCoefficient(DDGT.SGRT);
        default:
          throw JMV.EG(P);
      }
    }

    public override EfficiencyRatingMethod KUV => ISORatingForCurrentScuffingFlank.KUV;

    /// <summary>
    /// Mesh efficiency: the mesh design's at the mesh coefficient of friction (QYU.YGL, 1 - f_m H_v, the
    /// tooth power loss of ISO/TR 14179-2); lossless where no friction method applies.
    /// </summary>
    [SFL("Mesh Efficiency", MeasurementType.Efficiency)]
    public override double NDV => YGL(FrictionCoefficient);

    /// <summary>
    /// Returns the mesh coefficient of friction for the scuffing flank.
    /// </summary>
    [SFL("Mesh Coefficient of Friction", "f<sub>m</sub>", MeasurementType.Number)]
    public double FrictionCoefficient => CalculateMeshCoefficientOfFrictionForSpecifiedSchedule(JUV());

    private double CalculateMeshCoefficientOfFrictionForSpecifiedSchedule(WPP F)
    {
      // A null friction object gives NaN instead of an exception.
      if (F == null)
        return double.NaN;

      double startOfActiveProfile = ISORatingForCurrentScuffingFlank.DUUT;
      double endOfActiveProfile = ISORatingForCurrentScuffingFlank.TUUT;
      // The pitch-line distance is taken at the start of the active profile and sigma at its end.
      // Both bounds are also passed on, so the model works over the whole active profile of the
      // current scuffing flank.
      double unsignedDistToPitchline = ISORatingForCurrentScuffingFlank.BZDT(startOfActiveProfile);
      double sigma = ISORatingForCurrentScuffingFlank.PDUT(endOfActiveProfile);
      double frictionCoeff = F.TG(sigma, unsignedDistToPitchline, ISORatingForCurrentScuffingFlank.ZKGT.TZO, QTGT.YUB.UFDG(ISORatingForCurrentScuffingFlank.FQV), QTGT.YUB.OCDG(ISORatingForCurrentScuffingFlank.EQV), AAGT, startOfActiveProfile, endOfActiveProfile, ISORatingForCurrentScuffingFlank.ZBV, ISORatingForCurrentScuffingFlank.ZKGT.TTO, ISORatingForCurrentScuffingFlank.SKGT.TTO, ISORatingForCurrentScuffingFlank.HUUT, ApproachLineOfActionTravel, ISORatingForCurrentScuffingFlank.CDUT);
      return frictionCoeff;
    }

    [System.ComponentModel.Description(@"The mesh coefficient of friction as defined in ISO/TR 14179-1:2001. Only valid if the pitch line velocity, V, is 2m/s < V <=25m/s and the load intensity, K, is 1.4N/mm^2 < K < 14N/mm^2.")]
    [SFL("Mesh Coefficient of Friction (ISO/TR 14179-1:2001)", MeasurementType.Number)]
    public double MIsoTR14179Part1ISO1997
    {
      get
      {
        WPP a =
          GetFrictionObjectForSpecifiedMethod(Gears.CoefficientOfFrictionCalculationMethod.ISO14179Part1);
        double b = CalculateMeshCoefficientOfFrictionForSpecifiedSchedule(a);
        return b;
      }
    }

    [System.ComponentModel.Description(@"The mesh coefficient of friction as defined in ISO/TR 14179-1:2001 with a surface roughness parameter of 50 / (50 - RMS in micro-inches). Only valid if the pitch line velocity, V, is 2m/s < V <=25m/s and the load intensity, K, is 1.4N/mm^2 < K < 14N/mm^2.")]
    [SFL("Mesh Coefficient of Friction (ISO/TR 14179-1:2001) with Surface Roughness Parameter", MeasurementType.Number)]
    public double MIsoTR14179Part1ISO1997WithSurfaceRoughnessInfluenceFactor
    {
      get
      {
        WPP a = GetFrictionObjectForSpecifiedMethod(Gears.CoefficientOfFrictionCalculationMethod.ISO14179Part1WithSurfaceRoughness);
        double b = CalculateMeshCoefficientOfFrictionForSpecifiedSchedule(a);
        return b;
      }
    }

    [SFL("Mesh Coefficient of Friction (ISO/TR 14179-2:2001)", MeasurementType.Number)]
    public double MIsoTR14179Part2ISO1997Warren
    {
      get
      {
        WPP a = GetFrictionObjectForSpecifiedMethod(Gears.CoefficientOfFrictionCalculationMethod.ISO14179Part2);
        double b = CalculateMeshCoefficientOfFrictionForSpecifiedSchedule(a);
        return b;
      }
    }

    [SFL("Mesh Coefficient of Friction (ISO/TR 14179-2:2001 (Martins et al.))", MeasurementType.Number)]
    public double MIsoTR14179Part2ISO1997MartinsEtAl
    {
      get
      {
        WPP a = GetFrictionObjectForSpecifiedMethod(Gears.CoefficientOfFrictionCalculationMethod.ISO14179Part2MartinsModification);
        double b = CalculateMeshCoefficientOfFrictionForSpecifiedSchedule(a);
        return b;
      }
    }

    [System.ComponentModel.Description("ISO/TR 14179-2:2001")]
    [SFL("Tooth Loss Factor", "H<sub>v</sub>", MeasurementType.Number)]
    public double MtoothLossFactor => ISORatingResults.TEMT;

    [SFL("Mesh Coefficient of Friction (ISO TC60)", MeasurementType.Number)]
    public double MisoTC60
    {
      get
      {
        WPP a = GetFrictionObjectForSpecifiedMethod(Gears.CoefficientOfFrictionCalculationMethod.ISOTC60);
        double b = CalculateMeshCoefficientOfFrictionForSpecifiedSchedule(a);
        return b;
      }
    }

    [SFL("Mesh Coefficient of Friction (Drozdov and Gavrikov)", MeasurementType.Number)]
    public double MDrozdovEtAl
    {
      get
      {
        WPP a = GetFrictionObjectForSpecifiedMethod(Gears.CoefficientOfFrictionCalculationMethod.DrozdovAndGavrikov);
        double b = CalculateMeshCoefficientOfFrictionForSpecifiedSchedule(a);
        return b;
      }
    }

    [SFL("Mesh Coefficient of Friction (O'Donoghue and Cameron)", MeasurementType.Number)]
    public double MOdonoghueAndCameron
    {
      get
      {
        WPP a = GetFrictionObjectForSpecifiedMethod(Gears.CoefficientOfFrictionCalculationMethod.OdonoghueAndCameron);
        double b = CalculateMeshCoefficientOfFrictionForSpecifiedSchedule(a);
        return b;
      }
    }

    [SFL("Mesh Coefficient of Friction (Benedict and Kelley)", MeasurementType.Number)]
    public double MBenedictAndKelley
    {
      get
      {
        // Builds its own model from the scuffing flank library's JMUT and UVGT, instead of
        // averaging the two gears' YHUT values as GetFrictionObjectForSpecifiedMethod does.
        BenedictAndKelley a = new BenedictAndKelley(ISORatingForCurrentScuffingFlank.JMUT, ISORatingForCurrentScuffingFlank.UVGT);
        double b = CalculateMeshCoefficientOfFrictionForSpecifiedSchedule(a);
        return b;
      }
    }

    public double GetCoefficientOfFrictionFor(double pitBeta)
    {
      // Gives the coefficient at one profile position. The cast to ZBG throws if the current
      // library is not a ZBG; the second cast holds because that method case always builds a
      // BenedictAndKelley.
      double unsignedDistToPitchline = ISORatingForCurrentScuffingFlank.BZDT(pitBeta);
      double gamma = ((ZBG)ISORatingForCurrentScuffingFlank).BJMT(pitBeta);

      BenedictAndKelley FrictionObjectB_K = (BenedictAndKelley)GetFrictionObjectForSpecifiedMethod(Gears.CoefficientOfFrictionCalculationMethod.BenedictAndKelley);
      double Friction = FrictionObjectB_K.RG(gamma, unsignedDistToPitchline, ApproachLineOfActionTravel, QTGT.YUB.UFDG(ISORatingForCurrentScuffingFlank.FQV), QTGT.YUB.OCDG(ISORatingForCurrentScuffingFlank.EQV), AAGT);
      return Friction;
    }

    public double GetCoefficientOfFrictionFor(double pitBeta, double torque)
    {
      TLG a = ISORatingForCurrentScuffingFlank;
      // The distance to the pitch line is kept at no less than 0.005 × AAGT. With AAGT = 10, a
      // point on the pitch line, where BZDT gives 0, uses 0.05.
      double minimumDistanceFactor = 0.005;
      double distToPitchline = Math.Max(Math.Abs(a.BZDT(pitBeta)), minimumDistanceFactor * AAGT);

      // The second argument is fixed at 1.0 here, and the caller's torque goes where the other
      // overload passes ApproachLineOfActionTravel. Negative results are clamped to 0.
      BenedictAndKelley frictionObject = new BenedictAndKelley(a.JMUT, 1.0);
      double friction = frictionObject.RG(a.PDUT(pitBeta), distToPitchline, torque, QTGT.YUB.UFDG(a.FQV), QTGT.YUB.OCDG(a.EQV), AAGT);
      return Math.Max(friction, 0.0);
    }

    public override bool RUV(out string errors)
    {
      // errors starts empty and is passed by ref to the friction object's DG, together with the
      // load at the ITGT mesh and AAGT. The bool comes straight from DG.
      errors = "";
      return JUV().DG(DDGT.SMUT(ITGT.MFW), AAGT, ref errors);
    }

    public double FrictionCoefficientVariation(double beta, double torque, double speed)
    {
      // Multiplies torque × speed by the absolute pitch-line distance and the clamped coefficient.
      // For example, 100 × 10 = 1000, then × 0.002 × 0.05 = 0.1.
      double powerInWatts = torque * speed;
      double sigma = Math.Abs(ISORatingForCurrentScuffingFlank.BZDT(beta));
      double coeffOfFriction = GetCoefficientOfFrictionFor(beta, torque);
      double power = powerInWatts * sigma * coeffOfFriction;
      return power;
    }

    [SFL("Mesh Coefficient of Friction at Diameter (Benedict and Kelley)")]
    public Chart2dDefinition FrictionCoeffOfDiameterBandK
    {
      get
      {
        var c = new Chart2dDefinition("Mesh Coefficient of Friction at Diameter (Benedict and Kelley)");
        var d = new DoubleRange(ISORatingForCurrentScuffingFlank.DUUT, ISORatingForCurrentScuffingFlank.TUUT);
        List<UZP> instantaneousFrictionCoeffSeries = new List<UZP>();
        List<UZP> averageFrictionCoeffSeries = new List<UZP>();

        // The active profile from DUUT to TUUT is split by GriddedRanges(50). Each piece adds its
        // midpoint value to the first series and its mean over the piece to the second.
        foreach (DoubleRange workingRamge in d.GriddedRanges(50))
        {
          instantaneousFrictionCoeffSeries.Add(new UZP(workingRamge.Middle, GetCoefficientOfFrictionFor(workingRamge.Middle)));

          double averageWorkingFrictionCoeff = GetAverageFrictionCoeff(workingRamge.Min, workingRamge.Max);
          // NaN means are dropped, so the mean series can hold fewer points than the point series.
          if(!double.IsNaN(averageWorkingFrictionCoeff))
          {
            averageFrictionCoeffSeries.Add(new UZP(workingRamge.Middle, averageWorkingFrictionCoeff));
          }
        }

        c.AddSeriesData("Coefficient of Friction (at diameter)", instantaneousFrictionCoeffSeries);
        c.AddSeriesData("Coefficient of Friction (mean integral approximation)", averageFrictionCoeffSeries);

        c.ChartLegendDefinition.Visible = true;

        c.XAxis.Title = "Active Profile Distance";
        c.XAxis.Measurement = MeasurementType.Length;

        c.YAxis.Title = "Coefficient of Friction";
        c.YAxis.Measurement = MeasurementType.Number;

        return c;
      }
    }

    public double GetAverageFrictionCoeff(double Beta1, double Beta2)
    {      
      // The distance is taken at Beta1 and gamma at Beta2. Beta1 and Beta2 then take the positions
      // where CalculateMeshCoefficientOfFrictionForSpecifiedSchedule passes the active profile
      // bounds, and RAGT replaces ZKGT.TZO in the third position.
      double unsignedDistToPitchline = ISORatingForCurrentScuffingFlank.BZDT(Beta1);
      double gamma = ((ZBG)ISORatingForCurrentScuffingFlank).BJMT(Beta2);

      BenedictAndKelley FrictionObject = new BenedictAndKelley(ISORatingForCurrentScuffingFlank.JMUT, ISORatingForCurrentScuffingFlank.UVGT);

      double averageFrictionCoeff = FrictionObject.TG(gamma, unsignedDistToPitchline, RAGT, QTGT.YUB.UFDG(ISORatingForCurrentScuffingFlank.FQV),
        QTGT.YUB.OCDG(ISORatingForCurrentScuffingFlank.EQV), AAGT, Beta1, Beta2, ISORatingForCurrentScuffingFlank.ZBV,
        ISORatingForCurrentScuffingFlank.ZKGT.TTO, ISORatingForCurrentScuffingFlank.SKGT.TTO, ISORatingForCurrentScuffingFlank.HUUT,
        ApproachLineOfActionTravel, ISORatingForCurrentScuffingFlank.CDUT);
      return averageFrictionCoeff;
    }

    [SFL("Mesh Coefficient of Friction (Misharin)", MeasurementType.Number)]
    public double MMisharin
    {
      get
      {
        WPP a = GetFrictionObjectForSpecifiedMethod(Gears.CoefficientOfFrictionCalculationMethod.Misharin);
        double b = CalculateMeshCoefficientOfFrictionForSpecifiedSchedule(a);
        return b;
      }
    }

    private double ApproachLineOfActionTravel
    {
      get
      {
        // Read anew on every call, so it follows whichever library
        // ISORatingForCurrentScuffingFlank selects at that moment.
        double bla = ISORatingForCurrentScuffingFlank.OWB;

        return bla;
      }
    }

    [SFL("Load Intensity", "K", MeasurementType.ForcePerLength)]
    public double LoadIntensity => VSG.AG(DDGT.SMUT(ITGT.MFW), (int)ITGT.MFW.QHTT, (int)PTGT.MFW.QHTT, 0.5 * MFW.DFFT, MFW.UVGT);

    private double GetNetWidth()
    {
      // The absolute value makes the order of EGRT and JGRT irrelevant. For example, (30 − 10) ×
      // 1.5 and (10 − 30) × 1.5 both give 30.
      double netWidth = Math.Abs((DDGT.EGRT - DDGT.JGRT) * MFW.AZRT);
      return netWidth;
    }

    protected override void updateStatus(HAL status)
    {
      base.updateStatus(status);
      // The base status comes first. The library status is merged only when status.EHGT is false
      // and the ratings are valid, and the VDI status only when VDI scuffing is also valid.
      if (!status.EHGT && ValidRatings)
      {
        status.FZRG(ISORatingForCurrentScuffingFlank.Status);
        if (IsVDIScuffingValid)
        {
          status.FZRG(VDIScuffingResults.OCL);
        }
      }
    }

    public double MeshingTeethAverageOperatingTemperature
    {
      get
      {
        double d;
        if (!base.Cache.FT("MeshingTeethAverageOperatingTemperature", out d))
        {
          double e = 0.0;
          // f is a double and the loop runs while i < f. For example, values 60, 62, 64 and 66
          // with f = 4 give 252 / 4 = 63. With f = 0 the result is 0/0 = NaN, and that NaN is
          // cached.
          double f = PLG.LYY.NEUT;

          for (int i = 0; i < f; i++)
          {
            e += this.ISORatingForCurrentScuffingFlank.VDUT(i);
          }

          Cache["MeshingTeethAverageOperatingTemperature"] = d = e / f;
        }

        return d;
      }
    }

    public double GetThermalScuffingSafetyFactor(CylindricalGearRatingResults P)
    {
      // Positive infinity stands for no scuffing limit when the load case's AXGT is false or VDI
      // scuffing is invalid for this mesh. P must have a valid VDI result, or reading its HXUT
      // goes through null.
      if (!DDGT.AXGT || !IsVDIScuffingValid)
      {
        return double.PositiveInfinity;
      }

      return VDIScuffingResults.TKUT(P.VDIScuffingResults.HXUT);
    }

    public double GetTimedScuffingSafetyFactor(CylindricalGearRatingResults P)
    {
      if (!DDGT.AXGT || !IsVDIScuffingValid)
      {
        return double.PositiveInfinity;
      }

      return Math.Min(double.PositiveInfinity, VDIScuffingResults.GKUT(P.VDIScuffingResults.HXUT));
    }

    public double JumpTemperature
    {
      get
      {
        // Jump and flash temperature use the same guard, returning positive infinity instead of a
        // VDI value.
        if (!DDGT.AXGT || !IsVDIScuffingValid)
        {
          return double.PositiveInfinity;
        }

        return VDIScuffingResults.BCUT;
      }
    }

    public double FlashTemperature
    {
      get
      {
        if (!DDGT.AXGT || !IsVDIScuffingValid)
        {
          return double.PositiveInfinity;
        }

        return VDIScuffingResults.ZCUT;
      }
    }

    [System.ComponentModel.Description(@"The torque specified in the rating includes this load sharing factor")]
    [SFL("Load Sharing Factor Source", MeasurementType.Number)]
    public PlanetaryRatingLoadSharingOption LoadSharingFactorSource => DDGT.MKUT;

    [SFL("Load Sharing Factor", "K<sub>&gamma;</sub>", MeasurementType.Number)]
    [System.ComponentModel.Description(@"The torque specified in the rating includes this load sharing factor")]
    public double KGamma => DDGT.XSDT;

    public void SetOutOfDateStatusForInputProperties(bool P)
    {
      // The flag is stored before IOO(), so any rating library rebuilt after it is built with the
      // new value.
      inputsOutOfDate = P;
      // IOO() is called on every call, even when P matches the value already stored.
      IOO();
    }

    [Browsable(false)]
    [ExpandableProperty("Cylindrical Gear Mesh")]
    public new QYU MFW => (QYU)base.MFW;

    [NamedObjectListAttribute("Cylindrical Gear Ratings")]
    [Browsable(false)]
    public new IReadOnlyList<ALG> NTGT => Enumerable.ToList(Enumerable.Cast<ALG>((System.Collections.IEnumerable)base.NTGT));

    /// <summary>
    /// The library comes from the application-wide PLG.LYY.OJUT, not from this
    /// set's QTGT.XKUT. AGMA2101 and any other unlisted value throw through EG().
    /// </summary>
    private ZBG CalculateScuffingRatingObjectOnCurrentScuffingFlank()
    {
      // Each branch returns a property that builds and caches its own library, so this switch
      // stores nothing itself.
      switch (PLG.LYY.OJUT.Value)
      {
        case CylindricalGearRatingMethods.DIN399041987:
          return DINLineOfActionRatingLib;
        case CylindricalGearRatingMethods.ISO6336_1996:
          return ISO1996RatingLib;
        case CylindricalGearRatingMethods.ISO6336_2006:
          return ISO2006RatingLib;
        case CylindricalGearRatingMethods.ISO6336_2019:
          return ISO2019RatingLib;
        default:
          throw JMV.EG(PLG.LYY.OJUT.Value);
      }
    }
  }
}
