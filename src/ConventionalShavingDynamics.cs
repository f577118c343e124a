/*
 * Computes conventional shaving redressing data. SND splits a z interval into contiguous ranges,
 * each tagged with an integer cycle count, for a forward and a reversed direction, and maps them
 * through FUJT. It then samples both directions on one shared grid to produce relative force and
 * torque curves and a chart. The direction whose mapped z list gives the larger VUV.WT value sets
 * the grid; the other direction's ranges are extended by whole pitch pairs so grid points can find
 * a count. HOD and TOD build BND redressings, whose LIV creates SND calculations. GOD holds the
 * gear, the shaver and the settings, and several of its setters clear the cached redressings and
 * notify a listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using CALLEMEX.MathUtility;
using CALLEMEX.Gears;
using System.Diagnostics;
using CALLEMEX.UtilityGUI.Charts;

using CALLEMEX.Utility.Property;
using CALLEMEX.Gears.Manufacturing.Cylindrical.AxialAndPlungeShavingDynamics;
using CALLEMEX.Gears.Manufacturing.Cylindrical.ShaveForNoise;

namespace CALLEMEX
{
  /// <summary>
  ///   Conventional shaving dynamics calculation.
  /// </summary>
  [Description("Conventional Shaving Dynamics")]
  public sealed class SND : OOD
  {
    /// <summary>
    ///   Initializes a new instance of the <see cref="SND" /> class.
    /// </summary>
    /// <param name="P">The prof gear.</param>
    /// <param name="TT">The shaver.</param>
    /// <param name="GT">The sa.</param>
    /// <param name="DT">The safz.</param>
    /// <param name="UT">if set to <c>true</c> [safz is ppmm].</param>
    /// <param name="MT">The safunit.</param>
    public SND(CSD P, GBD TT, double GT, double DT, bool UT, string MT) : base(P, TT, GT, DT, UT, MT) { }

    /// <summary>
    ///   Initializes a new instance of the <see cref="SND" /> class.
    /// </summary>
    /// <param name="P">The prof gear.</param>
    /// <param name="TT">The shaver.</param>
    /// <param name="GT">The sa.</param>
    /// <param name="DT">The safz.</param>
    public SND(CSD P, GBD TT, double GT, double DT) : base(P, TT, GT, DT) { }

    #region Internal Properties

    /// <summary>
    /// Splits z, starting at XUJT.Min, into 2e+1 contiguous ranges, where e and q are the integer
    /// and fractional parts of FUJT.SAXT. The pitch sum r·cos(psi)/gamma is divided so the odd
    /// pitch is fraction q of it and the even pitch is the rest. Example: SAXT = 2.4 gives e = 2
    /// and q = 0.4, so five ranges, each either 0.4 of the sum tagged 3 or 0.6 of it tagged 2.
    /// Nothing is cached: every access recomputes this, and each property below rebuilds from it.
    /// </summary>
    private List<Tuple<int, DoubleRange>> ActiveRanges
    {
      get
      {
        var sa = FUJT.SAXT;
        var e = (int)sa;
        var q = sa - e;

        var gamma = CGM.GT(FUJT.ZAXT);
        var psi = CGM.WG(FUJT.ZAXT);
        var r = Math.PI*FUJT.ZAXT.UBO*Math.Cos(FUJT.ZAXT.JBO);

        var oddWorkingPitch = r*Math.Cos(psi)*q/gamma;
        var evenWorkingPitch = r*Math.Cos(psi)/gamma - oddWorkingPitch;

        var activeRange = new List<Tuple<int, DoubleRange>>();
        var zValues = new List<double> {XUJT.Min};

        // i runs from 2 to 2e+2, so 2e+1 ranges are added; zValues[i-2] is always the value added
        // last, so each range starts where the previous one ended.
        for (int i = 2; i < 2*e + 2 + 1; i++)
        {
          var lastZ = zValues[i - 2];
          int cycleZNumber;
          // XBP.NT(i) selects the odd pitch with count e+1; otherwise the even pitch with count e
          // is used.
          if (XBP.NT(i))
          {
            zValues.Add(lastZ + oddWorkingPitch);
            cycleZNumber = e + 1;
          }
          else
          {
            zValues.Add(lastZ + evenWorkingPitch);
            cycleZNumber = e;
          }
          activeRange.Add(
            new Tuple<int, DoubleRange>(cycleZNumber, new DoubleRange(zValues[i - 2], zValues[i - 1])));
        }
        return activeRange;
      }
    }

    /// <summary>
    /// Keeps each range's count in forward order but gives range i the bounds ReversedZValues[i]
    /// and [i+1], so the boundaries run from the top z downward while the counts keep their
    /// original sequence. The first DoubleRange argument is therefore the larger z. ZValues holds
    /// one more entry than there are ranges, so i+1 stays in bounds.
    /// </summary>
    private List<Tuple<int, DoubleRange>> ReversedActiveRanges
    {
      get
      {
        var activeRange = new List<Tuple<int, DoubleRange>>(ActiveRanges);
        var result = new List<Tuple<int, DoubleRange>>();
        var signAdaptedZValues = ReversedZValues;
        for (int i = 0; i < activeRange.Count; i++)
        {
          result.Add(new Tuple<int, DoubleRange>(activeRange[i].Item1,
                                                 new DoubleRange(signAdaptedZValues[i], signAdaptedZValues[i + 1])));
        }
        return result;
      }
    }

    /// <summary>
    /// Range boundaries: the first range's Min followed by every range's Max, which gives one more
    /// value than ActiveRanges (2e+2 in all).
    /// </summary>
    private List<double> ZValues
    {
      get
      {
        var hActives = ActiveRanges;
        var result = new List<double> {hActives[0].Item2.Min};
        for (int i = 0; i < hActives.Count; i++)
          result.Add(hActives[i].Item2.Max);

        return result;
      }
    }

    private List<double> ReversedZValues
    {
      get
      {
        var gHZValues = new List<double>(ZValues);
        gHZValues.Reverse();
        return gHZValues;
      }
    }

    /// <summary>
    /// Forward boundaries passed through FUJT.JPXT with the flag false; ReversedModifiedZValues
    /// does the same with true on the reversed list.
    /// </summary>
    private List<double> ForwardModifiedZValues
    {
      get
      {
        var modifiedHActives = new List<double>(FUJT.JPXT(false, ZValues));
        return modifiedHActives;
      }
    }

    private List<double> ReversedModifiedZValues
    {
      get
      {
        var tValues = new List<double>(FUJT.JPXT(true, ReversedZValues));
        return tValues;
      }
    }

    private List<Tuple<int, DoubleRange>> ForwardModifiedRanges
    {
      get
      {
        return GetModifiedRanges(false);
      }
    }

    private List<Tuple<int, DoubleRange>> ReversedModifiedRanges
    {
      get
      {
        return GetModifiedRanges(true);
      }
    }

    /// <summary>
    /// Maps both bounds of each forward or reversed active range through FUJT.QPXT with the same
    /// flag, keeping each range's count unchanged.
    /// </summary>
    private List<Tuple<int, DoubleRange>> GetModifiedRanges(bool reversed)
    {
      var actives = reversed ? ReversedActiveRanges : ActiveRanges;

      var result = new List<Tuple<int, DoubleRange>>();
      for (int i = 0; i < actives.Count; i++)
      {
        var lowerZ = FUJT.QPXT(reversed, actives[i].Item2.Min);
        var higherZ = FUJT.QPXT(reversed, actives[i].Item2.Max);
        result.Add(new Tuple<int, DoubleRange>(actives[i].Item1, new DoubleRange(lowerZ, higherZ)));
      }
      return result;
    }

    /// <summary>
    /// Runs from the first modified z to the VUV.WT value of the same list. It uses the forward
    /// list when IsForwardSpanLarger holds and the reversed list otherwise; both GetForces calls
    /// grid this range.
    /// </summary>
    private DoubleRange EvaluationRange
    {
      get
      {
        if (IsForwardSpanLarger)
          return new DoubleRange(ForwardModifiedZValues[0], VUV.WT(ForwardModifiedZValues));

        return new DoubleRange(ReversedModifiedZValues[0], VUV.WT(ReversedModifiedZValues));
      }
    }

    /// <summary>
    /// Compares the VUV.WT values of the two modified z lists; a tie counts as not larger, so the
    /// reversed side then sets the evaluation range.
    /// </summary>
    private bool IsForwardSpanLarger
    {
      get
      {
        return VUV.WT(ForwardModifiedZValues) > VUV.WT(ReversedModifiedZValues);
      }
    }

    /// <summary>
    /// Takes the side whose VUV.WT value is not larger and appends ranges past its last boundary,
    /// so that side reaches across the other side's evaluation range; SelectRanges uses the result
    /// for that side.
    /// </summary>
    private List<Tuple<int, DoubleRange>> ExtendedRanges
    {
      get
      {
        // The pitch reads below use indices lastIndex-2 through lastIndex, so at least three
        // boundaries are needed.
        int lastIndex = ReversedModifiedZValues.Count - 1;
        Trace.Assert(lastIndex >= 2, "Shaft angle not acceptable.");

        int eValue = (int)FUJT.SAXT;

        // The amount the supporting side has to be extended by.
        double spanDiff = Math.Abs(VUV.WT(ForwardModifiedZValues) - VUV.WT(ReversedModifiedZValues));
        List<double> supportZValues;
        List<Tuple<int, DoubleRange>> n;
        if (IsForwardSpanLarger)
        {
          supportZValues = new List<double>(ReversedModifiedZValues);
          n = new List<Tuple<int, DoubleRange>>(ReversedModifiedRanges);
        }
        else
        {
          supportZValues = new List<double>(ForwardModifiedZValues);
          n = new List<Tuple<int, DoubleRange>>(ForwardModifiedRanges);
        }

        // The last gap is taken as the odd pitch and the gap before it as the even pitch; both are
        // reused for every appended range.
        double oddWorkingPitch = supportZValues[lastIndex] - supportZValues[lastIndex - 1];
        double evenWorkingPitch = supportZValues[lastIndex - 1] - supportZValues[lastIndex - 2];

        // The result is always even and at least 2, so pitches are added in whole pairs. Each pair
        // adds odd+even: with spanDiff 5 and a pair length of 2, (2+1)·2 = 6 ranges add a length
        // of 6, which exceeds the difference.
        int increaseCount = ((int)(spanDiff / (oddWorkingPitch + evenWorkingPitch)) + 1) * 2;

        for (int i = 1; i < increaseCount + 1; i++)
        {
          double newEndPoint;
          // supportZValues grows by one each step, so index lastIndex+i-1 is always its current
          // last value and each new range begins where the previous one ended.
          double newStarPoint = supportZValues[lastIndex + i - 1];
          int cycleZNumber;
          // XBP.OT(i) selects the even pitch with count eValue; otherwise the odd pitch with count
          // eValue+1 is used.
          if (XBP.OT(i))
          {
            newEndPoint = newStarPoint + evenWorkingPitch;
            cycleZNumber = eValue;
          }
          else
          {
            newEndPoint = newStarPoint + oddWorkingPitch;
            cycleZNumber = eValue + 1;
          }
          supportZValues.Add(newEndPoint);
          n.Add(new Tuple<int, DoubleRange>(cycleZNumber, new DoubleRange(newStarPoint, newEndPoint)));
        }
        return n;
      }
    }


    #endregion Internal Properties


    #region Forces

    private List<UZP> GetForwardForces()
    {
      return GetForces(false);
    }

    private List<UZP> GetReversedForces()
    {
      return GetForces(true);
    }

    /// <summary>
    /// Both directions grid the same EvaluationRange with GriddedValues(100, false), and
    /// reversedSide follows IsForwardSpanLarger rather than the argument. As a result the x values
    /// are identical in both lists and only the count from GetCycleZNumber differs, so NGJT and
    /// OGJT can pair the two lists by index.
    /// </summary>
    private List<UZP> GetForces(bool reversed)
    {
      List<UZP> forces = new List<UZP>();
      bool reversedSide = !IsForwardSpanLarger;
      foreach (double gridTValue in EvaluationRange.GriddedValues(100, false))
      {
        double q = FUJT.RPXT(reversedSide, gridTValue);
        forces.Add(new UZP(q, GetCycleZNumber(reversed, gridTValue)));
      }
      return forces;
    }

    /// <summary>
    /// Returns NaN when gridTValue lies on a boundary between two ranges or outside every range, because
    /// ContainsStrictly excludes the endpoints. A NaN then carries into the relative force and
    /// torque at that point. The grid's two ends are the first range's start and the last range's end
    /// (to the grid's rounding): they are kept inside, with the count of that end's range.
    /// </summary>
    private double GetCycleZNumber(bool reversed, double gridTValue)
    {
      // The side that sets the evaluation range uses its own modified ranges; the other side uses
      // ExtendedRanges.
      List<Tuple<int, DoubleRange>> actives = SelectRanges(reversed);
      double q = FUJT.RPXT(reversed, gridTValue);
      for (int i = 0; i < actives.Count; i++)
      {
        if (actives[i].Item2.ContainsStrictly(gridTValue))
        {
          double n = actives[i].Item1;
          return n;
        }
      }
      Tuple<int, DoubleRange> first = actives[0], last = actives[actives.Count - 1];
      // The tolerance scales with the total extent: a first Min of 0 and a last Max of 20 allow
      // 2e-8.
      double rounding = 1e-9 * Math.Abs(last.Item2.Max - first.Item2.Min);
      if (Math.Abs(gridTValue - first.Item2.Min) <= rounding)
        return first.Item1;
      if (Math.Abs(gridTValue - last.Item2.Max) <= rounding)
        return last.Item1;
      return double.NaN;
    }

    /// <summary>
    /// The argument chooses the direction, and IsForwardSpanLarger decides whether that direction
    /// gets its own modified ranges or the extended ones.
    /// </summary>
    private List<Tuple<int, DoubleRange>> SelectRanges(bool reversed)
    {
      List<Tuple<int, DoubleRange>> actives;
      if (reversed)
      {
        if (IsForwardSpanLarger)
          actives = ExtendedRanges;
        else
          actives = GetModifiedRanges(reversed);
      }
      else
      {
        if (IsForwardSpanLarger)
          actives = GetModifiedRanges(reversed);
        else
          actives = ExtendedRanges;
      }
      return actives;
    }

    /// <summary>
    ///   Variable is FromZMinusToZPlus.
    ///   Calculates relative forces.
    /// </summary>
    public List<UZP> NGJT
    {
      get
      {
        var result = new List<UZP>();
        var reversedForces = GetReversedForces();
        var forwardForces = GetForwardForces();
        // Index i is the same grid point in both lists; each result keeps the forward x value and
        // takes the reversed second value minus the forward one.
        for (int i = 0; i < reversedForces.Count; i++)
          result.Add(new UZP(forwardForces[i].QOA, reversedForces[i].ROA - forwardForces[i].ROA));

        return result;
      }
    }

    #endregion Forces

    #region Torques

    /// <summary>
    /// For each grid point, t = 2·(1/forward − 1/reversed), multiplied by TT when P is true.
    /// Forward 2 and reversed 3 give 2·(0.5 − 0.333) ≈ 0.333. A zero value makes t infinite or NaN.
    /// When the reversed side sets the evaluation range, the reversed x is used and t is negated.
    /// </summary>
    public List<UZP> OGJT(bool P, double TT = 1)
    {
      var result = new List<UZP>();
      var reversedForces = GetReversedForces();
      var forwardForces = GetForwardForces();

      for (int i = 0; i < reversedForces.Count; i++)
      {
        double t = 2 * (1 / forwardForces[i].ROA - 1 / reversedForces[i].ROA);
        t = P ? t * TT : t;

        if (IsForwardSpanLarger)
        {
          result.Add(new UZP(forwardForces[i].QOA, t));
        }
        else
        {
          result.Add(new UZP(reversedForces[i].QOA, -t));
        }
      }
      return result;
    }
    #endregion Torques

    /// <summary>
    /// Built through Cache.LT under the fixed key "RedressingChart". The third series is OGJT
    /// scaled by the sum of the absolute maxima of the other two series. An empty IUJT or AUJT list
    /// makes Max throw InvalidOperationException.
    /// </summary>
    public override Chart2dDefinition WIV(string P, double TT)
    {
      return Cache.LT<Chart2dDefinition>("RedressingChart",
                            () =>
                            {
                              var HX = IUJT(false, true);
                              var HF = AUJT(false, true);
                              double HF_max = HF.Select(p => p.ROA).Max();
                              double HX_max = HX.Select(p => p.ROA).Max();
                              double XH_scalar = Math.Abs(HX_max) + Math.Abs(HF_max);

                              var XH = OGJT(true, XH_scalar);

                              var chart =
                                new Chart2dDefinition("Relative Force Calculation (" + Name + ") \n " + P);
                              chart.AddSeriesData("Relative Force 1", HX);
                              chart.AddSeriesData("Relative Force 2", HF);
                              chart.AddSeriesData("Relative Force 3", XH);
                              return chart;
                            });
    }

    /// <summary>
    ///   Determines whether the specified <see cref="object" />, is equal to this instance.
    /// </summary>
    /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj)
    {
      var that = obj as SND;
      if (that == null)
        return false;
      // Only Name is compared, so any two SND instances with the same Name are equal whatever
      // their gear, shaver or other inputs.
      return Name == that.Name;
    }

    /// <summary>
    ///   Serves as a hash function for a particular type.
    /// </summary>
    /// <returns>
    ///   A hash code for the current <see cref="object" />.
    /// </returns>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }
  }

  /// <summary>
  ///   Conventional Shaving Dynamics Calculation for Designed Gears
  /// </summary>
  [Description("Conventional Shaving Dynamics Calculation for Designed Gears")]
  public sealed class HOD : HVD<SND>
  {
    #region Constructors

    /// <summary>
    ///   Initializes a new instance of the <see cref="HOD" /> class.
    /// </summary>
    public HOD(GOD<SND> P) : base(P) { }

    #endregion Constructors

    /// <summary>
    /// Returns a BND, whose LIV creates SND calculations; all seven arguments are passed through
    /// unchanged.
    /// </summary>
    protected override NOD<SND> YIV(CSD P, GBD TT, double GT, double DT, double UT, double MT, double ET)
    {
      return new BND(P, TT, GT, DT, UT, MT, ET);
    }
  }

  /// <summary>
  ///   Conventional Shaving Dynamics Calculation for Hobbed Gears
  /// </summary>
  [Description("Conventional Shaving Dynamics Calculation for Hobbed Gears")]
  public sealed class TOD : DVD<SND>
  {
    #region Constructors

    /// <summary>
    ///   Initializes a new instance of the <see cref="TOD" /> class.
    /// </summary>
    public TOD(GOD<SND> P) : base(P) { }

    #endregion Constructors

    /// <summary>
    /// Same as in HOD: builds a BND with the arguments unchanged.
    /// </summary>
    protected override NOD<SND> YIV(CSD P, GBD TT, double GT, double DT, double UT, double MT, double ET)
    {
      return new BND(P, TT, GT, DT, UT, MT, ET);
    }
  }

  /// <summary>
  /// Holds the gear, the shaver and the settings used by T0 calculations, along with per-type
  /// dictionaries of calculations and redressings. Setting WT, YT, BT, TG, DG or XG clears the
  /// redressings and notifies the VT listener.
  /// </summary>
  public sealed class GOD<T0> where T0 : OOD
  {
    #region Fields

    private readonly KGM gear = null;

    private GBD shaver;
    private double dgValue;

    private double xgValue = 0.0;
    private BOD<T0> listener;
    private Overridable<double> ytValue = new Overridable<double>();
    private Overridable<double> btValue = new Overridable<double>();

    private Overridable<double> ugValue = null;
    private Overridable<double> egValue = null;
    private Overridable<double> jgValue = null;
    private Overridable<double> qgValue = null;
    private Overridable<double> rgValue = null;
    private Overridable<double> kgValue = null;

    private readonly JKD root;

    /// <summary>
    /// Invalidate clears only redressings; calculations is left as it is.
    /// </summary>
    private readonly Dictionary<RedressingType, T0> calculations = new Dictionary<RedressingType, T0>();
    private readonly Dictionary<RedressingType, NOD<T0>> redressings = new Dictionary<RedressingType, NOD<T0>>();
    /// <summary>
    /// Defaults to 0.0001; changing it through TG clears the redressings.
    /// </summary>
    private double tolerance = 0.0001;

    private ActiveProfileRangeCalculationSource activeProfileRangeSource = ActiveProfileRangeCalculationSource.ManufacturedGear;

    /// <summary>
    ///   Primary use initialization. Other constructors shares <see cref="GOD{T0}(KGM, GBD)" />
    /// </summary>
    /// <param name="P">Prim object of the program.</param>
    public GOD(JKD P)
      : this(P.BNL, P.PJET)
    {
      // Only this constructor sets root; instances created through OT leave it null, so FG returns
      // null for them.
      root = P;
    }

    #endregion

    private GOD(KGM gear, GBD shaver)
    {
      Trace.Assert(shaver != null, "Shaver cannot be null");
      this.gear = gear;
      this.shaver = shaver;

      // The six Overridable fields are still null at this point, so each check takes the 0.0
      // branch and every one of them is created with 0.0.
      double defaultRA = RG == null ? 0.0 : RG.Value;
      RG = new Overridable<double>(defaultRA);

      defaultRA = KG == null ? 0.0 : KG.Value;
      KG = new Overridable<double>(defaultRA);

      defaultRA = UG == null ? 0.0 : UG.OverrideValue;
      UG = new Overridable<double>(defaultRA);

      defaultRA = JG == null ? 0.0 : JG.OverrideValue;
      JG = new Overridable<double>(defaultRA);

      defaultRA = EG == null ? 0.0 : EG.OverrideValue;
      EG = new Overridable<double>(defaultRA);

      defaultRA = QG == null ? 0.0 : QG.OverrideValue;
      QG = new Overridable<double>(defaultRA);
    }

    /// <summary>
    /// Creates an instance without a root, so FG stays null.
    /// </summary>
    public static GOD<T0> OT(CSD P, GBD TT)
    {
      return new GOD<T0>(P, TT);
    }

    public BOD<T0> VT { get { return listener; } set { listener = value; } }

    /// <summary>
    /// Clears only the redressings dictionary, then calls NUJT on the listener when one is set.
    /// </summary>
    private void Invalidate()
    {
      this.redressings.Clear();

      var d = this.VT;
      if (d != null)
        d.NUJT();
    }

    #region Public Properties

    public GBD WT
    {
      get { return shaver; }
      set
      {
        shaver = value;
        this.Invalidate();
      }
    }

    public Overridable<double> YT
    {
      get { return this.ytValue; }
      set
      {
        ytValue = value;
        this.Invalidate();
      }
    }

    public Overridable<double> BT
    {
      get { return this.btValue; }
      set
      {
        btValue = value;
        this.Invalidate();
      }
    }

    public Dictionary<RedressingType, T0> ZT
    {
      get { return this.calculations; }
    }

    public Dictionary<RedressingType, NOD<T0>> ST
    {
      get { return this.redressings; }
    }

    /// <summary>
    /// Builds a new CSD from the gear on every read; DesignedGear returns the same thing.
    /// </summary>
    public CSD HG
    {
      get { return new CSD(gear); }
    }

    // The gear as designed, before shaving: the one measurements are shown on.
    public CSD DesignedGear => HG;

    public double TG
    {
      get { return tolerance; }
      set
      {
        this.tolerance = value;
        this.Invalidate();
      }
    }

    public double DG
    {
      get { return this.dgValue; }
      set
      {
        dgValue = value;
        this.Invalidate();
      }
    }

    /// <summary>
    /// UG, EG, JG, QG, RG and KG are assigned only in the constructor through private setters and
    /// do not call Invalidate.
    /// </summary>
    public Overridable<double> UG
    {
      get { return this.ugValue; }
      private set { this.ugValue = value; }
    }

    public Overridable<double> EG
    {
      get { return this.egValue; }
      private set { this.egValue = value; }
    }

    public Overridable<double> JG
    {
      get { return this.jgValue; }
      private set { this.jgValue = value; }
    }
    public Overridable<double> QG
    {
      get { return this.qgValue; }
      private set { this.qgValue = value; }
    }
    public Overridable<double> RG
    {
      get { return this.rgValue; }
      private set { this.rgValue = value; }
    }
    public Overridable<double> KG
    {
      get { return this.kgValue; }
      private set { this.kgValue = value; }
    }

    public JKD FG
    {
      get { return this.root; }
    }

    /// <summary>
    /// These Overridable values are created once, have no setter, and changes to them do not call
    /// Invalidate.
    /// </summary>
    public Overridable<double> DepthFinishingMargin { get; } = new Overridable<double>();

    public Overridable<double> RollFinishingMargin { get; } = new Overridable<double>();

    public Overridable<double> ShaverHelixAngle { get; } = new Overridable<double>();

    public Overridable<double> Swivel { get; } = new Overridable<double>();

    public Overridable<double> SwivelDirection { get; } = new Overridable<double>();

    public Overridable<double> RadialAngle { get; } = new Overridable<double>();

    /// <summary>
    /// An alias of XG, so setting it also clears the redressings and notifies the listener.
    /// </summary>
    public double ShaverTipDiameterAdjustment { get => XG; set => XG = value; }

    public double XG
    {
      get { return this.xgValue; }
      set
      {
        this.xgValue = value;
        this.Invalidate();
      }
    }

    /// <summary>
    /// Gets or sets the active profile range calculation source.
    /// </summary>
    /// <value>The active profile range calculation source.</value>
    internal ActiveProfileRangeCalculationSource AG
    {
      get { return this.activeProfileRangeSource; }
      set
      {
        // Acts only on an actual change: it resets FG.IAV.UT and MT to null when a root exists,
        // and it does not call Invalidate.
        if (this.activeProfileRangeSource != value)
        {
          this.activeProfileRangeSource = value;
          if (FG != null)
          {
            FG.IAV.UT = null;
            FG.IAV.MT = null;
          }
        }
      }
    }

    #endregion
  }

  /// <summary>
  ///   Plunge Shaver Redressing
  /// </summary>
  [Description("Plunge Shaver Redressing")]
  public sealed class DOD : NOD<FOD>
  {
    /// <summary>
    /// The plunge counterpart of BND: it takes the same constructor arguments, with LIV creating
    /// FOD calculations.
    /// </summary>
    public DOD(CSD P, GBD TT, double GT, double DT, double UT, double MT, double ET) : base(P, TT, GT, DT, UT, MT, ET) { }

    protected override FOD LIV(CSD P, GBD TT, double GT, double DT, bool UT, string MT)
    {
      return new FOD(P, TT, GT, DT, UT, MT);
    }

    public override string Name
    {
      get { return "Plunge Shaver Redressing"; }
    }
  } 
}
