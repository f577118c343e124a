using System;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Materials;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Single flank rating of a cylindrical gear. The gear (IKGT) holds the values the rating
    /// builder copied in; the geometry of the involute is worked out from them here, and each
    /// standard supplies its stresses, permissible stresses and factors.
    /// </summary>
    public abstract partial class CylindricalGearSingleFlankRating
    {
        

        public new DLG IKGT { get => (DLG)base.IKGT; set => base.IKGT = value; }

        public new TLG FUV { get => (TLG)base.FUV; set => base.FUV = value; }

        public new BLG PKGT { get => (BLG)base.PKGT; set => base.PKGT = value; }


        public override TTD ZGV => Material;










        /// <summary>Tooth thickness at the critical section.</summary>
        public virtual double TJV => IKGT.TJV;

        /// <summary>Height of the Lewis parabola.</summary>
        public virtual double GJV => IKGT.GJV;

        /// <summary>Root fillet radius.</summary>
        public virtual double DJV => IKGT.DJV;

        public double UBO => IKGT.UBO;

        public double JBO => IKGT.JBO;

        public double MBO => IKGT.MBO;

        public double HWO => IKGT.HWO;

        public double ZDL => IKGT.ZDL;

        public bool AGY => IKGT.AGY;

        public bool VHUT => IKGT.VHUT;

        public double QHTT => IKGT.QHTT;

        /// <summary>Signed number of teeth.</summary>
        public double SYO => IKGT.QHTT;

        public double WPGT => IKGT.WPGT;

        public Overridable<double> XGUT => IKGT.XGUT;

        public double YHUT => IKGT.YHUT;

        public double ZHUT => IKGT.ZHUT;

        public double SHUT => IKGT.SHUT;

        public double RTUT => IKGT.RTUT;

        public double IPGT => IKGT.IPGT;

        public double DTUT => IKGT.DTUT;

        /// <summary>
        /// The reversed bending factor: the flank's given value, else calculated 1 (the readable
        /// rating's CalculatedReversedBendingFactor; its 0.7 for a non-symmetric alloy needs a
        /// material flag this program does not hold).
        /// </summary>
        public Overridable<double> CGUT
        {
            get
            {
                Overridable<double> value = IKGT.CGUT?.Clone() ?? new Overridable<double>();
                value.SetCalculatedValue(1.0);
                return value;
            }
        }

        /// <summary>Reference diameter.</summary>
        public double YDL => CGM.RT(IKGT);

        /// <summary>Transverse pressure angle.</summary>
        public double DVGT => CGM.UT(IKGT);

        /// <summary>Base diameter.</summary>
        public double UYO => CGM.DT(IKGT);

        /// <summary>Base radius.</summary>
        public double DGTT => CGM.GT(IKGT);

        /// <summary>Base helix angle.</summary>
        public double XSGT => CGM.MT(IKGT);

        /// <summary>Pressure angle at the tip.</summary>
        public double IGUT => Math.Acos(Math.Abs(UYO / HWO));

        /// <summary>Angular speed of the gear, as TLG.IDUT takes it: v_t = ω d_w / 2.</summary>
        public double FTUT => TTO;

        /// <summary>
        /// Roll distance of this gear at a position on the line of action, given as the roll
        /// distance of the pinion of the mesh.
        /// </summary>
        private double RollDistanceAt(double position) => ReferenceEquals(FUV.ZKGT, this) ? position : FUV.NUUT(position);

        /// <summary>Tangent of the pressure angle at a position on the line of action.</summary>
        public double UTUT(double position) => RollDistanceAt(position) / DGTT;

        /// <summary>Rolling velocity of the flank at a position on the line of action.</summary>
        public double BTUT(double position) => Math.Abs(TTO) * RollDistanceAt(position);

        public double JRV => IKGT.JRV;

        public double GTUT => IKGT.GTUT;

        public double NSGT => IKGT.NSGT;

        public double YTUT => IKGT.YTUT;

        public bool ZIGT => IKGT.ZIGT;

        public double HTUT => IKGT.HTUT;

        public double TTUT => IKGT.TTUT;

        public double JTUT => IKGT.JTUT;

        /// <summary>Tooth depth, tip to root.</summary>
        public double TUL => Math.Abs(HWO - IKGT.TWO) / 2;

        /// <summary>Whether this is the pinion, the first gear of the mesh.</summary>
        public bool NAGT => ReferenceEquals(FUV.ZKGT, this);

        /// <summary>Source of the tooth root stresses: the mesh's face load source.</summary>
        public string ZTUT => FUV.TRV;

        /// <summary>Whether the tooth root stresses come from the loaded tooth contact analysis.</summary>
        public bool HGUT => ZTUT.KD("ltca");

        /// <summary>Load cycles of the flank.</summary>
        public double LimitNumberOfCycles => Cycles;

        public double OKGT => LimitNumberOfCycles;

        /// <summary>Duration of the load case.</summary>
        public double EffectiveOperatingTime => Output.EffectiveOperatingTime;

        /// <summary>Whether the derating factors apply to the material's contact curve.</summary>
        public bool HasRangeFactorsContact => Material.WKGT;

        /// <summary>Whether the derating factors apply to the material's bending curve.</summary>
        public bool HasRangeFactorsBending => Material.YKGT;

        /// <summary>Allowable stress number (contact) of the material.</summary>
        public double OJV => Material.OJV;

        /// <summary>Allowable stress number (bending) of the material.</summary>
        public double VJV => Material.VJV;

        /// <summary>Calculated stress of a mode (the first-commit StressFor).</summary>
        public override double LGV(FailureModes mode) => StressFor(mode);

        /// <summary>Safety factor of a mode (the first-commit FailureMargin).</summary>
        public override double WGV(FailureModes mode) => FailureMargin(mode);

        /// <summary>S-N curve of the flank (the first-commit FailureTimeData).</summary>
        public override XIP SGV(FailureModes mode) => FailureTimeData(mode);

        /// <summary>Pitting stress limit σHG: the flank's derated curve at its load cycles.</summary>
        public double IJV => PittingStressLimit;

        /// <summary>Tooth root stress limit σFG: the flank's derated curve at its load cycles.</summary>
        public double PJV => BendingStressLimit;

        /// <summary>Life factor for contact stress at the flank's load cycles.</summary>
        public virtual double YJV => LifeFactor(FailureModes.ContactStrength, OKGT);

        /// <summary>Life factor for static contact stress.</summary>
        public virtual double BJV => LifeFactor(FailureModes.ContactStrength, Material.XXMT(FailureModes.ContactStrength));

        /// <summary>Life factor for reference contact stress.</summary>
        public virtual double ZJV => LifeFactor(FailureModes.ContactStrength, Material.ECV(FailureModes.ContactStrength));

        /// <summary>Life factor for bending stress at the flank's load cycles.</summary>
        public virtual double SJV => LifeFactor(FailureModes.BendingStrength, OKGT);

        /// <summary>Life factor for static bending stress.</summary>
        public virtual double HQV => LifeFactor(FailureModes.BendingStrength, Material.XXMT(FailureModes.BendingStrength));

        /// <summary>Life factor for reference bending stress.</summary>
        public virtual double TQV => LifeFactor(FailureModes.BendingStrength, Material.ECV(FailureModes.BendingStrength));

        /// <summary>Shot peening benefit on the bending strength; none unless the rating has one.</summary>
        public virtual double XJV => 0;

        /// <summary>Size factor (contact); 1 unless the rating's standard reduces it.</summary>
        public virtual double GQV => 1;

        /// <summary>Rim thickness factor; 1 unless the rating's standard raises it.</summary>
        public virtual double DQV => 1;

        /// <summary>Mean stress influence factor; 1 (one-way bending) unless the rating works it out.</summary>
        protected virtual double WJV() => 1;

        /// <summary>
        /// Allowable stress of the material's curve after the given cycles over that at the knee,
        /// where the curve reaches its endurance limit.
        /// </summary>
        protected double LifeFactor(FailureModes mode, double cycles)
        {
            var curve = Material.SGV(CurveMode(mode));
            return curve.JPDG(cycles) / curve.JPDG(Material.ECV(CurveMode(mode)));
        }

        /// <summary>
        /// A factor at the given cycles: its static value up to the static limit of the material's
        /// curve, its reference value from the knee on, and in between interpolated linearly on a
        /// log-log scale (ISO 6336-2, -3, limited life).
        /// </summary>
        protected static double IHMT(double referenceValue, double staticValue, double cycles, CylindricalGearSingleFlankRating rating, FailureModes mode)
        {
            var curveMode = CurveMode(mode);
            double staticCycles = rating.Material.XXMT(curveMode), referenceCycles = rating.Material.ECV(curveMode);
            if (cycles >= referenceCycles || referenceCycles <= staticCycles) return referenceValue;
            if (cycles <= staticCycles) return staticValue;
            double t = Math.Log(cycles / staticCycles) / Math.Log(referenceCycles / staticCycles);
            return staticValue * Math.Pow(referenceValue / staticValue, t);
        }

        /// <summary>The mode of the material's curves (metal gears) that a rating's mode is read on.</summary>
        protected static FailureModes CurveMode(FailureModes mode) =>
            GIP.KLRT.Contains(mode) ? mode : mode.ToString().Contains("Bending") || mode == FailureModes.RIM ? FailureModes.BendingStrength : FailureModes.ContactStrength;
    }
}
