/*
 * Joins two spiral bevel members into a mesh: the constructors pass them to the base, and the new
 * properties narrow base objects to JXU, QXU and DXU by casting. WDL makes one QXU per member in
 * CCM and FCM, which EIGT and QIGT read back. VHL requires SBRT from both this mesh and the set.
 * JXB assembles a TBM outline from both members' profiles and mean-section arcs, and EOV wraps it
 * in a VYM.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX {
  /// <summary>
  /// Klingelnberg Cyclo-Palloid Spiral Bevel Gear Mesh Design
  /// </summary>
  [Description("Klingelnberg Cyclo-Palloid Spiral Bevel Gear Mesh Design")]
  public sealed class UXU : PXU {
    internal UXU(JXU P, JXU TT, int GT, int DT)
      : base((WXU)P, (WXU)TT, GT, DT) {
    }

    public UXU(DXU P) : base((SXU)P) { }

    /// <summary>
    /// A readonly collection of the Klingelnberg Cyclo-Palloid Spiral Bevel gears
    /// </summary>
    [Browsable(false)]
    [NamedObjectList("Klingelnberg Cyclo-Palloid Spiral Bevel Gears", Interleave = true)]
    public IReadOnlyList<JXU> NTGT => base.NTGT.Cast<JXU>().ToList();

    /// <summary>
    /// A readonly collection of the Klingelnberg Cyclo-Palloid Spiral Bevel meshed gears
    /// </summary>
    [Browsable(false)]
    [NamedObjectList("Klingelnberg Cyclo-Palloid Spiral Bevel Meshed Gears", Interleave = true)]
    public IReadOnlyList<QXU> SZRT => base.SZRT.Cast<QXU>().ToList();
    /// <summary>
    /// The Handed Klingelnberg Cyclo-Palloid Spiral Bevel Gear Set for this mesh
    /// </summary>
    [Browsable(false)]
    [ExpandableProperty("Klingelnberg Cyclo-Palloid Spiral Bevel Gear Set")]
    public new DXU QTGT => (DXU)base.QTGT;

    public new JXU GAGT => (JXU)base.GAGT;

    public new JXU DAGT => (JXU)base.DAGT;

    public new QXU EIGT => (QXU)CCM;

    public new QXU QIGT => (QXU)FCM;

    protected override void WDL() {
      // Pairs GAGT with CCM and DAGT with FCM; EIGT and QIGT return these fields cast to QXU.
      CCM = new QXU(this,  GAGT);
      FCM = new QXU(this,  DAGT);
    }

    public override double HDL => QTGT.TDKT;

    public override bool UEL => true;

    public override double MEL => 0;
    public double WDKT => QTGT.KML;

    /// <summary>
    /// JXB returns an empty TBM unless both checks pass.
    /// </summary>
    public override bool VHL => SBRT() && QTGT.SBRT();


    public TBM JXB {
      get {
        if (!VHL) {
          return new TBM();
        }

        // Both values are angles, 2π divided by NSGT; an NSGT of 20 gives about 0.314 rad.
        var Diameter1 = 2 * System.Math.PI / this.EIGT.NSGT;
        var Diameter2 = 2 * System.Math.PI / this.QIGT.NSGT;
        var P1Outside = new TBM();
        var P1TopProfile = this.EIGT.UMKT;
        // Both GU copies are taken before any MU call; P1Outside collects the original after
        // MU(+Diameter1), an untouched copy, and a copy after MU(−Diameter1).
        var P1TopArc = P1TopProfile.GU() as TBM;
        var topLinePoints1 = P1TopProfile.GU() as TBM;
        P1TopProfile.MU(Diameter1);
        topLinePoints1.MU(-Diameter1);
        P1Outside.EM(P1TopProfile);
        P1Outside.EM(P1TopArc);
        P1Outside.EM(topLinePoints1);
        var P2Outside = new TBM();
        var P2TopProfile = this.QIGT.UMKT;
        var P2TopArc = P2TopProfile.GU() as TBM;
        var topLinePoints2 = P2TopProfile.GU() as TBM;
        // The second member gets a fourth instance at MU(−2·Diameter2), giving offsets of +1, 0,
        // −1 and −2 times its angle.
        var topLinePoints4 = P2TopProfile.GU() as TBM;
        P2TopProfile.MU(Diameter2);
        topLinePoints2.MU(-Diameter2);
        topLinePoints4.MU(-Diameter2 * 2);
        P2Outside.EM(P2TopProfile);
        P2Outside.EM(P2TopArc);
        P2Outside.EM(topLinePoints2);
        P2Outside.EM(topLinePoints4);
        var Mesh = new TBM();
        var PinionCone = this.EIGT.OMKT(Gears.GearDesigns.Conical.Sections.Mean);
        var GearCone = this.QIGT.OMKT(Gears.GearDesigns.Conical.Sections.Mean);
        // Built from UZP.KOA, the mean-section OMKT value, π/2 less 2·Diameter1, and 4·Diameter1;
        // the second member uses 3 and 5 times its own angle.
        var startOfPinion = new HBM(UZP.KOA, PinionCone, -2 * Diameter1 + System.Math.PI / 2, 4 * Diameter1);
        var P1Line1 = new HBM(UZP.KOA, GearCone, -3 * Diameter2 + System.Math.PI / 2, 5 * Diameter2);
        // The second member's arc and outline get the same MU by π plus half its angle and the
        // same JU change through UZP.FUCT with (0, PinionCone + GearCone), so they stay aligned
        // with each other.
        P1Line1.MU(System.Math.PI + (System.Math.PI / this.QIGT.NSGT));
        P2Outside.MU(System.Math.PI + (System.Math.PI / this.QIGT.NSGT));
        P2Outside.JU = UZP.FUCT(P2Outside.JU, new UZP(0.0, PinionCone + GearCone));
        P1Line1.JU = UZP.FUCT(P1Line1.JU, new UZP(0.0, PinionCone + GearCone));
        Mesh.EM(P1Outside);
        Mesh.EM(P2Outside);
        Mesh.EM(startOfPinion);
        Mesh.EM(P1Line1);
        return Mesh;
      }
    }
    /// <summary>
    /// JXB is rebuilt on every read, so each call wraps a fresh TBM.
    /// </summary>
    public VYM EOV(params string[] P) => new VYM(JXB, true);


  }
}
