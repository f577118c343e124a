/*
 * Defines a cutter on HNU whose concave and convex blades are CPU instances. Its point width is
 * kept in FOD and exposed through AXV, whose setter calls OUCT only when the value changes. VXV
 * derives a signed half offset from the QOA values of SJCT(true) and SJCT(false).
 */
#nullable disable
using CALLEMEX.Gears.GearDesigns.Conical;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace CALLEMEX
{
  [Description("Wheel Finish Cutter")]
  public sealed class NJD : HNU
  {
    [BJV("FinishCutterPointWidth")]
    private double FOD;
    [BJV("ConcaveBlade")]
    private readonly CPU KOD = new CPU();
    [BJV("ConvexBlade")]
    private readonly CPU ROD = new CPU();

    /// <summary>
    /// TMCT and GMCT both default to 22.5 degrees, converted to radians.
    /// </summary>
    public NJD()
    {
      this.TMCT = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(22.5);
      this.GMCT = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(22.5);
    }

    public NJD(HNU P)
      : base(P)
    {
    }

    public NJD(XmlElement P)
      : base(P)
    {
    }

    protected override APU RXV
    {
      get
      {
        return (APU) this.KOD;
      }
    }

    protected override APU KXV
    {
      get
      {
        return (APU) this.ROD;
      }
    }

    public override bool XXV
    {
      get
      {
        return false;
      }
    }

    [SFL("Point Width", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
    [VKL(-1.0, 1.0, DeltaStep = 0.001, Scale = 100.0)]
    public override double AXV
    {
      get
      {
        return this.FOD;
      }
      set
      {
        if (this.FOD == value)
          return;
        this.FOD = value;
        this.OUCT();
      }
    }

    public override bool LXV
    {
      get
      {
        return false;
      }
    }

    public override bool FXV
    {
      get
      {
        return true;
      }
    }

    public override bool CXV
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Builds a fresh single-entry list on each read, so changes a caller makes to it do not carry
    /// over.
    /// </summary>
    public override List<string> AvailableDrawings
    {
      get
      {
        return new List<string>((IEnumerable<string>) new string[1]
        {
          "Wheel"
        });
      }
    }

    /// <summary>
    /// Half the QOA difference, negated when P is true. For example, QOA values of 3.0 and 2.0 give
    /// 0.5 for P false and -0.5 for P true, so the two results always sum to zero.
    /// </summary>
    protected override double VXV(bool P)
    {
      QZP qzp1 = this.SJCT(true);
      QZP qzp2 = this.SJCT(false);
      double num = qzp1.QOA - qzp2.QOA;
      if (!P)
        return num / 2.0;
      return -num / 2.0;
    }
  }
}
