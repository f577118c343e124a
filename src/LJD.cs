/*
 * Abstract base for parameter sets that keeps the TMD given to its constructor in GT. It calls LTV
 * on GT whenever ST or HG is set. ST starts at 0.4 and HG at 0.
 */
#nullable disable
using CALLEMEX.MathUtility;
using System;
using System.ComponentModel;

namespace CALLEMEX
{
  [Description("Conical Gear Manufacturing Control Parameters")]
  public abstract class LJD
  {
    [BJV("DeltaA")]
    private double TT;
    protected TMD GT;
    [BJV("LengthFactorOfContactPattern")]
    private double P = 0.4;

    /// <summary>
    /// The parameter P hides the field P, so this line stores the constructor argument in GT and
    /// leaves the length factor at its 0.4 default.
    /// </summary>
    protected LJD(TMD P)
    {
      this.GT = P;
    }

    [Description("Determines the length of the major axis of the contact ellipse displayed in TCA results as a factor of the wheel's face width. Affects lengthwise crowning of the ease off along the flank. A value between 0 and 1 should be used.")]
    [SFL("Length Factor Of Contact Pattern", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless, new UVL[] { })]
    public double ST
    {
      get
      {
        return this.P;
      }
      // Stores the value exactly as given and calls LTV even when the value is unchanged. HG's
      // setter does the same.
      set
      {
        this.P = value;
        this.GT.LTV();
      }
    }

    [SFL("Pinion Root Relief Length", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
    public double HG
    {
      get
      {
        return this.TT;
      }
      set
      {
        this.TT = value;
        this.GT.LTV();
      }
    }

    /// <summary>
    /// LT, WT, YT and BT read as 0 and throw on set unless a subclass overrides them.
    /// </summary>
    public virtual double LT
    {
      get
      {
        return 0.0;
      }
      set
      {
        throw new InvalidOperationException();
      }
    }

    public virtual double WT
    {
      get
      {
        return 0.0;
      }
      set
      {
        throw new InvalidOperationException();
      }
    }

    public virtual double YT
    {
      get
      {
        return 0.0;
      }
      set
      {
        throw new InvalidOperationException();
      }
    }

    public virtual double BT
    {
      get
      {
        return 0.0;
      }
      set
      {
        throw new InvalidOperationException();
      }
    }

    /// <summary>
    /// By default every HAL is accepted.
    /// </summary>
    public virtual bool ZT(HAL P)
    {
      return true;
    }
  }
}
