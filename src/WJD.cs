/*
 * Extends LJD with three more stored values exposed as DG, UG and EG. Each setter calls LTV on GT
 * after storing the value, with no equality check. TG exposes ST again as a read-only value.
 */
#nullable disable
using System.ComponentModel;

namespace CALLEMEX
{
  [Description("Conical Manufacturing SGM Control Parameters")]
  public sealed class WJD : LJD
  {
    [BJV("Kp")]
    private double DT;
    [BJV("DeltaGamma")]
    private double UT;
    [BJV("DeltaEp")]
    private double MT;

    /// <summary>
    /// Only passes the TMD on to LJD. DT, UT and MT start at 0.
    /// </summary>
    public WJD(TMD P)
      : base(P)
    {
    }

    public double TG
    {
      get
      {
        return this.ST;
      }
    }

    /// <summary>
    /// The setter stores the value unchecked, so a factor outside 0 to 1 is kept as entered.
    /// </summary>
    [Description("Profile mismatch factor. 0 implies the pinion and wheel are conjugate up the tooth. 1 implies a separation of 0.00025 inches at root and tip.")]
    [SFL("Profile Mismatch Factor", "K<sub>p</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless, new UVL[] { })]
    public double DG
    {
      get
      {
        return this.DT;
      }
      set
      {
        this.DT = value;
        this.GT.LTV();
      }
    }

    [Description("Assumed change in pitch angle of generating gear. Used to cause a bias change.")]
    [SFL("Delta Gamma", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Angle, new UVL[] { })]
    public double UG
    {
      get
      {
        return this.UT;
      }
      set
      {
        this.UT = value;
        this.GT.LTV();
      }
    }

    [SFL("Work Head Offset Change", "Delta Ep", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
    public double EG
    {
      get
      {
        return this.MT;
      }
      set
      {
        this.MT = value;
        this.GT.LTV();
      }
    }
  }
}
