/*
 * Wraps ManufacturedGear for calculators that use short names: each alias property or method reads
 * or calls the base member directly. Overridable behaviour is rerouted: each sealed override
 * forwards to a matching virtual hook whose default calls the base version, so a subclass changes
 * GetStatus, KeyPoints and the others only by overriding FOV, NOV and the other hooks. Setup goes
 * through DUQT or GUQT, which both call init.
 */
using System;
using System.Collections.Generic;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// The cutter simulation of one gear thickness: ManufacturedGear under the names that the
    /// calculators and their callers use.
    /// </summary>
    public abstract class RSD : ManufacturedGear
    {
        public const string HNU = "Unclipped Curves";

        /// <summary>
        /// Public setup from DZU data; GUQT is the protected form that takes a gear factory and a
        /// Proflare factory instead.
        /// </summary>
        public void DUQT(DZU P, NSD TT, bool testOnly, RSD DT, HSD UT) => init(P, TT, testOnly, DT, UT);

        protected void GUQT(Func<CSD> P, NSD TT, bool GT, RSD DT, HSD UT, Func<Proflare> MT) => init(P, TT, GT, DT, UT, MT);

        public SimulationTypes NDQT { get => SimulationType; set => SimulationType = value; }

        public ZZU RIV => GearGeometry;
        public XBD MQL => Cutter;
        public HSD WEQT => Calculation;
        public JKD JUQT => Design;
        public CSD EUQT => Gear;
        public bool KUQT => HasConformalSection;
        /// <summary>
        /// The cast throws InvalidCastException if the reference gear is a ManufacturedGear that is
        /// not an RSD.
        /// </summary>
        public RSD RTQT => (RSD)ReferenceGear;
        public RSD FMQT => this;

        public HAL CMQT => PreCalcStatus;
        public HAL XMQT => PostCalcStatus;

        public double LOV => TipFormDiameter;
        public double QWO => RootFormDiameter;
        public double OUQT => RootDiameter;
        public double NUQT => TipDiameter;
        public double HMQT => TipRadius;
        public double DMQT => TipFormRadius;
        public double NJQT => GeneratingCircleDiameter;
        public double IUQT => ReferenceCircleToothThickness;
        // The reference diameter the thickness is measured at: the virtual gear's for a
        // virtual-thickness simulation, else the design's.
        public double YDL => IsVirtualThicknessSimulation ? YZU.UT(JUQT.BNL) : JUQT.BNL.YDL;
        public double FUQT => ReferenceCircleToothThickness;
        public double PUQT => ProfileShiftCoefficient;
        public double VMQT => TransverseRootFilletRadius;
        public double SEQT => SapToFormRadiusClearance;
        public double AJQT => FinishCutterTipToFilletClearance;
        public double PJQT => TheoreticalFinishRootFormDiameter;
        public UZP GMQT => TheoreticalFinishFormPoint;
        public FinishStockPoint CJQT => StockRemovedAtDesignedSap;
        public KFL<bool> UMQT => Undercut;
        public KFL<bool> MMQT => CheckMatingGearInterference;
        public CEN HEQT => TransverseFilletPoints;
        public UZP WUQT(double P) => PointAtDiameter(P);
        public UZP YUQT => TipFormPoint;
        public DoubleRange YMQT => FilletParameterRange;
        public UZP BMQT(double P) => FilletPointAt(P);
        public UZP ZMQT(double P) => FilletTangentAt(P);

        public Proflare PEQT => RightFlankShapeAfterProcess;

        // The points of the fillet and the main (involute) profile after the process, from the tip
        // down, P along each; with doVirtualConversion, of the shape in the normal section.
        public IEnumerable<UZP> FEQT(int P, bool doVirtualConversion)
        {
            // The iterator body runs only when enumeration starts, so the shape is read then, not
            // when FEQT is called.
            Proflare shape = doVirtualConversion ? RightFlankShapeAfterProcessNormalSection : PEQT;
            // The main profile is yielded before the fillet, and a missing section is skipped
            // rather than ending the sequence.
            foreach (GSM section in new[] { shape.MainProfile, shape.FilletProfile })
            {
                if (section == null) continue;
                foreach (UZP point in section.IR(P, 6)) yield return point;
            }
        }
        public Proflare BEQT => TransverseRightFlankShapeJustThisProcess;
        public Proflare ZEQT => IdealisedRightFlankShape;

        public JRM REQT => ToothShape;
        public JRM CEQT => NormalGearShape;
        public UBM JEQT => GearShapeDrawing;

        /// <summary>
        /// Distinct cache keys keep the relative drawing, built with true, apart from the normal
        /// one, built with false; the lambda builds a drawing only when Cache.LT invokes it.
        /// </summary>
        public KSD UUQT => Cache.LT<KSD>("RelativeChordDrawing", () => new KSD(this, true));
        public KSD MUQT => Cache.LT<KSD>("NormalChordDrawing", () => new KSD(this, false));
        public TBM[] AMQT(bool P) => GetCutterSimulationDrawings2D(P);

        /// <summary>
        /// An override of FOV replaces GetStatus, and calling base.FOV inside it reaches
        /// ManufacturedGear's GetStatus; the sealed override cannot itself be overridden again.
        /// </summary>
        protected virtual HAL FOV(HAL P) => base.GetStatus(P);
        protected sealed override HAL GetStatus(HAL status) => FOV(status);

        protected virtual HAL XOV(HAL P) => base.GetPostCalcStatus(P);
        protected sealed override HAL GetPostCalcStatus(HAL status) => XOV(status);

        protected virtual double VOV() => base.CalculateFinishCutterTipToFilletClearance();
        protected sealed override double CalculateFinishCutterTipToFilletClearance() => VOV();

        protected virtual double AOV => base.BoundaryToShow;
        protected sealed override double BoundaryToShow => AOV;

        /// <summary>
        /// Public hooks such as IOV and POV can also be called directly and give the same result as
        /// the sealed member they back.
        /// </summary>
        public virtual bool IOV => base.Go3DVisible;
        public sealed override bool Go3DVisible => IOV;

        public virtual CEN POV(double P, bool TT) => base.ContactLineAt(P, TT);
        public sealed override CEN ContactLineAt(double z, bool conformal) => POV(z, conformal);

        public virtual List<LYM> NOV => base.KeyPoints;
        public sealed override List<LYM> KeyPoints => NOV;

        public virtual YBM OOV(string P, params string[] TT) => base.CreateDrawing(P, TT);
        public sealed override YBM CreateDrawing(string name, params string[] features) => OOV(name, features);
    }
}
