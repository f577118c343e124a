/*
 * Defines a cutter on HNU whose single radius OXV is split into two blade-point radii by a point
 * width ADET, which defaults to 0.0022. IDET lies half a width above OXV and PDET half a width
 * below. NDET, ODET and VDET each pick the Drive value or the value for any other flank. AXV
 * returns ADET but cannot be set, and VXV uses the same signed half QOA difference as the wheel
 * cutters.
 */
#nullable disable
using CALLEMEX.Gears.GearDesigns.Conical;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;

namespace CALLEMEX
{
  [Description("Pinion Rough Cutter")]
  public sealed class PJD : HNU
  {
    [BJV("ConcaveBlade")]
    private readonly KPU KOD = new KPU();
    [BJV("ConvexBlade")]
    private readonly KPU ROD = new KPU();
    [BJV("PointWidth")]
    private double COD = 0.0022;

    /// <summary>
    /// Unlike the other cutters here, GMCT defaults to 15 degrees and TMCT to 18 degrees, both
    /// stored in radians.
    /// </summary>
    public PJD()
    {
      this.GMCT = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(15.0);
      this.TMCT = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(18.0);
    }

    /// <summary>
    /// Accepts only another PJD and passes it on to the HNU constructor.
    /// </summary>
    public PJD(PJD P)
      : base((HNU) P)
    {
    }

    public PJD(XmlElement P)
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
        return true;
      }
    }

    [SFL("Point Width", "W<sub>r</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
    public double ADET
    {
      get
      {
        return this.COD;
      }
      // Calls OUCT on every set, even when the width is unchanged.
      set
      {
        this.COD = value;
        this.OUCT();
      }
    }

    /// <summary>
    /// With OXV 0.5 and ADET 0.0022, IDET is 0.5011 and PDET is 0.4989, so the two sit exactly one
    /// point width apart.
    /// </summary>
    public double IDET
    {
      get
      {
        return this.OXV + 0.5 * this.ADET;
      }
    }

    public double PDET
    {
      get
      {
        return this.OXV - 0.5 * this.ADET;
      }
    }

    /// <summary>
    /// The drive flank takes the outer radius, any other flank the inner radius.
    /// </summary>
    public double NDET(ActiveConicalFlank P)
    {
      if (P == ActiveConicalFlank.Drive)
        return this.IDET;
      return this.PDET;
    }

    public override bool CXV
    {
      get
      {
        return true;
      }
    }

    public override double AXV
    {
      get
      {
        return this.ADET;
      }
      set
      {
        throw new InvalidOperationException("Only valid for Wheel Cutters");
      }
    }

    /// <summary>
    /// ODET and VDET follow the same rule as NDET: Drive takes YMCT or BMCT, and any other flank
    /// takes LMCT or WMCT.
    /// </summary>
    public double ODET(ActiveConicalFlank P)
    {
      if (P == ActiveConicalFlank.Drive)
        return this.YMCT;
      return this.LMCT;
    }

    public double VDET(ActiveConicalFlank P)
    {
      if (P == ActiveConicalFlank.Drive)
        return this.BMCT;
      return this.WMCT;
    }

    protected override IEnumerable<Expression<GXL>> invalidReportableProperties
    {
      get
      {
        foreach (Expression<GXL> expression in base.invalidReportableProperties)
          yield return expression;
        yield return (Expression<GXL>) (() => (object) this.ZUCT);
      }
    }

    protected override double VXV(bool P)
    {
      QZP qzp1 = this.SJCT(true);
      QZP qzp2 = this.SJCT(false);
      double num = qzp1.QOA - qzp2.QOA;
      if (!P)
        return num / 2.0;
      return -num / 2.0;
    }

    public override List<string> AvailableDrawings
    {
      get
      {
        return new List<string>((IEnumerable<string>) new string[1]
        {
          "Rough Cutter"
        });
      }
    }
  }
}
