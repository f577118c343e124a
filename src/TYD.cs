using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Geometry.TwoD.Curves;

namespace CALLEMEX
{
    // The cutter curve sections under their short names; the behaviour is MutatableCommonCurve's.
    public abstract class TYD : MutatableCommonCurve
    {
        protected TYD(LWD curve, LZM basic, CutterFlankSections section) : base(curve, basic, section) { }

        public abstract double OXV { get; set; }
        public override double Radius { get => OXV; set => OXV = value; }
        public abstract void BPV();
        public override void Mutate() => BPV();
        protected abstract LZM ZPV(BasicCurveTypes basicType);
        protected override LZM MakeNewInstance(BasicCurveTypes basicType) => ZPV(basicType);
        protected abstract void SPV(UZP shift);
        protected override void SetRadiusAfterMutation(UZP shift) => SPV(shift);
        public abstract LZM HNV(bool bottomLand);
        public override LZM CopyToToolBasic(bool bottomLand) => HNV(bottomLand);

        // The type of the section's curve as the section makes it: a fillet's arc (RYD, NHE.FA) is a fillet and a
        // fillet with no curve a sharp corner; a profile's arc by radius (QYD, NHE.IA) is its B-spline and a
        // profile with no curve undefined (the curve reads Unset when there is none).
        public BasicCurveTypes OCJT { get => this is RYD ? (FCV == null ? BasicCurveTypes.Point : FCV is IZM ? BasicCurveTypes.Fillet : BasicType)
                : FCV == null ? BasicCurveTypes.Undefined : FCV is IZM ? BasicCurveTypes.BSpline : BasicType; set => BasicType = value; }
        public CutterFlankSections YCJT { get => CurveCutSection; set => CurveCutSection = value; }
        public bool JFJT => GSM.IC(FCV, null);
        public QTE DFJT => ProtuberanceLine;
        public double OPV { get => Protuberance; set => Protuberance = value; }
        public Utility.Property.EnumWithSelectedValue<CutterFlankSections> BCJT => Section;
        public AOV NCJT => SplitInvoker;
        public AOV PCJT => RemoveInvoker;

        public P SCJT<P>(BasicCurveTypes type = BasicCurveTypes.Unset) where P : MutatableCommonCurve => FindPrevious<P>(type);
        public P HFJT<P>(BasicCurveTypes type = BasicCurveTypes.Unset) where P : MutatableCommonCurve => FindNext<P>(type);
        protected void VCJT(UZP shift) => ApplyRadiusShift(shift);
        protected void WCJT() => AlignToGlobalCurve();
    }
}
