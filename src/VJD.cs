/*
 * Defines a cutter on HNU whose blades are FPU instances. Its inner and outer blade-point radii
 * are not stored but derived from OXV and the point width ADET. LDET, WDET and ADET each hold a
 * length that defaults to 0.0002. AXV throws on read and write, and the NXV and IXV setters also
 * throw, so those radii can only be read.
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
  [Description("Wheel Rough Cutter")]
  public sealed class VJD : HNU
  {
    [BJV("ConcaveBlade")]
    private readonly FPU KOD = new FPU();
    [BJV("ConvexBlade")]
    private readonly FPU ROD = new FPU();
    [BJV("DeltaBg")]
    private double XOD = 0.0002;
    [BJV("StockAllowance")]
    private double AOD = 0.0002;
    [BJV("PointWidth")]
    private double COD = 0.0002;

    /// <summary>
    /// TMCT and GMCT both default to 22.5 degrees. Construction is only possible with no arguments
    /// or from XML; there is no copy constructor.
    /// </summary>
    public VJD()
    {
      this.TMCT = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(22.5);
      this.GMCT = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(22.5);
    }

    public VJD(XmlElement P)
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

    public override bool CXV
    {
      get
      {
        return false;
      }
    }

    public override bool XXV
    {
      get
      {
        return true;
      }
    }

    public override bool LXV
    {
      get
      {
        return false;
      }
    }

    [SFL("Delta BG", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
    public double LDET
    {
      get
      {
        return this.XOD;
      }
      // The LDET, WDET and ADET setters store any value and call OUCT even when it is unchanged.
      set
      {
        this.XOD = value;
        this.OUCT();
      }
    }

    [SFL("Stock Allowance", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
    public double WDET
    {
      get
      {
        return this.AOD;
      }
      set
      {
        this.AOD = value;
        this.OUCT();
      }
    }

    [SFL("Point Width", "W<sub>R</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
    public double ADET
    {
      get
      {
        return this.COD;
      }
      set
      {
        this.COD = value;
        this.OUCT();
      }
    }

    public override double AXV
    {
      get
      {
        throw new InvalidOperationException("Only valid for finish cutter");
      }
      set
      {
        throw new InvalidOperationException("Only valid for finish cutter");
      }
    }

    /// <summary>
    /// NXV and IXV are hidden from property browsing and are computed on each read. With OXV 3.0
    /// and ADET 0.0002, NXV is 2.9999 and IXV is 3.0001, so both follow any change to OXV or ADET.
    /// </summary>
    [Browsable(false)]
    [SFL("Inner Blade Point Radius Convex", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
    public override double NXV
    {
      get
      {
        return this.OXV - this.ADET / 2.0;
      }
      set
      {
        throw new InvalidOperationException("Cannot be set");
      }
    }

    [Browsable(false)]
    [SFL("Outer Blade Point Radius Concave", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
    public override double IXV
    {
      get
      {
        return this.OXV + this.ADET / 2.0;
      }
      set
      {
        throw new InvalidOperationException("Cannot be set");
      }
    }

    /// <summary>
    /// Adds OXV, TMCT and GMCT after all the entries the base reports.
    /// </summary>
    protected override IEnumerable<Expression<GXL>> invalidReportableProperties
    {
      get
      {
        foreach (Expression<GXL> expression in base.invalidReportableProperties)
          yield return expression;
        yield return (Expression<GXL>) (() => (object) this.OXV);
        yield return (Expression<GXL>) (() => (object) this.TMCT);
        yield return (Expression<GXL>) (() => (object) this.GMCT);
      }
    }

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
    /// Half of SJCT(true).QOA minus SJCT(false).QOA, negated when P is true. For example, a
    /// difference of 0.0004 yields 0.0002 for P false and -0.0002 for P true.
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
