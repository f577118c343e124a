/*
 * Simulates the cutting of one gear for an owning JKD and grades the result. Subclasses supply
 * three abstract calculations: PAV for profile errors, NAV for lead errors per flank and tooth,
 * and VAV for pitch errors per flank. This class caches each result set behind its own
 * "calculated" flag and turns the errors into the ISO and AGMA quality grades held in NKD and IKD
 * objects. It also assembles report tables from those grades. Any setting change goes through CTV
 * to OAV, which clears every flag so the next read recomputes. XNET runs the calculations in the
 * order profile, lead, pitch, and LAV builds reports only once FNET and YIET both hold.
 */
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
  /// <summary>
  /// Abstract base for a process simulation. The instance acts as either the finish or the rough
  /// simulation of its owner, depending on whether the owner's SJET refers to it (see BAET).
  /// </summary>
  [Description("Cutter Process Simulation")]
  public abstract class TCD : HDV, XYM, CYM
  {
    /// <summary>
    /// Set once by the constructor. It supplies the gear design read through RIV and decides the
    /// finish/rough identity.
    /// </summary>
    private readonly JKD owner;
    /// <summary>
    /// Positions across the face width, in percent from 0 to 100, at which profile results are
    /// reported. The constructor seeds it with the single value 50.
    /// </summary>
    private List<double> profilePositionPercentages;
    /// <summary>
    /// Read only through YIET, which also requires FNET. A stale true is therefore hidden after OAV
    /// clears the calculation flags.
    /// </summary>
    private bool resultsValid;
    private bool leadCalculated;
    private double lead;
    private bool profileErrorsCalculated;
    /// <summary>
    /// Result of PAV. A null array makes CalculateProfileErrors return false and makes
    /// CalculateQualityGrades skip grading.
    /// </summary>
    private ZKD[] profileErrors;
    private bool leadErrorsCalculated;
    /// <summary>
    /// Index i holds the left-flank result for tooth SAET[i]. rightLeadErrors mirrors it for the
    /// right flank. Both arrays have ZAET entries.
    /// </summary>
    private WKD[] leftLeadErrors;
    private WKD[] rightLeadErrors;
    private bool pitchErrorsCalculated;
    private double[] leftPitchErrors;
    private double[] rightPitchErrors;
    /// <summary>
    /// Guards CalculateQualityGrades and is cleared by OAV. XNET's SetCalculated does not touch it.
    /// </summary>
    private bool qualityGradesCalculated;
    private NKD leftLeadIsoGrades;
    private NKD rightLeadIsoGrades;
    private NKD[] leftProfileIsoGrades;
    private NKD[] rightProfileIsoGrades;
    private NKD leftPitchIsoGrades;
    private NKD rightPitchIsoGrades;
    private IKD leftLeadAgmaGrades;
    private IKD rightLeadAgmaGrades;
    private IKD[] leftProfileAgmaGrades;
    private IKD[] rightProfileAgmaGrades;
    private IKD leftPitchAgmaGrades;
    private IKD rightPitchAgmaGrades;
    /// <summary>
    /// Status from the last XNET run. updateStatus merges it into the live status unless it is null
    /// or its OPL is set.
    /// </summary>
    private HAL calculationStatus;
    /// <summary>
    /// Step counts are only stored here. Changing them through GIET or DIET invalidates all cached
    /// results.
    /// </summary>
    private int numberOfProfileSteps = 20;
    private int numberOfLeadSteps = 100;
    /// <summary>
    /// Tagged with BJV, as are the following persisted settings. The defaults are 5E-05 per step in
    /// length units.
    /// </summary>
    [BJV("RollingDistancePerStep")]
    private double rollingDistancePerStep = 5E-05;
    [BJV("LeadDistancePerStep")]
    private double leadDistancePerStep = 5E-05;
    [BJV("NumberOfTeethToCalculate")]
    private int numberOfTeethToCalculate = 4;
    /// <summary>
    /// Measured lead and profile limits are fractions from 0 to 1. The defaults cover the span from
    /// 5% to 95%.
    /// </summary>
    [BJV("StartOfMeasuredLead")]
    private double startOfMeasuredLead = 0.05;
    [BJV("EndOfMeasuredLead")]
    private double endOfMeasuredLead = 0.95;
    [BJV("StartOfMeasuredProfile")]
    private double startOfMeasuredProfile = 0.05;
    [BJV("EndOfMeasuredProfile")]
    private double endOfMeasuredProfile = 0.95;
    /// <summary>
    /// Reported by XNET when the owner's gear set has errors; no calculation is attempted in that
    /// case.
    /// </summary>
    private static readonly TranslatableString0Parameters gearSetHasErrorsMessage = (TranslatableString0Parameters) "Cannot perform calculation. Gear set design has errors.";

    /// <summary>
    /// Returns the profile errors. CalculateQualityGrades reads the RT member of each element for
    /// left-flank grades and KT for right-flank grades. The reports index the resulting arrays by
    /// HIET position, so the array needs at least TIET elements.
    /// </summary>
    protected abstract ZKD[] PAV(TaskProgress progress);

    /// <summary>
    /// Returns the lead error of one flank for the given tooth number taken from SAET. A null
    /// return makes CalculateLeadErrors fail, and an abort is detected through progress.IsAborting.
    /// </summary>
    public abstract WKD NAV(CylindricalFlanks flank, int tooth, TaskProgress progress);

    /// <summary>
    /// Returns pitch errors for one flank. A NaN in the result marks the calculation as failed.
    /// CalculateQualityGrades calls this again with NullTaskProgress rather than reusing the cached
    /// arrays.
    /// </summary>
    public abstract double[] VAV(CylindricalFlanks flank, TaskProgress progress);

    public JKD YAET
    {
      get
      {
        return this.owner;
      }
    }

    public DZU RIV
    {
      get
      {
        return this.YAET.BNL;
      }
    }

    /// <summary>
    /// Reference comparison with the owner's SJET. This choice drives Name ("Finish" or "Rough")
    /// and which owner object MQL returns.
    /// </summary>
    public bool BAET
    {
      get
      {
        return (object) this == (object) this.YAET.SJET;
      }
    }

    /// <summary>
    /// Returns the owner's QJET for the finish simulation and DJET for the rough one.
    /// </summary>
    public IYD MQL
    {
      get
      {
        if (this.BAET)
          return this.YAET.QJET;
        else
          return this.YAET.DJET;
      }
    }

    [SFL("Number of Teeth To Calculate", new UVL[] { })]
    public int ZAET
    {
      get
      {
        return this.numberOfTeethToCalculate;
      }
      set
      {
        // At least one tooth is required because SAET divides by this count and the result arrays
        // are sized by it.
        if (value < 1)
          throw new ArgumentException("Needs to calculate at least 1 tooth. ");
        this.numberOfTeethToCalculate = value;
        // Tooth selection changes, so every cached result is invalidated.
        this.CTV();
      }
    }

    /// <summary>
    /// Spreads ZAET tooth indices evenly over 0..RIV.SYO. Adding 0.5 before truncation rounds to
    /// nearest. For example, SYO=17 and ZAET=4 give 0, 4.25→4, 8.5→9 and 12.75→13, so the result is
    /// [0,4,9,13]. The array is rebuilt on every read.
    /// </summary>
    public int[] SAET
    {
      get
      {
        int[] numArray = new int[this.ZAET];
        for (int index = 0; index < this.ZAET; ++index)
          numArray[index] = (int) ((double) (index * this.RIV.SYO) / (double) this.ZAET + 0.5);
        return numArray;
      }
    }

    public List<double> HIET
    {
      get
      {
        return this.profilePositionPercentages;
      }
      set
      {
        // Each value is checked before the list is stored, so a bad entry leaves the previous list
        // in place. An empty list is accepted and produces no profile sections in the reports.
        foreach (double num in value)
        {
          if (num < 0.0 || num > 100.0)
            throw new ArgumentException("Percentages must be between 0 and 100. ");
        }
        // The caller's list object is stored directly, not copied.
        this.profilePositionPercentages = value;
        this.CTV();
      }
    }

    public int TIET
    {
      get
      {
        return this.HIET.Count;
      }
    }

    public int GIET
    {
      get
      {
        return this.numberOfProfileSteps;
      }
      set
      {
        // No range check is made here; the value only invalidates results through CTV.
        this.numberOfProfileSteps = value;
        this.CTV();
      }
    }

    public int DIET
    {
      get
      {
        return this.numberOfLeadSteps;
      }
      set
      {
        this.numberOfLeadSteps = value;
        this.CTV();
      }
    }

    [CategoryAttribute("ISO Classification")]
    [Description("")]
    [SFL("Start Of Measured Lead", MeasurementType.Percentage, new UVL[] { })]
    public double UIET
    {
      get
      {
        return this.startOfMeasuredLead;
      }
      set
      {
        // Stores a fraction from 0 to 1; the message's 0–100% is the display form. This setter
        // does not call CTV, so cached errors and grades are kept. UPET reads the new value on its
        // next call.
        if (value < 0.0 || value > 1.0)
          throw new InvalidOperationException("The input value must be between 0 and 100%");
        this.startOfMeasuredLead = value;
      }
    }

    [CategoryAttribute("ISO Classification")]
    [Description("")]
    [SFL("End Of Measured Lead", MeasurementType.Percentage, new UVL[] { })]
    public double MIET
    {
      get
      {
        return this.endOfMeasuredLead;
      }
      set
      {
        // Same 0–1 rule as UIET. This value is the upper end of the UPET range.
        if (value < 0.0 || value > 1.0)
          throw new InvalidOperationException("The input value must be between 0 and 100%");
        this.endOfMeasuredLead = value;
      }
    }

    [CategoryAttribute("ISO Classification")]
    [SFL("Start Of Measured Profile", MeasurementType.Percentage, new UVL[] { })]
    [Description("")]
    public double EIET
    {
      get
      {
        return this.startOfMeasuredProfile;
      }
      set
      {
        // Same 0–1 rule. This value is read by MPET as the start fraction of the span between HZFT
        // and JBFT.
        if (value < 0.0 || value > 1.0)
          throw new InvalidOperationException("The input value must be between 0 and 100%");
        this.startOfMeasuredProfile = value;
      }
    }

    [CategoryAttribute("ISO Classification")]
    [Description("")]
    [SFL("End Of Measured Profile", MeasurementType.Percentage, new UVL[] { })]
    public double JIET
    {
      get
      {
        return this.endOfMeasuredProfile;
      }
      set
      {
        // Same 0–1 rule. MPET measures this value back from JBFT, so 0.95 leaves the last 5% of
        // the span unused.
        if (value < 0.0 || value > 1.0)
          throw new InvalidOperationException("The input value must be between 0 and 100%");
        this.endOfMeasuredProfile = value;
      }
    }

    [SFL("Rolling Distance Per Step", MeasurementType.Length, new UVL[] { })]
    public double QIET
    {
      get
      {
        return this.rollingDistancePerStep;
      }
      set
      {
        // Step sizes invalidate all cached results, unlike the measured-range fractions above.
        this.rollingDistancePerStep = value;
        this.CTV();
      }
    }

    [SFL("Lead Distance Per Step", MeasurementType.Length, new UVL[] { })]
    public double RIET
    {
      get
      {
        return this.leadDistancePerStep;
      }
      set
      {
        this.leadDistancePerStep = value;
        this.CTV();
      }
    }

    /// <summary>
    /// Converts each HIET percentage into an offset from the middle of RIV.JRV, which the reports
    /// label "from middle of face width". For example, with JRV=20, 50% gives 10−10=0 and 25% gives
    /// 5−10=−5.
    /// </summary>
    public double[] KIET
    {
      get
      {
        double[] numArray = new double[this.TIET];
        for (int index = 0; index < this.TIET; ++index)
        {
          double num = this.HIET[index];
          numArray[index] = num / 100.0 * this.RIV.JRV - 0.5 * this.RIV.JRV;
        }
        return numArray;
      }
    }

    /// <summary>
    /// Reading this may run PAV with no progress reporting. It can return null when PAV failed.
    /// </summary>
    public ZKD[] CIET
    {
      get
      {
        this.CalculateProfileErrors(TaskProgress.NullTaskProgress);
        return this.profileErrors;
      }
    }

    /// <summary>
    /// Returns whether profile errors exist. The flag is set before PAV runs, so a read of CIET
    /// during PAV returns the current field instead of recursing. An abort clears the flag so the
    /// next call retries. A null result stays cached and returns false until OAV clears the flag.
    /// </summary>
    private bool CalculateProfileErrors(TaskProgress progress)
    {
      if (!this.profileErrorsCalculated)
      {
        this.profileErrorsCalculated = true;
        this.profileErrors = this.PAV(progress);
        if (progress.IsAborting)
          this.profileErrorsCalculated = false;
      }
      return this.profileErrors != null;
    }

    public double XIET
    {
      get
      {
        // Gives +1 for a right-hand gear and −1 otherwise. AIET applies the same sign rule to
        // flanks.
        return this.RIV.CLFT == Hand.Right ? 1.0 : -1.0;
      }
    }

    public double AIET(CylindricalFlanks flank)
    {
      return flank == CylindricalFlanks.Right ? 1.0 : -1.0;
    }

    public WKD[] IIET
    {
      get
      {
        this.CalculateLeadErrors(TaskProgress.NullTaskProgress);
        return this.leftLeadErrors;
      }
    }

    public WKD[] PIET
    {
      get
      {
        this.CalculateLeadErrors(TaskProgress.NullTaskProgress);
        return this.rightLeadErrors;
      }
    }

    /// <summary>
    /// Left-flank lead results come first, then right-flank, giving 2×ZAET entries once lead errors
    /// are calculated.
    /// </summary>
    public WKD[] NIET
    {
      get
      {
        WKD[] wkdArray = new WKD[this.IIET.Length + this.PIET.Length];
        int index1 = 0;
        for (int index2 = 0; index2 < this.IIET.Length; ++index2)
        {
          wkdArray[index1] = this.IIET[index2];
          ++index1;
        }
        for (int index2 = 0; index2 < this.PIET.Length; ++index2)
        {
          wkdArray[index1] = this.PIET[index2];
          ++index1;
        }
        return wkdArray;
      }
    }

    /// <summary>
    /// Any flank other than Left or Right throws. The cached arrays are returned directly, so
    /// callers share them.
    /// </summary>
    public double[] OIET(CylindricalFlanks flank)
    {
      this.CalculatePitchErrors(TaskProgress.NullTaskProgress);
      if (flank == CylindricalFlanks.Left)
        return this.VIET;
      if (flank == CylindricalFlanks.Right)
        return this.LIET;
      throw new InvalidOperationException("Pitch Error only for left or right flanks.");
    }

    public double[] VIET
    {
      get
      {
        this.CalculatePitchErrors(TaskProgress.NullTaskProgress);
        return this.leftPitchErrors;
      }
    }

    public double[] LIET
    {
      get
      {
        this.CalculatePitchErrors(TaskProgress.NullTaskProgress);
        return this.rightPitchErrors;
      }
    }

    /// <summary>
    /// Left pitch values come first, then right. The count taken from each flank equals the length
    /// of the matching lead array.
    /// </summary>
    public double[] WIET
    {
      get
      {
        double[] numArray = new double[this.IIET.Length + this.PIET.Length];
        int index1 = 0;
        for (int index2 = 0; index2 < this.IIET.Length; ++index2)
        {
          numArray[index1] = this.VIET[index2];
          ++index1;
        }
        for (int index2 = 0; index2 < this.PIET.Length; ++index2)
        {
          numArray[index1] = this.LIET[index2];
          ++index1;
        }
        return numArray;
      }
    }

    /// <summary>
    /// Every instance starts with one profile position at mid face width (50%), which XML loading
    /// may replace.
    /// </summary>
    protected TCD(JKD owner)
    {
      this.owner = owner;
      this.profilePositionPercentages = new List<double>();
      this.profilePositionPercentages.Add(50.0);
    }

    protected TCD(JKD owner, XmlElement element)
      : this(owner)
    {
      // Runs after the chained constructor, so values read from the element override the field
      // defaults and the 50% seed.
      HRV.UG<TCD>(element, this);
    }

    /// <summary>
    /// Creates a child element under parent, writes this object's tagged members into it, and then
    /// lets subclasses add their own data through YGO.
    /// </summary>
    public void ZHV(XmlElement parent, string elementName)
    {
      XmlElement element = HRV.WT((XmlNode) parent, elementName);
      AUL.ET((object) element, (object) this, false, (Type) null);
      this.YGO(element);
    }

    /// <summary>
    /// Empty hook for subclasses to append extra XML to the element written by ZHV.
    /// </summary>
    protected virtual void YGO(XmlElement element)
    {
    }

    public void CTV()
    {
      this.OAV();
    }

    /// <summary>
    /// Invalidates everything. IOO runs first, then every calculation flag is cleared, including
    /// the lead flag so ZIET recomputes. The cached arrays are kept but are overwritten on the next
    /// calculation. Subclasses overriding this should keep these resets.
    /// </summary>
    public virtual void OAV()
    {
      this.IOO();
      this.leadCalculated = false;
      this.profileErrorsCalculated = false;
      this.leadErrorsCalculated = false;
      this.pitchErrorsCalculated = false;
      this.QualityGradesCalculated = false;
      this.YIET = false;
    }

    public bool YIET
    {
      get
      {
        // Valid results need all three error sets calculated, so this reports false after OAV
        // regardless of resultsValid.
        if (!this.FNET)
          return false;
        return this.resultsValid;
      }
      // The setter only stores a changed value; it raises no notification itself.
      protected set
      {
        if (this.resultsValid == value)
          return;
        this.resultsValid = value;
      }
    }

    public bool BIET
    {
      // False only for LKD instances. The reports then omit the pitch sections and the pitch rows
      // of the summary.
      get
      {
        if (this is LKD)
          return false;
        return true;
      }
    }

    public double ZIET
    {
      get
      {
        this.CalculateLead();
        return this.lead;
      }
    }

    /// <summary>
    /// Computed once until OAV clears the flag. When RIV.MBO is zero the lead is set to the
    /// constant 1E+20 instead of dividing. Otherwise lead = ZNJT / tan(BNJT); for example, ZNJT=0.1
    /// and BNJT=0.5 rad (tan≈0.546) give ≈0.183.
    /// </summary>
    private void CalculateLead()
    {
      if (this.leadCalculated)
        return;
      this.leadCalculated = true;
      if (this.RIV.MBO == 0.0)
      {
        this.lead = 1E+20;
      }
      else
      {
        DZU riv = this.RIV;
        double num = System.Math.Tan(this.RIV.BNJT);
        this.lead = riv.ZNJT / num;
      }
    }

    /// <summary>
    /// A progress task is created on every call, even when results are cached, and is completed on
    /// every exit path. For each tooth the left flank is computed before the right. An abort clears
    /// the flag and returns false so a later call restarts. A null result returns false but leaves
    /// the flag set, so the failure stays cached until OAV.
    /// </summary>
    private bool CalculateLeadErrors(TaskProgress progress)
    {
      TaskProgress taskProgress = progress.CreateNewTask("Lead Error Calculation", (long) (this.ZAET - 1), true, false, false);
      if (!this.leadErrorsCalculated)
      {
        this.leadErrorsCalculated = true;
        this.leftLeadErrors = new WKD[this.ZAET];
        this.rightLeadErrors = new WKD[this.ZAET];
        for (int index = 0; index < this.ZAET; ++index)
        {
          taskProgress.UpdateStatus("Tooth " + (index + 1).ToString() + " of " + this.ZAET.ToString() + "...");
          this.leftLeadErrors[index] = this.NAV(CylindricalFlanks.Left, this.SAET[index], taskProgress);
          if (taskProgress.IsAborting)
          {
            this.leadErrorsCalculated = false;
            taskProgress.Complete();
            return false;
          }
          this.rightLeadErrors[index] = this.NAV(CylindricalFlanks.Right, this.SAET[index], taskProgress);
          if (taskProgress.IsAborting)
          {
            this.leadErrorsCalculated = false;
            taskProgress.Complete();
            return false;
          }
          if (this.leftLeadErrors[index] == null || this.rightLeadErrors[index] == null)
          {
            taskProgress.UpdateStatus("Cannot calculate lead errors");
            taskProgress.Complete();
            return false;
          }
          taskProgress.UpdateStatusWithIncrement("Done");
        }
      }
      taskProgress.Complete();
      return true;
    }

    /// <summary>
    /// Both flanks are computed in one pass. A NaN in either flank returns false for this call, but
    /// the flag stays set, so later calls return true with the same arrays until OAV clears it.
    /// </summary>
    private bool CalculatePitchErrors(TaskProgress progress)
    {
      if (!this.pitchErrorsCalculated)
      {
        this.pitchErrorsCalculated = true;
        this.leftPitchErrors = this.VAV(CylindricalFlanks.Left, progress);
        this.rightPitchErrors = this.VAV(CylindricalFlanks.Right, progress);
        if (this.leftPitchErrors.Any<double>((Func<double, bool>) (value => double.IsNaN(value))) || this.rightPitchErrors.Any<double>((Func<double, bool>) (value => double.IsNaN(value))))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Overall ISO result: the largest of the pitch, profile and lead grade numbers over both
    /// flanks. SummaryReport shows it as the achieved ISO 1328 grade.
    /// </summary>
    public int TPET
    {
      get
      {
        int num = this.KPET(CylindricalFlanks.Left);
        int val1_1 = System.Math.Max(num, this.KPET(CylindricalFlanks.Right));
        int val1_2 = System.Math.Max(val1_1, this.RPET(CylindricalFlanks.Left));
        int val1_3 = System.Math.Max(val1_2, this.RPET(CylindricalFlanks.Right));
        int val1_4 = System.Math.Max(val1_3, this.QPET(CylindricalFlanks.Left));
        return System.Math.Max(val1_4, this.QPET(CylindricalFlanks.Right));
      }
    }

    /// <summary>
    /// Looks up the design's total profile tolerance chart value at position. args[0] must be a
    /// CylindricalFlanks; any other first argument makes the cast throw.
    /// </summary>
    public double GPET(double position, params object[] args)
    {
      return this.RIV.IKL.TJAT((CylindricalFlanks) args[0]).FXL(MicroGeometryProfileToleranceCharts.TotalProfile, position).FXL;
    }

    /// <summary>
    /// Same lookup as GPET but on the total lead chart.
    /// </summary>
    public double DPET(double position, params object[] args)
    {
      return this.RIV.IKL.TJAT((CylindricalFlanks) args[0]).FXL(MicroGeometryLeadToleranceCharts.TotalLead, position).FXL;
    }

    /// <summary>
    /// Scales the lead fractions by RIV.JRV. For example, UIET=0.05, MIET=0.95 and JRV=20 give the
    /// range 1 to 19.
    /// </summary>
    public DoubleRange UPET
    {
      get
      {
        return new DoubleRange(this.UIET * this.RIV.JRV, this.MIET * this.RIV.JRV);
      }
    }

    /// <summary>
    /// Interpolates between HZFT and JBFT. For example, HZFT=10, JBFT=20, EIET=0.05 and JIET=0.95
    /// give 10+0.5=10.5 and 20−0.5=19.5.
    /// </summary>
    public DoubleRange MPET
    {
      get
      {
        return new DoubleRange(this.RIV.HZFT + this.EIET * (this.RIV.JBFT - this.RIV.HZFT), this.RIV.JBFT - (1.0 - this.JIET) * (this.RIV.JBFT - this.RIV.HZFT));
      }
    }

    public NKD EPET
    {
      get
      {
        this.CalculateQualityGrades();
        return this.leftLeadIsoGrades;
      }
    }

    public NKD JPET
    {
      get
      {
        this.CalculateQualityGrades();
        return this.rightLeadIsoGrades;
      }
    }

    /// <summary>
    /// Takes the grade number ST from the left or right lead ISO grades; any flank other than Left
    /// is treated as Right.
    /// </summary>
    public int QPET(CylindricalFlanks flank)
    {
      return (flank != CylindricalFlanks.Left ? this.JPET : this.EPET).ST;
    }

    /// <summary>
    /// Takes the largest ST over all profile positions of the flank. An empty grade array gives 0.
    /// </summary>
    public int RPET(CylindricalFlanks flank)
    {
      NKD[] nkdArray = flank != CylindricalFlanks.Left ? this.RightProfileIsoGrades : this.LeftProfileIsoGrades;
      int val1 = 0;
      foreach (NKD nkd in nkdArray)
        val1 = System.Math.Max(val1, nkd.ST);
      return val1;
    }

    public int KPET(CylindricalFlanks flank)
    {
      return this.GetPitchIsoGrades(flank).ST;
    }

    private NKD[] LeftProfileIsoGrades
    {
      get
      {
        this.CalculateQualityGrades();
        return this.leftProfileIsoGrades;
      }
    }

    private NKD[] RightProfileIsoGrades
    {
      get
      {
        this.CalculateQualityGrades();
        return this.rightProfileIsoGrades;
      }
    }

    public NKD XPET
    {
      get
      {
        this.CalculateQualityGrades();
        return this.leftPitchIsoGrades;
      }
    }

    public NKD APET
    {
      get
      {
        this.CalculateQualityGrades();
        return this.rightPitchIsoGrades;
      }
    }

    private NKD GetPitchIsoGrades(CylindricalFlanks flank)
    {
      if (flank == CylindricalFlanks.Left)
        return this.XPET;
      if (flank == CylindricalFlanks.Right)
        return this.APET;
      throw new ArgumentException("Unrecognised Flank.");
    }

    private bool QualityGradesCalculated
    {
      get
      {
        return this.qualityGradesCalculated;
      }
      set
      {
        this.qualityGradesCalculated = value;
      }
    }

    /// <summary>
    /// Grades are built only when profile errors exist; reading CIET, IIET and PIET here may
    /// trigger those calculations. If CIET is null the flag stays clear and grading is retried on
    /// each read. Lead and profile grades come from the cached errors. Pitch grades call VAV again,
    /// once for ISO and once for AGMA per flank. One profile grade is created per CIET element, for
    /// each flank and each standard.
    /// </summary>
    private void CalculateQualityGrades()
    {
      if (this.QualityGradesCalculated || this.CIET == null)
        return;
      this.QualityGradesCalculated = true;
      this.leftLeadIsoGrades = new NKD(this.RIV, this.IIET, ToleranceTypes.Lead);
      this.rightLeadIsoGrades = new NKD(this.RIV, this.PIET, ToleranceTypes.Lead);
      this.leftProfileIsoGrades = new NKD[this.CIET.Length];
      this.rightProfileIsoGrades = new NKD[this.CIET.Length];
      for (int index = 0; index < this.CIET.Length; ++index)
      {
        this.leftProfileIsoGrades[index] = new NKD(this.RIV, this.CIET[index].RT, ToleranceTypes.Profile);
        this.rightProfileIsoGrades[index] = new NKD(this.RIV, this.CIET[index].KT, ToleranceTypes.Profile);
      }
      this.leftPitchIsoGrades = new NKD(this.RIV, this.VAV(CylindricalFlanks.Left, TaskProgress.NullTaskProgress));
      this.rightPitchIsoGrades = new NKD(this.RIV, this.VAV(CylindricalFlanks.Right, TaskProgress.NullTaskProgress));
      this.leftLeadAgmaGrades = new IKD(this.RIV, this.IIET, ToleranceTypes.Lead);
      this.rightLeadAgmaGrades = new IKD(this.RIV, this.PIET, ToleranceTypes.Lead);
      this.leftProfileAgmaGrades = new IKD[this.CIET.Length];
      this.rightProfileAgmaGrades = new IKD[this.CIET.Length];
      for (int index = 0; index < this.CIET.Length; ++index)
      {
        this.leftProfileAgmaGrades[index] = new IKD(this.RIV, this.CIET[index].RT, ToleranceTypes.Profile);
        this.rightProfileAgmaGrades[index] = new IKD(this.RIV, this.CIET[index].KT, ToleranceTypes.Profile);
      }
      this.leftPitchAgmaGrades = new IKD(this.RIV, this.VAV(CylindricalFlanks.Left, TaskProgress.NullTaskProgress));
      this.rightPitchAgmaGrades = new IKD(this.RIV, this.VAV(CylindricalFlanks.Right, TaskProgress.NullTaskProgress));
    }

    /// <summary>
    /// AGMA counterpart of TPET: the largest grade over pitch, profile and lead on both flanks. The
    /// summary prefixes it with "A".
    /// </summary>
    public int OPET
    {
      get
      {
        int num = this.GetAgmaPitchGrade(CylindricalFlanks.Left);
        int val1_1 = System.Math.Max(num, this.GetAgmaPitchGrade(CylindricalFlanks.Right));
        int val1_2 = System.Math.Max(val1_1, this.GetAgmaProfileGrade(CylindricalFlanks.Left));
        int val1_3 = System.Math.Max(val1_2, this.GetAgmaProfileGrade(CylindricalFlanks.Right));
        int val1_4 = System.Math.Max(val1_3, this.GetAgmaLeadGrade(CylindricalFlanks.Left));
        return System.Math.Max(val1_4, this.GetAgmaLeadGrade(CylindricalFlanks.Right));
      }
    }

    public IKD VPET
    {
      get
      {
        this.CalculateQualityGrades();
        return this.leftLeadAgmaGrades;
      }
    }

    public IKD LPET
    {
      get
      {
        this.CalculateQualityGrades();
        return this.rightLeadAgmaGrades;
      }
    }

    /// <summary>
    /// Any flank other than Left reads the right-flank AGMA lead grades.
    /// </summary>
    private int GetAgmaLeadGrade(CylindricalFlanks flank)
    {
      return (flank != CylindricalFlanks.Left ? this.LPET : this.VPET).ST;
    }

    /// <summary>
    /// Largest AGMA profile ST over all positions of the flank; 0 when there are no positions.
    /// </summary>
    private int GetAgmaProfileGrade(CylindricalFlanks flank)
    {
      IKD[] ikdArray = flank != CylindricalFlanks.Left ? this.RightProfileAgmaGrades : this.LeftProfileAgmaGrades;
      int val1 = 0;
      foreach (IKD ikd in ikdArray)
        val1 = System.Math.Max(val1, ikd.ST);
      return val1;
    }

    private int GetAgmaPitchGrade(CylindricalFlanks flank)
    {
      return this.GetPitchAgmaGrades(flank).ST;
    }

    private IKD[] LeftProfileAgmaGrades
    {
      get
      {
        this.CalculateQualityGrades();
        return this.leftProfileAgmaGrades;
      }
    }

    private IKD[] RightProfileAgmaGrades
    {
      get
      {
        this.CalculateQualityGrades();
        return this.rightProfileAgmaGrades;
      }
    }

    public IKD HNET
    {
      get
      {
        this.CalculateQualityGrades();
        return this.leftPitchAgmaGrades;
      }
    }

    public IKD TNET
    {
      get
      {
        this.CalculateQualityGrades();
        return this.rightPitchAgmaGrades;
      }
    }

    private IKD GetPitchAgmaGrades(CylindricalFlanks flank)
    {
      if (flank == CylindricalFlanks.Left)
        return this.HNET;
      if (flank == CylindricalFlanks.Right)
        return this.TNET;
      throw new ArgumentException("Unrecognised Flank.");
    }

    /// <summary>
    /// Check order matters. Missing calculations give the "not ready" message. Calculated but
    /// invalid results (for example after XNET marks them calculated without running) give the
    /// "cannot be run" message. Only valid results produce the three report tables.
    /// </summary>
    public virtual YQE LAV
    {
      get
      {
        YQE yqe = new YQE();
        if (!this.FNET)
        {
          yqe.FGO((object) new JRE("Results not ready. Please click on the Update button to perform the calculations. "));
          return yqe;
        }
        if (!this.YIET)
        {
          yqe.FGO((object) new JRE("Process Simulation cannot be run. Please make sure a suitable cutter is selected. "));
          return yqe;
        }
        yqe.FGO((object) this.SummaryReport);
        yqe.FGO((object) this.IsoReport);
        yqe.FGO((object) this.AgmaReport);
        return yqe;
      }
    }

    /// <summary>
    /// Summary tables: overall ISO and AGMA grades, then per-flank profile and lead grades for each
    /// standard. Pitch rows appear only when BIET holds.
    /// </summary>
    private PRE SummaryReport
    {
      get
      {
        PRE pre = new PRE();
        pre.IXPT("Quality Grade Report for " + this.YAET.Name, 3);
        pre.ONB((object) "Achieved ISO 1328 Quality Grade", (object) this.TPET, (object) "");
        pre.ONB((object) "Achieved AGMA 2015 Quality Grade", (object) ("A" + this.OPET.ToString()), (object) "");
        pre.JXPT(3);
        pre.IXPT("ISO Summary", 3);
        pre.ONB((object) "", (object) "Left Flank", (object) "Right Flank");
        pre.ONB((object) "Achieved Profile Quality Grade", (object) this.RPET(CylindricalFlanks.Left), (object) this.RPET(CylindricalFlanks.Right));
        pre.ONB((object) "Achieved Lead Quality Grade", (object) this.QPET(CylindricalFlanks.Left), (object) this.QPET(CylindricalFlanks.Right));
        if (this.BIET)
          pre.ONB((object) "Achieved Pitch Quality Grade", (object) this.KPET(CylindricalFlanks.Left), (object) this.KPET(CylindricalFlanks.Right));
        pre.JXPT(3);
        pre.IXPT("AGMA Summary", 3);
        pre.ONB((object) "", (object) "Left Flank", (object) "Right Flank");
        pre.ONB((object) "Achieved Profile Quality Grade", (object) this.GetAgmaProfileGrade(CylindricalFlanks.Left), (object) this.GetAgmaProfileGrade(CylindricalFlanks.Right));
        pre.ONB((object) "Achieved Lead Quality Grade", (object) this.GetAgmaLeadGrade(CylindricalFlanks.Left), (object) this.GetAgmaLeadGrade(CylindricalFlanks.Right));
        if (this.BIET)
          pre.ONB((object) "Achieved Pitch Quality Grade", (object) this.GetAgmaPitchGrade(CylindricalFlanks.Left), (object) this.GetAgmaPitchGrade(CylindricalFlanks.Right));
        pre.JXPT(3);
        return pre;
      }
    }

    /// <summary>
    /// For each HIET position, a left and a right profile section are written, indexed into the
    /// profile grade arrays by that position. Lead sections follow, then pitch sections when BIET
    /// holds.
    /// </summary>
    private PRE IsoReport
    {
      get
      {
        PRE pre = new PRE();
        int n = 5;
        pre.IXPT("ISO Quality Grade Report", n);
        for (int index = 0; index < this.KIET.Length; ++index)
        {
          pre.IXPT("Profile Deviation - Left Flank (" + SCV.SD.GEQG(this.KIET[index], true) + " from middle of face width)", n);
          this.AddIsoDeviationRows(this.LeftProfileIsoGrades[index], pre, true);
          this.AddIsoToleranceRows(this.LeftProfileIsoGrades[index], pre, true);
          pre.JXPT(n);
          pre.IXPT("Profile Deviation - Right Flank (" + SCV.SD.GEQG(this.KIET[index], true) + " from middle of face width)", n);
          this.AddIsoDeviationRows(this.RightProfileIsoGrades[index], pre, true);
          this.AddIsoToleranceRows(this.RightProfileIsoGrades[index], pre, true);
          pre.JXPT(n);
        }
        pre.IXPT("Lead Deviation - Left Flank", n);
        this.AddIsoDeviationRows(this.EPET, pre, false);
        this.AddIsoToleranceRows(this.EPET, pre, false);
        pre.JXPT(n);
        pre.IXPT("Lead Deviation - Right Flank", n);
        this.AddIsoDeviationRows(this.JPET, pre, false);
        this.AddIsoToleranceRows(this.JPET, pre, false);
        pre.JXPT(n);
        if (this.BIET)
        {
          pre.IXPT("Pitch Deviation - Left Flank", n);
          this.AddIsoPitchRows(pre, CylindricalFlanks.Left);
          pre.JXPT(n);
          pre.IXPT("Pitch Deviation - Right Flank", n);
          this.AddIsoPitchRows(pre, CylindricalFlanks.Right);
          pre.JXPT(n);
        }
        return pre;
      }
    }

    /// <summary>
    /// Same layout as IsoReport but built from the AGMA grade objects, with AGMA symbol captions.
    /// </summary>
    private PRE AgmaReport
    {
      get
      {
        PRE pre = new PRE();
        int n = 5;
        pre.IXPT("AGMA Quality Grade Report", n);
        for (int index = 0; index < this.KIET.Length; ++index)
        {
          pre.IXPT("Profile Deviation - Left Flank (" + SCV.SD.GEQG(this.KIET[index], true) + " from middle of face width)", n);
          this.AddAgmaDeviationRows(this.LeftProfileAgmaGrades[index], pre, true);
          this.AddAgmaToleranceRows(this.LeftProfileAgmaGrades[index], pre, true);
          pre.JXPT(n);
          pre.IXPT("Profile Deviation - Right Flank (" + SCV.SD.GEQG(this.KIET[index], true) + " from middle of face width)", n);
          this.AddAgmaDeviationRows(this.RightProfileAgmaGrades[index], pre, true);
          this.AddAgmaToleranceRows(this.RightProfileAgmaGrades[index], pre, true);
          pre.JXPT(n);
        }
        pre.IXPT("Lead Deviation - Left Flank", n);
        this.AddAgmaDeviationRows(this.VPET, pre, false);
        this.AddAgmaToleranceRows(this.VPET, pre, false);
        pre.JXPT(n);
        pre.IXPT("Lead Deviation - Right Flank", n);
        this.AddAgmaDeviationRows(this.LPET, pre, false);
        this.AddAgmaToleranceRows(this.LPET, pre, false);
        pre.JXPT(n);
        if (this.BIET)
        {
          pre.IXPT("Pitch Deviation - Left Flank", n);
          this.AddAgmaPitchRows(pre, CylindricalFlanks.Left);
          pre.JXPT(n);
          pre.IXPT("Pitch Deviation - Right Flank", n);
          this.AddAgmaPitchRows(pre, CylindricalFlanks.Right);
          pre.JXPT(n);
        }
        return pre;
      }
    }

    /// <summary>
    /// Header row, then one row per SAET tooth with 1-based numbering, then an Average row. Both
    /// NKD and IKD grades are passed in through this PKD parameter. isProfile chooses between the α
    /// (profile) and β (lead) symbol captions.
    /// </summary>
    private void AddIsoDeviationRows(PKD grades, PRE report, bool isProfile)
    {
      if (isProfile)
        report.ONB((object) "Tooth", (object) ("Total Error F<sub>&alpha;</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Slope Error f<sub>H&alpha;</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Form Error f<sub>f&alpha;</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) "");
      else
        report.ONB((object) "Tooth", (object) ("Total Error F<sub>&beta;</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Slope Error f<sub>H&beta;</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Form Error f<sub>f&beta;</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) "");
      for (int index = 0; index < this.SAET.Length; ++index)
        report.ONB((object) (this.SAET[index] + 1), (object) SCV.SU.CXY(grades.FG[index], true), (object) SCV.SU.CXY(grades.XG[index], true), (object) SCV.SU.CXY(grades.AG[index], true), (object) "");
      report.ONB((object) "Average", (object) SCV.SU.CXY(grades.OG, true), (object) SCV.SU.CXY(grades.VG, true), (object) SCV.SU.CXY(grades.LG, true), (object) "");
    }

    /// <summary>
    /// Same rows as AddIsoDeviationRows; only the captions carry the T-suffixed symbols.
    /// </summary>
    private void AddAgmaDeviationRows(PKD grades, PRE report, bool isProfile)
    {
      if (isProfile)
        report.ONB((object) "Tooth", (object) ("Total Error F<sub>&alpha;T</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Slope Error f<sub>H&alpha;T</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Form Error f<sub>f&alpha;T</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) "");
      else
        report.ONB((object) "Tooth", (object) ("Total Error F<sub>&beta;T</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Slope Error f<sub>H&beta;T</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Form Error f<sub>f&beta;T</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) "");
      for (int index = 0; index < this.SAET.Length; ++index)
        report.ONB((object) (this.SAET[index] + 1), (object) SCV.SU.CXY(grades.FG[index], true), (object) SCV.SU.CXY(grades.XG[index], true), (object) SCV.SU.CXY(grades.AG[index], true), (object) "");
      report.ONB((object) "Average", (object) SCV.SU.CXY(grades.OG, true), (object) SCV.SU.CXY(grades.VG, true), (object) SCV.SU.CXY(grades.LG, true), (object) "");
    }

    /// <summary>
    /// Tolerance and designed-grade rows are written only when the rating method is not AGMA;
    /// otherwise just JXPT is called. The obtained-grade row is written in every case.
    /// </summary>
    private void AddIsoToleranceRows(PKD grades, PRE report, bool isProfile)
    {
      int n = 5;
      if (PLG.LYY.MJUT != CylindricalGearRatingMethods.AGMA)
      {
        if (isProfile)
        {
          report.ONB((object) "ISO Tolerance", (object) SCV.SU.CXY(this.RIV.HQMT.LT, true), (object) SCV.SU.CXY(this.RIV.HQMT.NT, true), (object) SCV.SU.CXY(this.RIV.HQMT.PG, true), (object) "");
          report.JXPT(n);
          if (PLG.LYY.MJUT != CylindricalGearRatingMethods.AGMA)
            report.ONB((object) "ISO Quality Grade (Designed)", (object) this.RIV.SJMT.EXL, (object) this.RIV.SJMT.EXL, (object) this.RIV.SJMT.EXL, (object) "");
        }
        else
        {
          report.ONB((object) "ISO Tolerance", (object) SCV.SU.CXY(this.RIV.HQMT.WT, true), (object) SCV.SU.CXY(this.RIV.HQMT.OT, true), (object) SCV.SU.CXY(this.RIV.HQMT.VT, true), (object) "");
          report.JXPT(n);
          if (PLG.LYY.MJUT != CylindricalGearRatingMethods.AGMA)
            report.ONB((object) "ISO Quality Grade (Designed)", (object) this.RIV.SJMT.JXL, (object) this.RIV.SJMT.JXL, (object) this.RIV.SJMT.JXL, (object) "");
        }
      }
      else
        report.JXPT(n);
      report.ONB((object) "Quality Grade (Obtained)", (object) grades.YT, (object) grades.BT, (object) grades.ZT, (object) "");
    }

    /// <summary>
    /// The condition is the reverse of the ISO version: AGMA tolerance and designed rows are
    /// written only when the rating method is AGMA. The obtained row is always added.
    /// </summary>
    private void AddAgmaToleranceRows(PKD grades, PRE report, bool isProfile)
    {
      int n = 5;
      if (PLG.LYY.MJUT == CylindricalGearRatingMethods.AGMA)
      {
        if (isProfile)
        {
          report.ONB((object) "AGMA Tolerance", (object) SCV.SU.CXY(this.RIV.NLUT.LT, true), (object) SCV.SU.CXY(this.RIV.NLUT.NT, true), (object) SCV.SU.CXY(this.RIV.NLUT.PG, true), (object) "");
          report.JXPT(n);
          report.ONB((object) "AGMA Quality Grade (Designed)", (object) this.RIV.PLUT.EXL, (object) this.RIV.PLUT.EXL, (object) this.RIV.PLUT.EXL, (object) "");
        }
        else
        {
          report.ONB((object) "AGMA Tolerance", (object) SCV.SU.CXY(this.RIV.NLUT.WT, true), (object) SCV.SU.CXY(this.RIV.NLUT.OT, true), (object) SCV.SU.CXY(this.RIV.NLUT.VT, true), (object) "");
          report.JXPT(n);
          report.ONB((object) "AGMA Quality Grade (Designed)", (object) this.RIV.PLUT.JXL, (object) this.RIV.PLUT.JXL, (object) this.RIV.PLUT.JXL, (object) "");
        }
      }
      else
        report.JXPT(n);
      report.ONB((object) "Quality Grade (Obtained)", (object) grades.YT, (object) grades.BT, (object) grades.ZT, (object) "");
    }

    /// <summary>
    /// Measured single, cumulative and total cumulative pitch values from the flank's ISO pitch
    /// grades. Tolerance and designed rows are added only when the rating method is not AGMA.
    /// </summary>
    private void AddIsoPitchRows(LRE report, CylindricalFlanks flank)
    {
      NKD nkd = this.GetPitchIsoGrades(flank);
      report.ONB((object) "", (object) ("Single Pitch Deviation f<sub>pt</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Cumulative Pitch Deviation F<sub>pk</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Total Cumulative Pitch Deviation F<sub>p</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) "");
      report.ONB((object) "Measured Value", (object) SCV.SU.CXY(nkd.WG, true), (object) SCV.SU.CXY(nkd.YG, true), (object) SCV.SU.CXY(nkd.BG, true), (object) "");
      if (PLG.LYY.MJUT != CylindricalGearRatingMethods.AGMA)
      {
        report.ONB((object) "Tolerance", (object) SCV.SU.CXY(this.RIV.HQMT.KT, true), (object) SCV.SU.CXY(this.RIV.HQMT.YT, true), (object) SCV.SU.CXY(this.RIV.HQMT.IT, true), (object) "");
        report.JXPT(5);
        report.ONB((object) "Quality Grade (Designed)", (object) this.RIV.SJMT.QXL, (object) this.RIV.SJMT.QXL, (object) this.RIV.SJMT.QXL, (object) "");
      }
      else
        report.JXPT(5);
      report.ONB((object) "Quality Grade (Obtained)", (object) nkd.HG, (object) nkd.TG, (object) nkd.ZG, (object) "");
    }

    /// <summary>
    /// Four columns are filled, but composite deviations have no measured value, so they and their
    /// obtained grades show "N/A". The tolerance row is written only when the rating method is not
    /// AGMA.
    /// </summary>
    private void AddAgmaPitchRows(LRE report, CylindricalFlanks flank)
    {
      IKD ikd = this.GetPitchAgmaGrades(flank);
      report.ONB((object) "", (object) ("Single Pitch Deviation f<sub>ptT</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Cumulative Pitch Deviation F<sub>pT</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Single Flank Composite Deviation </br> (Tooth-to-tooth) f<sub>isT</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets), (object) ("Single Flank Composite Deviation </br> (Total) F<sub>isT</sub> " + SCV.SU.QMQG.HTMLSymbolWithBrackets));
      report.ONB((object) "Measured Value", (object) SCV.SU.CXY(ikd.WG, true), (object) SCV.SU.CXY(ikd.YG, true), (object) "N/A", (object) "N/A");
      if (PLG.LYY.MJUT != CylindricalGearRatingMethods.AGMA)
      {
        report.ONB((object) "AGMA 2015 Tolerance", (object) SCV.SU.CXY(this.RIV.NLUT.RU, true), (object) SCV.SU.CXY(this.RIV.NLUT.IT, true), (object) SCV.SU.CXY(this.RIV.NLUT.KU, true), (object) SCV.SU.CXY(this.RIV.NLUT.CU, true));
        report.JXPT(5);
        report.ONB((object) "AGMA 2015 Quality Grade (Designed)", (object) this.RIV.PLUT.QXL, (object) this.RIV.PLUT.QXL, (object) this.RIV.PLUT.QXL, (object) this.RIV.PLUT.QXL);
      }
      else
        report.JXPT(5);
      report.ONB((object) "AGMA 2015 Quality Grade (Obtained)", (object) ikd.HG, (object) ikd.TG, (object) "N/A", (object) "N/A");
    }

    /// <summary>
    /// True only when profile, lead and pitch errors are all flagged as calculated. The
    /// quality-grade flag is not part of this check.
    /// </summary>
    public bool FNET
    {
      get
      {
        if (this.profileErrorsCalculated && this.leadErrorsCalculated)
          return this.pitchErrorsCalculated;
        else
          return false;
      }
    }

    /// <summary>
    /// Explicit calculation run. A gear-set error stores a message and stops. If WOL.CT rejects
    /// process simulation, the results are marked calculated but invalid, so LAV reports "cannot be
    /// run". Each step stops on failure or abort. Every return passes through finally, which undoes
    /// the flags on abort, completes progress and stores the status. onPropertyChanged runs only if
    /// no exception other than InvalidOperationException escaped.
    /// </summary>
    public void XNET(TaskProgress progress)
    {
      HAL status = new HAL();
      try
      {
        // Cleared first, so any early return leaves the results reported as invalid.
        this.YIET = false;
        if (this.YAET.QTGT.MFW.EHGT())
        {
          PXL.ET(status, TCD.gearSetHasErrorsMessage);
          return;
        }
        if (!WOL.CT(UVL.ProcessSimulation))
        {
          this.SetCalculated(true);
          status.CZRG(UVL.ProcessSimulation, (string) null);
          return;
        }
        if (!this.CalculateProfileErrors(progress))
        {
          this.SetCalculated(true);
          return;
        }
        if (progress.IsAborting)
          return;
        if (!this.CalculateLeadErrors(progress))
        {
          this.SetCalculated(true);
          return;
        }
        if (progress.IsAborting)
          return;
        // A pitch failure leaves YIET false while the flags stay set, so FNET is true and LAV
        // shows the "cannot be run" message.
        if (!this.CalculatePitchErrors(progress))
          return;
        this.YIET = true;
      }
      catch (InvalidOperationException ex)
      {
        status.QSRG(ex);
      }
      finally
      {
        if (progress.IsAborting)
          this.SetCalculated(false);
        progress.Complete();
        this.calculationStatus = status;
      }
      this.onPropertyChanged();
    }

    /// <summary>
    /// Sets the three error flags together. The lead and quality-grade flags are left as they are.
    /// </summary>
    private void SetCalculated(bool calculated)
    {
      this.profileErrorsCalculated = calculated;
      this.leadErrorsCalculated = calculated;
      this.pitchErrorsCalculated = calculated;
    }

    /// <summary>
    /// Defaults return no options, drawings or drawable; subclasses override these to provide them.
    /// </summary>
    public virtual List<LYM> OptionsForDrawing(string drawing)
    {
      return new List<LYM>();
    }

    public virtual VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
    {
      return new VYM();
    }

    public virtual List<string> AvailableDrawings
    {
      get
      {
        return new List<string>();
      }
    }

    /// <summary>
    /// Labels the status with Name. With no existing errors and all results calculated, it adds
    /// WXL.TPN only when the results are invalid. Otherwise it applies PXL.QT with WXL.MPN. Finally
    /// it merges the last XNET status unless that status is null or OPL.
    /// </summary>
    protected override void updateStatus(HAL status)
    {
      status.ETQ = this.Name;
      if (!status.EHGT && this.FNET)
      {
        if (!this.YIET)
          PXL.ET(status, WXL.TPN);
      }
      else
        PXL.QT(status, WXL.MPN);
      if (this.calculationStatus == null || this.calculationStatus.OPL)
        return;
      status.FZRG(this.calculationStatus);
    }

    [SFL("Status", new UVL[] { })]
    [VYV]
    public MRE QRB
    {
      get
      {
        // A status with OPL set is shown as a green "OK"; otherwise the status builds its own
        // display through QRB().
        if (this.Status.OPL)
          return new JRE("OK", Color.Green, true);
        else
          return this.Status.QRB();
      }
    }

    public override string Name
    {
      get
      {
        // The finish/rough wording follows BAET; the gear name comes from RIV.
        if (this.BAET)
          return "Finish Process Simulation for " + this.RIV.Name;
        else
          return "Rough Process Simulation for " + this.RIV.Name;
      }
    }

    public override string ToString()
    {
      return this.Name;
    }
  }
}
