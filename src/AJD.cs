/*
 * Defines a cutter on HNU with two blades of type RPU, convex in ROD and concave in KOD, and each
 * blade keeps its own ZDCT value. The base's single OXV radius is replaced by these two values,
 * which IXV and NXV read and write. XDET picks one of them for a flank. KDET tests SUCT against
 * the limit that CDET builds from GBMT, PMCT and FMCT. OXV and the AXV setter throw, so callers
 * must use the per-blade members.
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
  [Description("Pinion Finish Cutter")]
  public sealed class AJD : HNU
  {
    [BJV("ConvexBlade")]
    private readonly RPU ROD = new RPU();
    [BJV("ConcaveBlade")]
    private readonly RPU KOD = new RPU();

    /// <summary>
    /// The default constructor sets TMCT and GMCT to 22.5 degrees, stored in radians. The HNU and
    /// XML constructors leave all setup to the base.
    /// </summary>
    public AJD()
    {
      this.TMCT = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(22.5);
      this.GMCT = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(22.5);
    }

    public AJD(HNU P)
      : base(P)
    {
    }

    public AJD(XmlElement P)
      : base(P)
    {
    }

    /// <summary>
    /// RXV gives the base the concave blade, and KXV below gives it the convex blade.
    /// </summary>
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
        return true;
      }
    }

    public override bool FXV
    {
      get
      {
        return true;
      }
    }

    public override bool XXV
    {
      get
      {
        return false;
      }
    }

    public bool QDET
    {
      get
      {
        return this.KDET(ActiveConicalFlank.Drive);
      }
    }

    public bool RDET
    {
      get
      {
        return this.KDET(ActiveConicalFlank.Coast);
      }
    }

    /// <summary>
    /// Returns false at once when IECT rejects the flank, so SUCT and CDET are only evaluated for
    /// accepted flanks. Otherwise it is true only when SUCT strictly exceeds the CDET limit, so
    /// equal values give false.
    /// </summary>
    public bool KDET(ActiveConicalFlank P)
    {
      if (!this.IECT(P))
        return false;
      double num1 = this.SUCT(P);
      double num2 = this.CDET(P);
      return num1 > num2;
    }

    /// <summary>
    /// Limit value for the flank: the angle difference GBMT - PMCT rescales FMCT by
    /// cos(GBMT)/cos(difference), then multiplies by the tangent of half of (half Math.PI plus that
    /// difference).
    /// </summary>
    public double CDET(ActiveConicalFlank P)
    {
      // Worked case: GBMT 0.5 and PMCT 0.3 give a difference of 0.2. FMCT is then scaled by cos
      // 0.5 / cos 0.2, about 0.895, and by tan 0.885, about 1.223, giving about 1.095 times FMCT.
      // With a zero difference the tangent is 1, and the result is just FMCT times cos GBMT.
      double num1 = this.GBMT(P) - this.PMCT(P);
      double num2 = this.FMCT(P) * Math.Cos(this.GBMT(P)) / Math.Cos(num1);
      double num3 = num2 * Math.Tan(0.5 * (0.5 * Math.PI + num1));
      return num3;
    }

    public override double AXV
    {
      get
      {
        return 0.0;
      }
      set
      {
        throw new InvalidOperationException("Only valid for Wheel Cutters");
      }
    }

    public override double IXV
    {
      get
      {
        return this.KOD.ZDCT;
      }
      set
      {
        if (this.KOD.ZDCT == value)
          return;
        this.KOD.ZDCT = value;
        this.OUCT();
      }
    }

    /// <summary>
    /// Writes the convex blade when P is true and the concave blade otherwise. Unlike the IXV and
    /// NXV setters, it makes no equality check and no OUCT call.
    /// </summary>
    public void FDET(bool P, double TT)
    {
      if (P)
        this.ROD.ZDCT = TT;
      else
        this.KOD.ZDCT = TT;
    }

    public override bool PXV
    {
      get
      {
        return true;
      }
    }

    public override double NXV
    {
      get
      {
        return this.ROD.ZDCT;
      }
      set
      {
        if (this.ROD.ZDCT == value)
          return;
        this.ROD.ZDCT = value;
        this.OUCT();
      }
    }

    /// <summary>
    /// The drive flank maps to the concave blade radius, any other flank to the convex blade radius.
    /// </summary>
    public double XDET(ActiveConicalFlank P)
    {
      if (P == ActiveConicalFlank.Drive)
        return this.IXV;
      return this.NXV;
    }

    [SFL("Radius", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { }, Symbol = "R<sub>C</sub>")]
    [VKL(-1.0, 1.0, DeltaStep = 0.001, Scale = 100.0)]
    public override double OXV
    {
      get
      {
        throw new InvalidOperationException("For pinion finish cutter use, OuterBladePointRadius and InnerBladePointRadius");
      }
      set
      {
        throw new InvalidOperationException("For pinion finish cutter use, OuterBladePointRadius and InnerBladePointRadius");
      }
    }

    /// <summary>
    /// Yields everything HNU reports, then adds OXV (whose accessors throw here), ZUCT and FJCT.
    /// </summary>
    protected override IEnumerable<Expression<GXL>> invalidReportableProperties
    {
      get
      {
        foreach (Expression<GXL> expression in base.invalidReportableProperties)
          yield return expression;
        yield return (Expression<GXL>) (() => (object) this.OXV);
        yield return (Expression<GXL>) (() => (object) this.ZUCT);
        yield return (Expression<GXL>) (() => (object) this.FJCT);
      }
    }

    public override List<string> AvailableDrawings
    {
      get
      {
        return new List<string>()
        {
          "Pinion Finish Cutter - Concave",
          "Pinion Finish Cutter - Convex"
        };
      }
    }
  }
}
