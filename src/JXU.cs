/*
 * Derives the geometry of one member of a spiral bevel pair from values held by the set QTGT and
 * the mesh CMUT, flipping signs by the NAGT and VRL flags. Pitch, mean and inner diameters step
 * down from MYO by face width along the pitch angle GQL. Tip and root diameters and axial
 * distances use the cone angle HUKT, and each diameter is paired with an axial distance to form
 * the UZP corner points of the outline. ZUKT fills a 116-entry table read through Cache.LT, whose
 * entries 110 and 114 feed NJL and OJL. Flank pressure angles come from the set's JBO plus a
 * correction taken from DAGT.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Geometry;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.MathUtility;
using CALLEMEX.Gears;
using static System.Math;

namespace CALLEMEX {
  /// <summary>
  /// Klingelnberg Cyclo-Palloid Spiral Bevel Gear Design
  /// </summary>
  [Description("Klingelnberg Cyclo-Palloid Spiral Bevel Gear Design")]
  public sealed class JXU : WXU {
    /// <summary>
    /// Only this constructor assigns SDV, taking it from the shared SSG.Instance; the XML
    /// constructor below does not assign SDV.
    /// </summary>
    public JXU(DXU P, bool TT) : base((SXU)P, TT) {
      SDV = SSG.Instance.QFV;
    }

    public JXU(DXU P, XmlElement TT) : base((SXU)P, TT) { }

    /// <summary>
    /// These new accessors narrow the base objects to the spiral bevel types by casting, which
    /// throws InvalidCastException if the base holds another type.
    /// </summary>
    public new DXU QTGT => (DXU)base.QTGT;

    public new JXU EPGT => (JXU)base.EPGT;

    public new UXU CMUT => (UXU)base.CMUT;

    public override RSG EEL => SSG.Instance;


    /// <summary>
    /// When NAGT is true the set's NQL is divided by CMUT.LBZ, otherwise it is used as is; with NQL
    /// 200 and LBZ 4 that gives 50 or 200.
    /// </summary>
    [SFL("Pitch Diameter", "d<sub>o</sub>", MeasurementType.Length)]
    public override double MYO => NAGT ? QTGT.NQL / CMUT.LBZ : QTGT.NQL;

    public override double JEL => MYO;

    [SFL("Mean Pitch Diameter", "d<sub>m</sub>", MeasurementType.Length)]
    public override double QEL {
      get {
        // Steps in by the face width projected through sin GQL: with MYO 200, JRV 30 and GQL 30°
        // this is 200 − 30·0.5 = 185, halfway between MYO and BDKT.
        var IR = MYO - JRV * Sin(GQL);
        return IR;
      }
    }

    public double YDKT => QEL / 2;

    public double BDKT {
      get {
        // Steps in by twice that projection from the outer pitch diameter; the same numbers give
        // 200 − 2·30·0.5 = 170.
        var SR = MYO - 2 * JRV * Sin(GQL);
        return SR;
      }
    }

    public double ZDKT => 0.5 * BDKT;

    /// <summary>
    /// With VRL the angle comes from mesh values through an arctangent; otherwise it is DWET less
    /// the other member's GQL, so this value plus EPGT.GQL equals DWET.
    /// </summary>
    protected override double REL() => VRL ? Atan(CMUT.ITCT / (1 / CMUT.LBZ + CMUT.PTCT)) : CMUT.DWET - EPGT.GQL;

    [SFL("Mean Spiral Angle", "&beta;<sub>m</sub>", MeasurementType.Angle)]
    public override double KDL => QTGT.RRKT;

    public override double KEL => KDL;

    /// <summary>
    /// The sign is +1 when NAGT and a concave flank are both present or both absent, else −1, and
    /// it multiplies the set's JBO. The added term always uses DAGT's WRCT and KEL, so both members
    /// get the same shift. With JBO 0.35 and a shift of 0.01, a non-NAGT concave flank gives −0.34
    /// and its convex flank gives 0.36.
    /// </summary>
    private double SDKT(ConicalFlanks P) {
      var IR = NAGT ? -1 : 1;
      var SR = P == ConicalFlanks.Concave ? -1 : 1;
      var TR = IR * SR * QTGT.JBO + QTGT.DAGT.WRCT * Sin(QTGT.DAGT.KEL);
      return TR;
    }

    // The angle modification of this member: its generating cone angle less its pitch angle
    // (the wheel's is θ_k, the pinion's -θ_k). The generating cone tilted through it turns the
    // flanks, so the pressure angles of both flanks change by it times sin β_m.
    public double WRCT => HUKT - GQL;

    public override double CEL => SDKT(ConicalFlanks.Concave);

    public override double FEL => SDKT(ConicalFlanks.Convex);

    [SFL("Face Width", "F", MeasurementType.Length)]
    public override double JRV {
      // Only the VRL member stores its own face width; the other reads DAGT's and rejects
      // assignment with GearDesignException, so the width must be set on the VRL member.
      get => VRL ? base.JRV : QTGT.DAGT.JRV;
      set {
        if (VRL) {
          base.JRV = value;
        } else {
          throw new GearDesignException("Cannot set the Pinion Face Width for a Klingelnberg Spiral Bevel Gear");
        }
      }
    }

    [SFL("Generating Cone Angle", "&delta;<sub>E</sub>", MeasurementType.Angle)]
    public double HUKT => VRL ? QTGT.RKKT : QTGT.QKKT;

    private double TUKT {
      get {
        // This offset is added to the outer tip and root diameters and is negated when NAGT is
        // true; GUKT is half its size, with its sign chosen by VRL instead.
        var IR = JRV * Sin(QTGT.WJL) * Cos(HUKT);
        IR = NAGT ? -IR : IR;
        return IR;
      }
    }

    private double GUKT {
      get {
        var IR = JRV * Sin(QTGT.WJL) * Cos(HUKT) / 2;
        IR = VRL ? -IR : IR;
        return IR;
      }
    }

    [SFL("Outer Tip Diameter", "d<sub>ae</sub>", MeasurementType.Length)]
    public override double XEL {
      get {
        // Outer pitch diameter plus twice the addendum SDL projected through cos HUKT, plus TUKT;
        // the outer root diameter mirrors this with HUL subtracted.
        var IR = MYO + 2 * SDL * Cos(HUKT) + TUKT;
        return IR;
      }
    }

    public double DUKT => 0.5 * XEL;

    [SFL("Inner Tip Diameter", "d<sub>ai</sub>", MeasurementType.Length)]
    public override double AEL => base.AEL;

    public double UUKT => 0.5 * AEL;

    [SFL("Inner Tip Diameter with Tooth Chamfer", "(d<sub>ai</sub>)<sub>k</sub>", MeasurementType.Length)]
    public double MUKT {
      get {
        // Removes the chamfer length MCKT·MML, projected through cos HUKT, from both sides of the
        // inner tip diameter; CUKT, XUKT and WUKT apply the same length along the axis through sin
        // HUKT.
        var IR = AEL - 2 * QTGT.MCKT * QTGT.MML * Cos(HUKT);
        return IR;
      }
    }

    public double EUKT => 0.5 * MUKT;

    [SFL("Outer Root Diameter", MeasurementType.Length)]
    public override double IEL {
      get {
        var IR = MYO - 2 * HUL * Cos(HUKT) + TUKT;
        return IR;
      }
    }

    public double JUKT => 0.5 * IEL;

    [SFL("Inner Root Diameter", MeasurementType.Length)]
    public override double PEL {
      get {
        // Goes from the outer to the inner root by the face width projected through cos WJL and
        // sin HUKT.
        var IR = IEL - 2 * JRV * Cos(QTGT.WJL) * Sin(HUKT);
        return IR;
      }
    }

    public double QUKT => 0.5 * PEL;

    [SFL("Pitch Depth", "LH", MeasurementType.Length)]
    public double RUKT {
      get {
        // Same value as VUKT; MJL and LUKT apply the same ratio to the mean and inner pitch
        // diameters, e.g. MYO 200 at GQL 45° gives 100.
        var IR = MYO / (2 * Tan(GQL));
        return IR;
      }
    }

    public double KUKT {
      get {
        var IR = JRV * Cos(QTGT.WJL) * Cos(HUKT);
        return IR;
      }
    }

    public double CUKT {
      get {
        var IR = KUKT - QTGT.MCKT * QTGT.MML * Sin(HUKT);
        return IR;
      }
    }

    public double FUKT {
      get {
        // Axial distance at the outer tip: pitch depth less KUKT and the addendum's axial
        // projection, plus GUKT.
        var IR = RUKT - KUKT - SDL * Sin(HUKT) + GUKT;
        return IR;
      }
    }

    public double XUKT {
      get {
        var IR = FUKT + QTGT.MCKT * QTGT.MML * Sin(HUKT);
        return IR;
      }
    }

    public double AUKT {
      get {
        var IR = VRL ? QTGT.MRKT : -QTGT.MRKT;
        // Same expression as ZUKT entry 99, but with GDKT where ZUKT uses 1000·QQKT; the MRKT term
        // changes sign with VRL.
        var SR = Math.PI / 4 + IR - Tan(QTGT.JBO) * QTGT.WRKT / QTGT.MML - QTGT.GDKT * (1 - Sin(QTGT.JBO)) / Cos(QTGT.JBO);
        return SR;
      }
    }

    public double IUKT {
      get {
        var IR = VRL ? -QTGT.FHTT : QTGT.FHTT;
        var SR = QTGT.GDKT + IR - QTGT.WRKT / QTGT.MML;
        return SR;
      }
    }

    public double PUKT {
      get {
        var IR = VRL ? QTGT.YML : QTGT.VML;
        return IR;
      }
    }

    public double IZGT {
      get {
        // Same expression as ZUKT entry 101, evaluated with AUKT.
        var IR = 2 / PUKT * (Math.PI / 2 - AUKT) - Math.PI / 3;
        return IR;
      }
    }

    /// <summary>
    /// NEL, WEL and YEL are fixed at zero, so SEL and RJL both reduce to GQL; OEL and VEL both
    /// return the set's JBO.
    /// </summary>
    public sealed override double NEL => 0d;

    public override double OEL => QTGT.JBO;

    public override double VEL => QTGT.JBO;

    protected override double LEL => TJL - SDL;

    public override double WEL => 0.0;

    public override double YEL => 0.0;

    public override double BEL => SDL;

    protected override double ZEL => HUL;

    protected override double SEL => GQL + WEL;

    protected override double HJL => QTGT.TUL;

    public override double TJL => QTGT.TUL;

    public override double DJL {
      get {
        // DJL and UJL offset the outer and inner pitch positions by the addendum, and NUKT and
        // OUKT offset them by the dedendum; GUKT is added at the outer end and subtracted at the
        // inner end.
        var IR = VUKT - SDL * Sin(HUKT) + GUKT;
        return IR;
      }
    }

    public override double UJL {
      get {
        var IR = LUKT - SDL * Sin(HUKT) - GUKT;
        return IR;
      }
    }

    public double NUKT {
      get {
        var IR = VUKT + HUL * Sin(HUKT) + GUKT;
        return IR;
      }
    }

    public double OUKT {
      get {
        var IR = LUKT + HUL * Sin(HUKT) - GUKT;
        return IR;
      }
    }

    public override double MJL {
      get {
        var IR = YDKT / Tan(GQL);
        return IR;
      }
    }

    public double VUKT {
      get {
        var IR = MYO / (2 * Tan(GQL));
        return IR;
      }
    }

    public double LUKT {
      get {
        var IR = ZDKT / Tan(GQL);
        return IR;
      }
    }

    public override double EJL {
      get {
        // Difference between the axial distances at which cones of angle HUKT and GQL reach the
        // mean radius YDKT; it is zero when WRCT is zero. JJL and QJL shift it by the addendum and
        // dedendum divided by sin GQL.
        var IR = YDKT * (1 / Tan(HUKT) - 1 / Tan(GQL));
        return IR;
      }
    }

    protected override double JJL {
      get {
        var IR = EJL + SDL / Sin(GQL);
        return IR;
      }
    }

    protected override double QJL {
      get {
        var IR = EJL - HUL / Sin(GQL);
        return IR;
      }
    }

    public override double RJL() => GQL - YEL;

    /// <summary>
    /// Each corner pairs an axial distance with its radius: outer and inner tip, then outer and
    /// inner root.
    /// </summary>
    public override UZP KJL => new UZP(DJL, DUKT);

    public override UZP CJL => new UZP(UJL, UUKT);

    public override UZP FJL => new UZP(NUKT, JUKT);

    public override UZP XJL => new UZP(OUKT, QUKT);

    public UZP WUKT {
      get {
        var TR = UJL + QTGT.MCKT * QTGT.MML * Sin(HUKT);
        var XR = UUKT - QTGT.MCKT * QTGT.MML * Cos(HUKT);
        return new UZP(TR, XR);
      }
    }

    public UZP YUKT {
      get {
        // Starts from the chamfered point WUKT and moves by WML along the direction given by RCKT.
        var TR = WUKT.QOA + QTGT.WML * Cos(QTGT.RCKT);
        var XR = WUKT.ROA + QTGT.WML * Sin(QTGT.RCKT);
        return new UZP(TR, XR);
      }
    }

    protected override IEnumerable<Expression<GXL>> readOnlyProperties {
      get {
        foreach (var V in base.readOnlyProperties) {
          yield return V;
        }

        if (NAGT) {
          // For the NAGT member, JRV is also listed as read-only; its getter is looked up by name
          // on JCU and bound to this instance.
          yield return Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this, typeof(JXU)), typeof(JCU).GetMethod("get_JRV", new Type[] { })), typeof(object)));
        }
      }
    }

    public override double AJL(RNU P) {
      if (NAGT) {
        // For NAGT, half of CQL over tan of the mesh's EIGT.FACT. Otherwise MJL·tan GQL, which
        // equals the mean radius YDKT, over tan of DWET less FACT, both taken from P's mesh.
        var TR = CQL / 2 / Tan(CMUT.EIGT.FACT);
        return TR;
      } else {
        var SR = MJL * Tan(GQL) / Tan(P.CMUT.DWET - P.CMUT.EIGT.FACT);
        return SR;
      }
    }


    protected override QPG IJL(bool P) => PJL(P);

    /// <summary>
    /// Both hooks build the same ZIG from the mesh, the passed flag and NAGT.
    /// </summary>
    protected override QPG PJL(bool P) => new ZIG(CMUT, P, NAGT);

    public override double NJL => BUKT[110];

    public override double OJL => BUKT[114];

    /// <summary>
    /// The table comes from Cache.LT under the key "ToothFormFactor", with ZUKT as its source.
    /// </summary>
    public double[] BUKT => Cache.LT("ToothFormFactor", ZUKT);
    private double[] ZUKT() {
      // Entries 0 to 97 stay zero, and each later entry reads only earlier ones, so the steps must
      // keep their order.
      var IR = new double[116];
      var SR = 0.0;
      var TR = 0.0;
      var XR = 0.0;
      var SU = 0.0;

      for (var i = 0; i < 98; i++) {
        IR[i] = 0;
      }

      IR[98] = 1000 * QQKT;
      SR = VRL ? QTGT.MRKT : -QTGT.MRKT;
      IR[99] = Math.PI / 4 + SR - QTGT.WRKT * Tan(QTGT.JBO) / QTGT.MML - IR[98] * (1 - Sin(QTGT.JBO)) / Cos(QTGT.JBO);
      TR = NAGT ? QTGT.FHTT : -QTGT.FHTT;
      IR[100] = IR[98] + TR - QTGT.WRKT / QTGT.MML;
      IR[101] = 2 / PUKT * (Math.PI / 2 - IR[99]) - Math.PI / 3;
      XR = Math.PI / 6;
      SU = 0.0;

      do {
        var KU = XR;
        // Fixed-point iteration starting at π/6: each pass feeds the previous value through the
        // tangent relation, and the loop ends only when two passes differ by at most 1e-6.
        XR = IR[100] * (2 / PUKT) * Tan(KU) - IR[101];
        SU = Abs(XR - KU);
      } while (SU > 0.000001);

      IR[102] = XR;
      IR[103] = PUKT * Sin(Math.PI / 3 - IR[102]) + Sqrt(3) * (IR[100] / Cos(IR[102]) - IR[98]);
      IR[104] = PUKT * QTGT.MML * Cos(QTGT.JBO);
      IR[105] = PUKT * QTGT.MML + 2 * SDL;
      // IR[104]/IR[105] must lie within [−1, 1], or Acos returns NaN and every entry from 106 on
      // becomes NaN.
      IR[106] = Acos(IR[104] / IR[105]);
      IR[107] = 1 / PUKT * (Math.PI / 2 + 2 * (TR * Tan(QTGT.JBO) - SR)) + XBP.NU(QTGT.JBO) - XBP.NU(IR[106]);
      IR[108] = IR[106] - IR[107];
      IR[109] = PUKT / 2 * (Cos(QTGT.JBO) / Cos(IR[108]) - Cos(Math.PI / 3 - IR[102])) - 0.5 * (IR[100] / Cos(IR[102]) - IR[98]);
      IR[110] = 6 * (IR[109] * Cos(IR[108])) / (KWP.RT(IR[103]) * Cos(QTGT.JBO));
      IR[111] = IR[103] / IR[109];
      IR[112] = IR[98] + 2 * KWP.RT(IR[100]) / (Cos(IR[102]) * (PUKT * KWP.RT(Cos(IR[102])) - 2 * IR[100]));
      IR[113] = IR[103] / (2 * IR[112]);
      // The exponent 1/(1.21 + 2.3/IR[111]) depends on the ratio in entry 111; entry 115 is the
      // product of the exposed entries 110 and 114.
      IR[114] = (1.2 + 0.13 * IR[111]) * Pow(IR[113], 1 / (1.21 + 2.3 / IR[111]));
      IR[115] = IR[110] * IR[114];
      return IR;
    }

    private double SUKT {
      get {
        // Plus or minus 2·MML·MRKT, chosen by NAGT; HMKT, EBGT and TMKT add it to π/2 times MML,
        // ORKT or VRKT. With MML 5 and MRKT 0.1, HMKT is 7.854 + 1 = 8.854 for the NAGT member and
        // 6.854 for the other.
        var IR = NAGT ? QTGT.MML * 2 * QTGT.MRKT : -QTGT.MML * 2 * QTGT.MRKT;
        return IR;
      }
    }

    public double HMKT => QTGT.MML * (Math.PI / 2) + SUKT;

    public double EBGT => QTGT.ORKT * (Math.PI / 2) + SUKT;

    public double TMKT => QTGT.VRKT * (Math.PI / 2) + SUKT;
  }
}
