/*
 * Simulates the tooth shape a cutter produces on a gear and reports its diameters, thicknesses,
 * clearances, finish stock, status messages and drawings. init stores a delegate that builds the
 * gear, the HSD calculation and the cutter taken from it, the contact-line result, a reference
 * gear from the earlier cut, and a delegate giving the shape before this process, then ends with
 * Cache.AT. Most derived values are memoised in Cache under string keys, so cleanCache has to run
 * when the inputs change. The cut shape from Calculation.PT is combined with the idealised shape
 * into RightFlankShapeAfterProcess, from which most geometry is read. Status is built in three
 * cached stages, and shapes fall back to the idealised or a bare shape when the cutter flag or a
 * calculation error is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.Gears;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    [Description("Cutter Simulation Calc")]
    public abstract partial class ManufacturedGear : HDV, ICalculatable
    {
        public const string FILLET_AND_INVOLUTE = "Fillet and Involute (Nominal Sn)";

        /// <summary>
        /// Evaluated on every read of Gear and never cached, so each read builds a new CSD from the
        /// calculation's current geometry.
        /// </summary>
        private Func<CSD> _gear;
        /// <summary>
        /// Read once from the calculation's GU during init and not refreshed afterwards, even if GU
        /// changes later.
        /// </summary>
        private XBD _cutter;
        private NSD _contactLineResult;
        private ManufacturedGear _referenceGear;
        /// <summary>
        /// Chooses between two paths: a conformal section takes its idealised shape from the
        /// design's contact-line result, and any other takes it from the reference gear's finished
        /// flank. The flag also switches status messages, reportable properties and the
        /// finish-stock results.
        /// </summary>
        private bool _hasConformalSection;
        /// <summary>
        /// Right and left flank status objects are built fresh on each init; the boolean passed to
        /// SimulationStatus is false for the right flank and true for the left.
        /// </summary>
        private SimulationStatus _cache_RightFlank;
        private SimulationStatus _cache_LeftFlank;
        private HSD _vCalculation;
        private SimulationTypes _simulationType;
        /// <summary>
        /// Returns the flank shape before this process. It is invoked on every read of
        /// IdealisedRightFlankShape, so any caching depends on the delegate's own source.
        /// </summary>
        private Func<Proflare> _getIdealisedSAW;
        /// <summary>
        /// Number of axial sample positions NonConformalLocations takes across BoundaryToShow.
        /// </summary>
        private readonly int _toothProfilePoints = 60;

        protected ManufacturedGear()
        {
        }

        /// <summary>
        /// Messages added to the status by GetStatus, CalculationErrorCatch and GetPostCalcStatus;
        /// the one-parameter messages take the gear name or an exception message as {0}.
        /// </summary>
        private static readonly TranslatableString0Parameters ROUGHING_OPERATION_FAILING = (TranslatableString0Parameters)"Roughing operation has errors.";
        private static readonly TranslatableString0Parameters HOBBING_NOT_FOR_INTERNAL_GEARS = (TranslatableString0Parameters)"Hobbing cannot be used for manufacturing Internal Gears.";
        private static readonly TranslatableString0Parameters NORMAL_CUTTER_INAPPROPRIATE = (TranslatableString0Parameters)"Rough gear design inappropriate.";
        private static readonly TranslatableString0Parameters FINAL_CUTTER_INAPPROPRIATE = (TranslatableString0Parameters)"Rough cut gear inappropriate for finishing operation.";
        [ParameterDescription("Gear name")]
        private static readonly TranslatableString1Parameter TIP_INTERFERENCE = (TranslatableString1Parameter)"{0} as manufactured by current cutter will have tip interference";
        private static readonly TranslatableString0Parameters ROOT_AND_FORM_INCONSISTENT = (TranslatableString0Parameters)"The calculated root and form diameters are inconsistent.";
        public static readonly TranslatableString0Parameters TRANSITION_BLADE_USED = (TranslatableString0Parameters)"The transition blade has been used to cut the gear. Expect poor tool life.";
        public static readonly TranslatableString0Parameters NO_MAIN_PROFILE = (TranslatableString0Parameters)"Unable to generate a main profile with the current cutter.";
        public static readonly TranslatableString0Parameters NO_FILLET_PROFILE = (TranslatableString0Parameters)"Unable to generate a fillet profile with the current cutter.";
        [ParameterDescription("Exception message")]
        private static readonly TranslatableString1Parameter SHAPE_CALCULATION_FAILED = (TranslatableString1Parameter)"Unable to calculate gear shape. {0}";
        public static readonly TranslatableString0Parameters FILLET_NOTCHED = (TranslatableString0Parameters)"The fillet is notched - bending strength will be compromised.";

        /// <summary>
        /// The assignment order matters: _vCalculation must be set before _cutter reads its GU, and
        /// Cache.AT, the same call cleanCache makes, runs last, after every field has been
        /// replaced.
        /// </summary>
        protected void init(Func<CSD> gear,
            NSD contactLineResult,
            bool hasConformalSection,
            ManufacturedGear referenceGear,
            HSD vCalculation,
            Func<Proflare> getIdealisedSAW)
        {
            _vCalculation = vCalculation;
            _getIdealisedSAW = getIdealisedSAW;
            _gear = gear;
            // A null vCalculation throws here, before any of the later fields are assigned.
            _cutter = _vCalculation.GU;
            _contactLineResult = contactLineResult;
            HasConformalSection = hasConformalSection;
            _referenceGear = referenceGear;
            _cache_RightFlank = new SimulationStatus(this, false);
            _cache_LeftFlank = new SimulationStatus(this, true);
            Cache.AT();
        }

        /// <summary>
        /// Builds the two delegates and passes them on to the protected init. Both lambdas capture
        /// their arguments and read them lazily, so a reference gear's shape is fetched only when
        /// the idealised shape is first asked for.
        /// </summary>
        public void init(DZU vGear, NSD contactLineResult, bool hasConformalSection, ManufacturedGear referenceGear, HSD vCalc)
        {
            Func<Proflare> getIdealisedShape;
            // A conformal section starts from the shape stored in the contact-line result; any
            // other section starts from whatever the reference gear produced, so the reference
            // gear must be set in that case.
            if (hasConformalSection)
                getIdealisedShape = () => contactLineResult.LHET.JRET.YDET;
            else
                getIdealisedShape = () => referenceGear.RightFlankShapeAfterProcess;
            Func<CSD> getGear = () =>
            {
                // Geometry is re-read from vCalc.HU each time the delegate runs, then passed
                // through YZU.P with its XNV and the contact-line JBO before CSD.EGO builds the
                // gear.
                ZZU geometry = vCalc.HU;
                ZZU adjusted = YZU.P((EYM)geometry, geometry.XNV, contactLineResult.LRQT.JBO);
                return CSD.EGO(vGear, adjusted);
            };
            init(getGear, contactLineResult, hasConformalSection, referenceGear, vCalc, getIdealisedShape);
        }

        internal ManufacturedGear ReferenceGear { get { return _referenceGear; } }

        public SimulationStatus SimulationStatusRight
        {
            get { return _cache_RightFlank; }
        }

        public SimulationStatus SimulationStatusLeft
        {
            get { return _cache_LeftFlank; }
        }

        /// <summary>
        /// Not cached: each read goes to Calculation.HU, so the many members that call it several
        /// times read it again on every call.
        /// </summary>
        public ZZU GearGeometry
        {
            get { return Calculation.HU; }
        }

        [ExpandableProperty("Gear")]
        [Browsable(false)]
        public CSD Gear
        {
            // Each access runs the delegate and builds a new CSD.
            get { return _gear(); }
        }

        public XBD Cutter
        {
            get { return _cutter; }
        }

        protected internal JKD Design
        {
            get { return _contactLineResult.LHET; }
        }

        protected NSD ContactLineResult
        {
            get { return _contactLineResult; }
        }

        public int ToothProfilePoints
        {
            get { return _toothProfilePoints; }
        }

        protected internal bool HasConformalSection
        {
            get { return _hasConformalSection; }
            private set { _hasConformalSection = value; }
        }

        [Category("Manufactured Gear Geometry")]
        [SFL("Normal Tooth Thickness on the V-Circle", "s<sub>nv</sub>", MeasurementType.JobLength)]
        public double VBaseCircleToothThickness
        {
            // The thickness is given only when the generating circle lies strictly between the
            // root form and tip form diameters. For example, with root form 90 and tip form 110, a
            // generating diameter of 100 is measured, while 110 or 115 gives NaN.
            get
            {
                double def = GeneratingCircleDiameter;
                if (def < TipFormDiameter && def > RootFormDiameter)
                {
                    double outDarn = GetNormalThicknessAtDiameter(def);
                    return outDarn;
                }
                return double.NaN;
            }
        }

        [Category("Manufactured Gear Geometry")]
        [SFL("Normal Tooth Thickness on the Reference Circle", "s<sub>n</sub>", MeasurementType.JobLength)]
        public double ReferenceCircleToothThickness
        {
            // The reference diameter comes from YZU.UT of the definition for the three
            // virtual-thickness simulations and from its YDL otherwise. Inside the form range it
            // is measured on the flank; outside it, the thickness is carried over from the tip
            // form point.
            get
            {
                DZU definition = Design.BNL;
                double refDia = IsVirtualThicknessSimulation ? YZU.UT(definition) : definition.YDL;
                if (refDia < TipFormDiameter && refDia > RootFormDiameter)
                {
                    double outDarn = GetNormalThicknessAtDiameter(refDia);
                    return outDarn;
                }
                // For example, with refDia 100, tip form diameter 110 and a 20° pressure angle,
                // cos of the tip-form angle is 100/110 × 0.9397 = 0.8543, so about 31.3°. Acos
                // gives NaN when refDia × cos(pressure angle) exceeds the tip form diameter.
                double tipFormArc = CGM.EU(GearGeometry, TipFormPoint);
                double pressureAngle = definition.DVGT;
                double tipFormPressureAngle = Math.Acos(refDia / TipFormDiameter * Math.Cos(pressureAngle));
                // The tip-form arc per unit diameter is corrected by the difference of XBP.NU at
                // the two angles. It is then scaled back to refDia and turned to the normal plane
                // by cos(MBO).
                double halfAngle = tipFormArc / TipFormDiameter - (XBP.NU(pressureAngle) - XBP.NU(tipFormPressureAngle));
                halfAngle *= refDia;
                double outDarn2 = halfAngle * Math.Cos(definition.MBO);
                return outDarn2;
            }
        }

        /// <summary>
        /// Only VirtualMaxThickness, VirtualMidThickness and VirtualMinThickness count; every other
        /// simulation type gives false.
        /// </summary>
        protected bool IsVirtualThicknessSimulation
        {
            get
            {
                return SimulationType == SimulationTypes.VirtualMaxThickness
                    || SimulationType == SimulationTypes.VirtualMidThickness
                    || SimulationType == SimulationTypes.VirtualMinThickness;
            }
        }

        [SFL("Normal Thickness at Tip Form Diameter", "s<sub>n Fa</sub>", MeasurementType.JobLength)]
        [Category("Manufactured Gear Geometry")]
        public double TipThicknessNormal
        {
            get
            {
                // The absolute value is taken because diameters carry a sign. PointAtDiameter
                // tests the diameter it is given against |TipDiameter|, so only an unsigned value
                // can match the tip.
                double outDarn = GetNormalThicknessAtDiameter(Math.Abs(TipFormDiameter));
                return outDarn;
            }
        }

        [Category("Manufactured Gear Geometry")]
        [SFL("Normal Tip Thickness", "s<sub>n a</sub>", MeasurementType.JobLength)]
        public double OuterThickness
        {
            get
            {
                // An unsigned tip diameter matches PointAtDiameter's tip test, so the thickness is
                // taken at the tip circle's JR point rather than by a flank lookup.
                double outDarn = GetNormalThicknessAtDiameter(Math.Abs(TipDiameter));
                return outDarn;
            }
        }

        [SFL("Profile Shift Coefficient", "x", MeasurementType.StandardRatioOneIsUnknown)]
        [Category("Manufactured Gear Geometry")]
        public double ProfileShiftCoefficient
        {
            get
            {
                // Solves s = UBO(π/2 + 2x·tan JBO) for x. For example, with UBO 1, JBO 20° and s
                // 1.7892: (1.7892 − 1.5708)/(2 × 0.36397) = 0.300. A NaN reference thickness gives
                // a NaN coefficient.
                return (ReferenceCircleToothThickness / Design.BNL.UBO - 0.5 * Math.PI) / (2d * Math.Tan(Design.BNL.JBO));
            }
        }

        [SFL("Tip Form Diameter", "d<sub>Fa</sub>", MeasurementType.JobLength)]
        [Category("Manufactured Gear Geometry")]
        public double TipFormDiameter
        {
            // These four diameters are twice their radii and keep the radii's sign. The radii come
            // from cached flank points, so they follow RightFlankShapeAfterProcess.
            get { return 2d * TipFormRadius; }
        }

        [Category("Manufactured Gear Geometry")]
        [SFL("Tip Diameter", "d<sub>a</sub>", MeasurementType.JobLength)]
        public double TipDiameter
        {
            get { return 2d * TipRadius; }
        }

        [SFL("Root Diameter", "d<sub>f</sub>", MeasurementType.JobLength)]
        [Category("Manufactured Gear Geometry")]
        public double RootDiameter
        {
            get { return 2d * RootRadius; }
        }

        [SFL("Root Form Diameter", "d<sub>Ff</sub>", MeasurementType.JobLength, Shorthand = "Form Diameter")]
        [Category("Manufactured Gear Geometry")]
        public double RootFormDiameter
        {
            get { return 2d * FormRadius; }
        }

        [SFL("Rough Root Form Diameter", "d<sub>Ff</sub>", MeasurementType.JobLength, Shorthand = "Rough Form Diameter")]
        [Category("Manufactured Gear Geometry")]
        public double RawRootFormDiameter
        {
            // A rough cut has no rough before it: NaN, which the tooth drawing leaves out.
            get { return ReferenceGear?.RootFormDiameter ?? double.NaN; }
        }

        /// <summary>
        /// A lazy iterator, so its conditions are evaluated only when it is enumerated. Testing
        /// HasChamferProfile reads RightFlankShapeAfterProcess and can start the whole shape and
        /// status chain.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                    yield return property;
                // A conformal section has no earlier rough cut to compare with, so the
                // finish-stock, interference and clearance values are reported as invalid; any
                // other section drops the V-circle thickness and the gear instead.
                if (HasConformalSection)
                {
                    yield return () => RawRootFormDiameter;
                    yield return () => CheckMatingGearInterference;
                    yield return () => SapToFormRadiusClearance;
                    yield return () => BaseToFormRadiusClearance;
                    yield return () => FinishStockIndexedArcListYArcInner;
                    yield return () => FinishStockIndexedArcListYArc;
                    yield return () => MaximumFinishStockArcLength;
                    yield return () => MinimumFinishStockArcLength;
                    yield return () => TheoreticalFinishRootFormDiameter;
                    yield return () => FinishCutterTipToFilletClearance;
                    yield return () => StockRemovedAtRoughTipForm;
                    yield return () => StockRemovedAtDesignedSap;
                    yield return () => StockRemovedAtReferenceDiameter;
                }
                else
                {
                    yield return () => VBaseCircleToothThickness;
                    yield return () => Gear;
                }
                if (!RightFlankShapeAfterProcess.HasChamferProfile)
                    yield return () => ChamferTransversePressureAngleAtTipFormPoint;
                if (Calculation is OZD)
                {
                    yield return () => GeneratingCircleDiameter;
                    yield return () => VBaseCircleToothThickness;
                }
                if (IsVirtualThicknessSimulation)
                    yield return () => VBaseCircleToothThickness;
            }
        }

        protected override bool allPropertiesAreInvalid
        {
            // The cutter's BNL.UOO flag is the same one that makes the shape properties fall back
            // to the idealised shape, so with it set every property is reported as invalid.
            get { return base.allPropertiesAreInvalid || Cutter.BNL.UOO; }
        }

        /// <summary>
        /// Finds the flank point at the diameter and returns NaN when the point has IJUG set.
        /// Otherwise the arc value from CGM.EU is multiplied by cos(atan(XEY / base radius × tan
        /// CGM.MT)). Base radius here is BaseDiameter/2, and CGM.MT is the angle FinishStockPoint
        /// stores as its base helix angle.
        /// </summary>
        private double GetNormalThicknessAtDiameter(double requiredDiameter)
        {
            UZP requiredPoint = PointAtDiameter(requiredDiameter);
            if (requiredPoint.IJUG)
                return double.NaN;
            double angle = Math.Atan(requiredPoint.XEY / (CGM.DT((EYM)GearGeometry) / 2d) * Math.Tan(CGM.MT((EYM)GearGeometry)));
            double val = CGM.EU(GearGeometry, requiredPoint) * Math.Cos(angle);
            return val;
        }

        /// <summary>
        /// The tip test uses a 1e-09 tolerance. At the tip the result is the tip circle's JR, or
        /// (0, d/2) when the shape has no tip circle. Any other diameter is looked up on the whole
        /// flank at |d/2|, and a failed lookup (NaN) gives UZP.COA.
        /// </summary>
        public UZP PointAtDiameter(double diameter)
        {
            if (XBP.WG(diameter, Math.Abs(TipDiameter), 1e-09))
            {
                if (RightFlankShapeAfterProcess.TipCircle == null)
                    return new UZP(0d, diameter / 2d);
                return RightFlankShapeAfterProcess.TipCircle.JR;
            }
            double t = ((GSM)RightFlankShapeAfterProcess).BD(Math.Abs(diameter / 2d));
            if (double.IsNaN(t))
            {
                return UZP.COA;
            }
            UZP point = ((GSM)RightFlankShapeAfterProcess).VQ(t);
            return point;
        }

        protected internal UZP TipFormPoint
        {
            // Cached under its own key, so it keeps the value of the first shape read until the
            // cache is next cleared.
            get { return Cache.LT<UZP>("TipFormPointRight", () => RightFlankShapeAfterProcess.GE); }
        }

        [SFL("Chamfer Transverse Pressure Angle at Tip Form Diameter", MeasurementType.JobAngle)]
        [Category("Manufactured Gear Geometry")]
        public double ChamferTransversePressureAngleAtTipFormPoint
        {
            get { return Cache.LT<double>("ChamferTransversePressureAngleAtTipFormPoint", () => RightFlankShapeAfterProcess.XJ()); }
        }

        [SFL("Transverse Chamfer Angle Tangent to Involute At Tip Form Diameter", MeasurementType.JobAngle)]
        [Description("This is the angle of the transverse chamfer between the involute tangent at the tip form diameter, and the tooth centre line.\r\nFor external gears, there is no additional material left on the chamfer beyond this angle.\r\nFor internal gears there is always more material left on the chamfer beyond this angle.")]
        [Category("Manufactured Gear Geometry")]
        public double ChamferTransverseAngleAtTipFormPoint
        {
            get { return Cache.LT<double>("ChamferTransverseAngleAtTipFormPoint", () => RightFlankShapeAfterProcess.NJ()); }
        }

        protected double TipFormRadius
        {
            // Not cached itself, but it rests on the cached TipFormPoint and reads GearGeometry
            // again each time.
            get { return CGM.IG(GearGeometry) * TipFormPoint.XEY; }
        }

        public double TipRadius
        {
            get
            {
                // Taken from the idealised shape, not from the after-process one. The start of the
                // parameter range is evaluated, scaled by CGM.IG, then capped by Calculation.RT.
                // For example, 55.2 against an RT of 55 gives 55.
                return Cache.LT<double>("GearTipRadius", () =>
                {
                    GSM idealised = IdealisedRightFlankShape;
                    double start = idealised.TRange.Min;
                    double outDarn = CGM.IG(GearGeometry) * idealised.VQ(start).XEY;
                    return Math.Min(outDarn, Calculation.RT);
                });
            }
        }

        protected double RootRadius
        {
            get { return Cache.LT<double>("GearRootRadius", () => RightFlankShapeAfterProcess.EE); }
        }

        protected UZP RootFormPoint
        {
            get { return Cache.LT<UZP>("FormPointTransverse", () => RightFlankShapeAfterProcess.HE); }
        }

        protected double FormRadius
        {
            get
            {
                UZP a = RootFormPoint;
                return CGM.IG(GearGeometry) * a.XEY;
            }
        }

        [SFL("Undercut Check?")]
        [TypeConverter(typeof(PassFailConverter))]
        [Description("Does this generating process of the cutter tip undercut the generated involute?")]
        public KFL<bool> Undercut { get { return new KFL<bool>(Calculation.XT, new PassFailConverter()); } }

        [TypeConverter(typeof(PassFailConverter))]
        [SFL("Mating Gear Interference Check?")]
        [Description("Is this gears fillet interfered with by any of its mating gears? The path of each mating gear tip at the designed centre distance is considered.")]
        public KFL<bool> CheckMatingGearInterference
        {
            // Stops at the first mating path in Design.AQET that collides; with no mating paths
            // the check passes.
            get
            {
                var fail = false;
                foreach (List<UZP> points in Design.AQET.Values)
                {
                    if (MatingGearCollisionResult(points))
                    {
                        fail = true;
                        break;
                    }
                }
                return new KFL<bool>(fail, new PassFailConverter());
            }
        }

        /// <summary>
        /// Without a fillet there is nothing to collide with, so the result is false. Otherwise the
        /// fillet is sampled with HU(80), both polylines are passed to WU, and a collision counts
        /// only when more than one point comes back, so a single returned point is not enough.
        /// </summary>
        private bool MatingGearCollisionResult(List<UZP> points)
        {
            GSM fillet = RightFlankShapeAfterProcess.FilletProfile;
            if (fillet == null)
            {
                return false;
            }
            CEN localPoints = fillet.HU(80);
            var pp = new NBM((IEnumerable<UZP>)localPoints);
            var pp2 = new NBM((IEnumerable<UZP>)points);
            CEN result = pp.WU(pp2);
            var t3 = result.Count > 1;
            return t3;
        }

        /// <summary>
        /// Throws when the angle is within 1e-07 of zero, because pitch = offset / tan(angle) would
        /// blow up. The path is first moved by the axial-plane transform, then a helical transform
        /// with that pitch is combined with it and applied to the original path.
        /// </summary>
        public static GSM RotateMatingInterferenceFitted(ETE path, double angle, double offset, bool fullTurn)
        {
            if (XBP.NG(angle, 1e-07))
            {
                throw new InvalidOperationException("No axial plane defined");
            }
            double pitch = offset / Math.Tan(angle);
            KGE axialTransform = AxialPlaneTransform(path, angle, offset);
            GSM transformed = ESM.P((IEnumerable<GSM>)path.MP(axialTransform));
            EZP origin = EZP.ZVOT;
            var helix = new KGE(ref origin, new HGE((λ, __) =>
            {
                QZP spatial = transformed.FD(λ);
                UZP z = JZP.EG(ref spatial);
                double val = Math.Atan2(z.QOA, z.ROA);
                double tot = 0;
                // On the ROA axis, a point near the origin keeps atan2's value, a positive ROA
                // gives 2π for a full turn and 0 otherwise, and a negative ROA keeps atan2's
                // value, about π. A NaN QOA fails every test and gives 0.
                if (XBP.NG(z.QOA, 1e-08))
                {
                    if (XBP.NG(z.ROA, 1e-08))
                    {
                        tot = val;
                    }
                    else if (z.ROA > 0)
                    {
                        tot = fullTurn ? Math.PI * 2 : 0;
                    }
                    else
                    {
                        tot = val;
                    }
                }
                else if (z.QOA > 0)
                {
                    tot = val;
                }
                else if (z.QOA < 0)
                {
                    tot = val + Math.PI * 2;
                }
                return tot;
            }), pitch);
            KGE combined = KGE.XT(helix, axialTransform);
            var final = ESM.P((IEnumerable<GSM>)path.MP(combined));
            return final;
        }

        /// <summary>
        /// Makes the same Cache.AT call that init ends with.
        /// </summary>
        protected void cleanCache()
        {
            Cache.AT();
        }

        /// <summary>
        /// Returns at the first blocking problem: bad geometry skips the cutter check altogether,
        /// and a cutter result with EHGT set skips the roughing check. The roughing check reads the
        /// reference gear's PostCalcStatus, which runs that gear's whole status chain first.
        /// </summary>
        protected virtual HAL GetStatus(HAL status)
        {
            if (!HasValidGeometry)
            {
                if (HasConformalSection)
                    PXL.ET(status, (ITranslatableString0Parameters)NORMAL_CUTTER_INAPPROPRIATE);
                else
                    PXL.ET(status, (ITranslatableString0Parameters)FINAL_CUTTER_INAPPROPRIATE);
                return status;
            }
            // The cutter's own check receives the contact-line LRQT, the conformal flag and this
            // gear's Name, and its messages are merged into status with FZRG.
            HAL outStat = Cutter.BNL.FAJT(_contactLineResult.LRQT, HasConformalSection, Name);
            status.FZRG(outStat);
            if (outStat.EHGT)
            {
                return status;
            }
            if (!HasConformalSection && ReferenceGear.PostCalcStatus.EHGT)
            {
                PXL.ET(status, (ITranslatableString0Parameters)ROUGHING_OPERATION_FAILING);
                return status;
            }
            return status;
        }

        /// <summary>
        /// If the pre-calculation status already has EHGT set, no shape is computed. The two reads
        /// force evaluation so that exceptions turn into SHAPE_CALCULATION_FAILED messages. They
        /// touch only shapes that do not read CalculationStatus; RightFlankShapeAfterProcess and
        /// TransverseRightFlankShapeJustThisProcess both read it.
        /// </summary>
        internal HAL CalculationErrorCatch(HAL status)
        {
            if (status.EHGT)
            {
                return status;
            }
            try
            {
                // Evaluated first, so a failure in Calculation.PT is reported on its own and stops
                // the combination step from running.
                Proflare justThisProcess = RightFlankShapeJustThisProcess;
            }
            catch (Exception ex)
            {
                PXL.ET(status, (ITranslatableString1Parameter)SHAPE_CALCULATION_FAILED, ex.Message);
                return status;
            }
            try
            {
                Proflare combined = CombinedRightFlankShape;
            }
            catch (Exception ex)
            {
                PXL.ET(status, (ITranslatableString1Parameter)SHAPE_CALCULATION_FAILED, ex.Message);
                // With NBO.P set, the exception is rethrown after the message has been added.
                if (NBO.P)
                {
                    throw;
                }
                return status;
            }
            return status;
        }

        /// <summary>
        /// Checks that end the calculation return at once, so later checks run only when this
        /// process produced both a main and a fillet profile and the four diameter and thickness
        /// values pass PXL.P. The checks after those add messages without returning.
        /// </summary>
        protected virtual HAL GetPostCalcStatus(HAL status)
        {
            if (status.EHGT)
                return status;
            if (TransverseRightFlankShapeJustThisProcess.MainProfile == null)
            {
                PXL.ET(status, (ITranslatableString0Parameters)NO_MAIN_PROFILE);
                return status;
            }
            if (TransverseRightFlankShapeJustThisProcess.FilletProfile == null)
            {
                PXL.ET(status, (ITranslatableString0Parameters)NO_FILLET_PROFILE);
                return status;
            }
            if (PXL.P<ManufacturedGear, double>(status, this, x => x.TipDiameter).HG())
                return status;
            if (PXL.P<ManufacturedGear, double>(status, this, x => x.TipFormDiameter).HG())
                return status;
            if (PXL.P<ManufacturedGear, double>(status, this, x => x.RootFormDiameter).HG())
                return status;
            if (PXL.P<ManufacturedGear, double>(status, this, x => x.NormalThicknessAtFormDiameter).HG())
                return status;
            // The mating-path check runs only for a non-conformal section, and the message names
            // the gear that the Gear delegate builds.
            if (!HasConformalSection && KFL<bool>.ET(CheckMatingGearInterference))
            {
                PXL.JT(status, (ITranslatableString1Parameter)TIP_INTERFERENCE, Gear.Name);
            }
            // This message goes in through PXL.ET like the blocking ones, but the remaining checks
            // still run after it.
            if (!AreRootAndFormDiametersConsistent())
            {
                PXL.ET(status, (ITranslatableString0Parameters)ROOT_AND_FORM_INCONSISTENT);
            }
            // The transition-blade warning is skipped for ASD and GSD. It needs a transition line
            // on both the cutter and this process's shape.
            if (!(this is ASD) && !(this is GSD) && Cutter.MOV.TransitionLine != null && TransverseRightFlankShapeJustThisProcess.TransitionLine != null)
            {
                PXL.JT(status, (ITranslatableString0Parameters)TRANSITION_BLADE_USED);
            }
            if (!(this is ASD) && HaveNotchWarning)
            {
                PXL.JT(status, (ITranslatableString0Parameters)FILLET_NOTCHED);
            }
            return status;
        }

        public HAL PreCalcStatus
        {
            // PreCalcStatus, CalculationStatus and PostCalcStatus are built in that order and each
            // is cached. Every later stage starts from the previous stage's status passed through
            // HKL(), not from the cached object itself.
            get { return Cache.LT<HAL>("PreCalcStatus", () => GetStatus(new HAL())); }
        }

        public HAL CalculationStatus
        {
            get { return Cache.LT<HAL>("CalculationStatus", () => CalculationErrorCatch(PreCalcStatus.HKL())); }
        }

        public HAL PostCalcStatus
        {
            get
            {
                return Cache.LT<HAL>("PostCalcStatus", () =>
                {
                    HAL status = GetPostCalcStatus(CalculationStatus.HKL());
                    // Runs inside the cache factory, so the status is passed to ZORT once per
                    // cache fill and not on every read.
                    PKU.LYY.TVRT.ZORT<ManufacturedGear>(this, status);
                    return status;
                });
            }
        }

        protected virtual double BoundaryToShow
        {
            // With the default of 0, NonConformalLocations has a zero increment and all 60 samples
            // sit at z = 0.
            get { return 0; }
        }

        public virtual bool Go3DVisible
        {
            // While this stays false, GetCutterSimulationDrawings2D returns an empty array without
            // computing anything.
            get { return false; }
        }

        public TBM[] GetCutterSimulationDrawings2D(bool withAxes)
        {
            if (!Go3DVisible)
                return Array.Empty<TBM>();

            // The key ends in "True" or "False", so the two axis variants are cached separately.
            string key = "CutterSimulationDrawings2D" + withAxes;
            TBM[] outTbms;
            if (!Cache.FT<TBM[]>(key, out outTbms))
            {
                TBM[] outGraphicsList;
                // A failed status is drawn as a single text panel unless the MATING_CHECK option
                // is set, in which case the locations are drawn anyway.
                if (PostCalcStatus.EHGT && !WOL.CT(UVL.MATING_CHECK))
                {
                    var tb1 = new ZBM(PostCalcStatus.ToString());
                    outGraphicsList = new[] { new TBM() };
                    outGraphicsList[0].EM((WYM)tb1);
                }
                else
                {
                    // Draws one panel per location list: with axes the lists are the transposed
                    // conformal ones, and without axes they are the non-conformal lists as
                    // sampled.
                    var drawLocations = withAxes ? WTLocations3D() : NonConformalLocations(false);
                    outGraphicsList = new TBM[drawLocations.Count];
                    for (int i = 0; i < outGraphicsList.Length; i++)
                    {
                        outGraphicsList[i] = new TBM();
                        var sprite = new NBM((IEnumerable<UZP>)drawLocations[i]);
                        outGraphicsList[i].EM((WYM)sprite);
                    }
                    Cache[key] = outTbms = outGraphicsList;
                }

                Cache[key] = outTbms = outGraphicsList;
            }
            return outTbms;
        }

        /// <summary>
        /// Samples ToothProfilePoints axial positions evenly from −B/2 to +B/2, where B is
        /// BoundaryToShow. For example, B = 10 gives an increment of 10/59 ≈ 0.1695 and z from −5
        /// to 5. Entries are whatever ContactLineAt returns, so they are null unless it is
        /// overridden.
        /// </summary>
        public List<CEN> NonConformalLocations(bool conformal)
        {
            double halfZ = -0.5 * BoundaryToShow;
            double increment = BoundaryToShow / (ToothProfilePoints - 1);
            var locations = new List<CEN>();
            for (int i = 0; i < ToothProfilePoints; i++)
            {
                CEN pts = ContactLineAt(halfZ + i * increment, conformal);
                locations.Add(pts);
            }
            return locations;
        }

        /// <summary>
        /// Transposes the conformal samples: output list i gathers point i from every axial
        /// location. The count comes from the CEN that VUV.DG picks, so each location must hold at
        /// least that many points.
        /// </summary>
        public List<CEN> WTLocations3D()
        {
            List<CEN> locations = NonConformalLocations(true);
            var l2 = new List<CEN>();
            for (int count = VUV.DG<CEN>((IReadOnlyList<CEN>)locations).Count, i = 0; i != count; i++)
            {
                var l3 = new CEN();
                foreach (CEN l in locations)
                {
                    l3.FGO(l[i]);
                }
                l2.Add(l3);
            }
            return l2;
        }

        /// <summary>
        /// The base version returns null for every z; subclasses supply the contact line.
        /// </summary>
        public virtual CEN ContactLineAt(double z, bool conformal)
        {
            return null;
        }

        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            // The post-calculation status is merged in with JSRG after the base status, and
            // reading it runs all three status stages.
            status.JSRG(PostCalcStatus);
        }

        protected bool HasValidGeometry
        {
            get
            {
                // Any of the seven geometry values, including YZU.DT and YZU.UT of the geometry,
                // makes the geometry invalid when XBP.SU is true for the array.
                if (XBP.SU(new double[] { GearGeometry.MBO, GearGeometry.UBO, GearGeometry.JBO, GearGeometry.RBO, GearGeometry.XNV, YZU.DT(GearGeometry), YZU.UT(GearGeometry) }))
                {
                    return false;
                }
                return true;
            }
        }

        [SFL("Residual Fillet Undercut", MeasurementType.JobLength)]
        public double ResidualFilletUndercut
        {
            get
            {
                // NaN is stored whenever CalculationStatus has EHGT set, and that NaN stays cached
                // until the cache is cleared.
                return Cache.LT<double>("GearUndercut", () =>
                {
                    double undercut = double.NaN;
                    if (!CalculationStatus.EHGT)
                    {
                        undercut = RightFlankShapeAfterProcess.AE(GearGeometry, GearGeometry.XNV);
                    }
                    return undercut;
                });
            }
        }

        [SFL("Residual Fillet Undercut Diameter", MeasurementType.JobLength)]
        public double ResidualFilletUndercutDiameter
        {
            get
            {
                return Cache.LT<double>("GearUndercutDiameter", () =>
                {
                    double diameter = double.NaN;
                    if (!CalculationStatus.EHGT)
                    {
                        diameter = RightFlankShapeAfterProcess.IE(GearGeometry, GearGeometry.XNV).XEY * 2d;
                    }
                    return diameter;
                });
            }
        }

        /// <summary>
        /// The thickness from CGM.NT is replaced by π/|CGM.LG| − thickness when CGM.PG holds. A YHE
        /// is built at the base radius with angle π/2 − thickness, and its parameters at the root
        /// and root form radii are compared after scaling by CGM.IG. Equal values count as
        /// consistent.
        /// </summary>
        public bool AreRootAndFormDiametersConsistent()
        {
            double thickness = CGM.NT(GearGeometry, GearGeometry.XNV);
            if (CGM.PG(GearGeometry))
            {
                thickness = Math.PI / Math.Abs(CGM.LG(GearGeometry)) - thickness;
            }
            var radiusPoint = new YHE(Math.Abs(CGM.DT((EYM)GearGeometry) / 2d), Math.PI / 2d - thickness);
            double rad = CGM.IG(GearGeometry) * ((GSM)radiusPoint).BD(Math.Abs(RootDiameter) / 2d);
            double outRad = CGM.IG(GearGeometry) * ((GSM)radiusPoint).BD(Math.Abs(RootFormDiameter) / 2d);
            return !(rad > outRad);
        }

        public DoubleRange FilletParameterRange
        {
            get
            {
                if (RightFlankShapeAfterProcess.FilletProfile != null)
                {
                    return RightFlankShapeAfterProcess.FilletProfile.TRange;
                }
                // A NaN range stands for "no fillet", so callers have to test for NaN rather than
                // for null.
                return new DoubleRange(double.NaN);
            }
        }

        /// <summary>
        /// NaN gives UZP.COA. A parameter outside this fillet's range is handed to the reference
        /// gear, so that gear must exist for such values, and the fillet profile must be non-null.
        /// </summary>
        public UZP FilletPointAt(double t)
        {
            if (double.IsNaN(t))
            {
                return UZP.COA;
            }
            if (!RightFlankShapeAfterProcess.FilletProfile.TRange.ContainsDistance(t))
            {
                return ReferenceGear.FilletPointAt(t);
            }
            return RightFlankShapeAfterProcess.FilletProfile.VQ(t);
        }

        /// <summary>
        /// Unlike FilletPointAt, the tangent and normal lookups do not check the range, and they
        /// never defer to the reference gear.
        /// </summary>
        public UZP FilletTangentAt(double t)
        {
            if (double.IsNaN(t))
            {
                return UZP.COA;
            }
            return RightFlankShapeAfterProcess.FilletProfile.LQ(t);
        }

        public UZP FilletNormalAt(double t)
        {
            if (double.IsNaN(t))
            {
                return UZP.COA;
            }
            return RightFlankShapeAfterProcess.FilletProfile.YQ(t);
        }

        public CEN TransverseFilletPoints
        {
            get { return TransverseRightFlankShapeJustThisProcess.FilletProfile.IR(80, 6, 1e-10, 1e-10); }
        }

        /// <summary>
        /// Each mating tip path is thinned to its first and last points plus every third one. Ten
        /// points (0–9) keep 0, 3, 6 and 9; eleven keep 0, 3, 6, 9 and 10. The paths are then drawn
        /// as thin lines keyed by the AQET entry name.
        /// </summary>
        public List<JAL<NBM>> GetMatingGearTipPaths()
        {
            var output = new List<JAL<NBM>>();
            foreach (KeyValuePair<string, List<UZP>> pair in Design.AQET)
            {
                List<UZP> points = pair.Value;
                var reduced = new List<UZP>(points.Count / 3 + 2);
                double index = 0d;
                foreach (UZP point in points)
                {
                    if (index == 0d || index == points.Count - 1 || index % 3d == 0d)
                    {
                        reduced.Add(point);
                    }
                    index++;
                }
                var line = new NBM((IEnumerable<UZP>)reduced);
                ((WYM)line).EU.DT = new PYM(JRM.PPE, 0.05f);
                output.Add(TIL.P(pair.Key, line));
            }
            return output;
        }

        private KRM NormalSectionMesh
        {
            get
            {
                // The meshes are rebuilt on every access and not cached; all four are built with
                // the same parameters (30, 5, 5, 80).
                var mesh = new KRM(RightFlankShapeAfterProcessNormalSection, 30, 5, 5, 80);
                return mesh;
            }
        }

        private KRM TransverseMeshJustThisProcess
        {
            get
            {
                // With the cutter's UOO flag set, no shape is meshed and the KRM.NG() result is
                // returned instead.
                if (Cutter.BNL.UOO)
                {
                    return KRM.NG();
                }
                var mesh = new KRM(TransverseRightFlankShapeJustThisProcess, 30, 5, 5, 80);
                mesh.UG = this;
                return mesh;
            }
        }

        private KRM MeshAfterProcess
        {
            get
            {
                if (Cutter.BNL.UOO)
                {
                    return KRM.NG();
                }
                var mesh = new KRM(RightFlankShapeAfterProcess, 30, 5, 5, 80);
                mesh.UG = this;
                return mesh;
            }
        }

        [NamedObjectList("Gear Fillet Points")]
        public IReadOnlyList<XBD.KBD> GearFilletPoints
        {
            get
            {
                // A null is cached when PostCalcStatus has failed, so callers get null rather than
                // an empty list.
                return Cache.LT<List<XBD.KBD>>("GearFilletPoints", () =>
                {
                    if (PostCalcStatus.EHGT)
                    {
                        return null;
                    }
                    var mesh = new KRM(RightFlankShapeAfterProcess, 30, 5, 5, 80);
                    return mesh.TG.Select(p => new XBD.KBD(p)).ToList();
                });
            }
        }

        private KRM IdealisedMesh
        {
            get
            {
                if (Cutter.BNL.UOO)
                {
                    return KRM.NG();
                }
                var mesh = new KRM(IdealisedRightFlankShape, 30, 5, 5, 80);
                mesh.UG = this;
                return mesh;
            }
        }

        public UBM GearShapeDrawing
        {
            get
            {
                UBM drawing;
                // Both the error-text drawing and the mesh drawing go into the same cache key, so
                // a later read does not re-check the status until the cache is cleared.
                if (!Cache.FT<UBM>("ManufacturedGearShape", out drawing))
                {
                    if (PostCalcStatus.EHGT)
                    {
                        var group = new YBM("Gear Shape");
                        var text = new ZBM(PostCalcStatus.ToString());
                        group.FIIT.EM((WYM)text);
                        drawing = group;
                        Cache["ManufacturedGearShape"] = group;
                    }
                    else
                    {
                        ERM shape = ERM.QXAT(MeshAfterProcess, "Gear Shape");
                        drawing = shape;
                        Cache["ManufacturedGearShape"] = shape;
                    }
                }
                return drawing;
            }
        }

        public JRM ToothShapeJustThisProcess
        {
            get { return Cache.LT<JRM>("ToothShapeJustThisProcess", () => JRM.QXAT(TransverseMeshJustThisProcess, "Gear Shape")); }
        }

        public JRM ToothShape
        {
            get { return Cache.LT<JRM>("ToothShape", () => JRM.QXAT(MeshAfterProcess, "Gear Shape")); }
        }

        public JRM ToothShapeBeforeThisProcess
        {
            // Meshed from the idealised shape, so it shows the flank as it was before this cutter
            // ran.
            get { return Cache.LT<JRM>("ToothShapeBeforeThisProcess", () => JRM.QXAT(IdealisedMesh, "Gear Shape")); }
        }

        public JRM NormalGearShape
        {
            get { return Cache.LT<JRM>("NormalGearShape", () => JRM.QXAT(NormalSectionMesh, "Gear Shape")); }
        }

        /// <summary>
        /// With higher set, a path whose point count differs from detail throws, and the message
        /// suggests one fewer than the count that was reached.
        /// </summary>
        public CEN GetTeardropPath(int detail, bool higher = true)
        {
            CEN p = GenerateTeardropPath(detail, higher);
            if (higher && detail != p.Count)
            {
                int suggested = p.Count - 1;
                throw new GearAnalysisException("Unable to generate FE mesh on fillet. Please reduce 'Mesh Density on Fillet' (suggested minimum value = " + suggested + ").");
            }
            return p;
        }

        private CEN GenerateTeardropPath(int detail, bool higher = true)
        {
            HHE fillet = RightFlankShapeAfterProcess.DM;
            CEN p = null;
            // The WR sampling of the fillet is computed once and reused for every retry and for
            // WorkSurfaceLimit.
            List<Tuple<double, double, UZP>> vLine = ((GSM)fillet).WR(6, 1e-09, 1e-05).ToList();

            if (higher)
            {
                bool continueLoop = true;
                int i = detail;
                // Raises the requested detail by one while MZO.TT still holds after filtering. The
                // attempts run from detail to detail + 25; after the 26th failure i reaches detail
                // + 26 and the exception is thrown.
                while (continueLoop)
                {
                    p = fillet.SD(i, vLine);
                    FilterCEN(p);
                    continueLoop = MZO.TT<UZP>((IReadOnlyCollection<UZP>)p, detail);
                    if (continueLoop)
                    {
                        i++;
                    }

                    if (i > detail + 25)
                    {
                        // The suggested maximum is 10 below the filtered point count reached at a
                        // detail of 1000.
                        int limit = WorkSurfaceLimit(fillet, vLine);
                        throw new GearAnalysisException("Unable to generate FE mesh on fillet. Please reduce 'Mesh Density on Fillet' (suggested maximum value = " + (limit - 10) + ").");
                    }
                }
            }
            else
            {
                p = fillet.SD(detail, vLine);
            }
            // When CGM.PG holds, the path is passed through NNUG with the width π/|CGM.LG| before
            // INUG runs.
            if (CGM.PG(GearGeometry))
            {
                double width = Math.PI / Math.Abs(CGM.LG(GearGeometry));
                p.NNUG(width);
            }

            p.INUG();
            return p;
        }

        private int WorkSurfaceLimit(HHE P, List<Tuple<double, double, UZP>> TT)
        {
            int i = 1000;
            var p2 = P.SD(i, TT);
            FilterCEN(p2);
            int ret = p2.Count;
            return ret;
        }

        /// <summary>
        /// Removes every point that NNN.PT matches against the main profile's JR with 2. The index
        /// steps back after each removal so the element that moves into the gap is checked too: in
        /// [a, b, c], removing b leaves c at index 1, which is checked next. ONUG then runs with
        /// the same NNN.PT test applied to pairs of points.
        /// </summary>
        private void FilterCEN(CEN P)
        {
            UZP tip = RightFlankShapeAfterProcess.MainProfile.JR;
            for (int i = 0; i < P.Count; i++)
            {
                if (NNN.PT(tip, P[i], 2d))
                    P.GHAT(i--);
            }
            P.ONUG(new HIL<UZP>((a, b) => NNN.PT(a, b, 2d)));
        }

        /// <summary>
        /// Also drives Name, IsVirtualThicknessSimulation, TransverseRootFilletRadius and whether
        /// CreateDrawing shows mating tip paths.
        /// </summary>
        public SimulationTypes SimulationType { get { return _simulationType; } set { _simulationType = value; } }

        [SFL("Name", Shorthand = " ")]
        public override string Name
        {
            get
            {
                return JMV.MT<SimulationTypes>(SimulationType).SFIT;
            }
        }

        /// <summary>
        /// The cutter flag or a failed CalculationStatus gives the idealised shape, otherwise the
        /// combined shape. The first read runs the status chain through CalculationStatus, and the
        /// key string differs from CombinedRightFlankShape's in case only.
        /// </summary>
        public Proflare RightFlankShapeAfterProcess
        {
            get
            {
                Proflare shape;
                if (!Cache.FT<Proflare>("RightFlankShapeAfterProcess", out shape))
                {
                    if (Cutter.BNL.UOO || CalculationStatus.EHGT)
                        shape = IdealisedRightFlankShape;
                    else
                        shape = CombinedRightFlankShape;
                    Cache["RightFlankShapeAfterProcess"] = shape;
                }
                return shape;
            }
        }

        private Proflare CombinedRightFlankShape
        {
            get
            {
                Proflare shape;
                if (!Cache.FT<Proflare>("rightFlankShapeAfterProcess", out shape))
                {
                    Proflare before = IdealisedRightFlankShape;
                    Proflare cut = RightFlankShapeJustThisProcess;
                    // The empty-shape tests come first, so an empty cut gives a copy of the
                    // starting shape and an empty starting shape gives a copy of the cut. A
                    // conformal section whose JE values pass XBP.UD takes the cut alone; anything
                    // else is the cut intersected with the starting shape.
                    if (!cut.HX.Any())
                        shape = new Proflare(before);
                    else if (!before.HX.Any())
                        shape = new Proflare(cut);
                    else if (HasConformalSection && XBP.UD(before.JE, cut.JE))
                        shape = new Proflare(cut);
                    else
                        shape = cut.Intersection(before);
                    Cache["rightFlankShapeAfterProcess"] = shape;
                }
                return shape;
            }
        }

        public Proflare RightFlankShapeAfterProcessNormalSection
        {
            get
            {
                Proflare shape;
                if (!Cache.FT<Proflare>("RightFlankShapeAfterProcessNormalSection", out shape))
                {
                    shape = RightFlankShapeAfterProcess;
                    // Remapped with CGM.YG and ReferenceDiameter/2 unless YZU.MT holds, in which
                    // case the transverse shape is reused as it is.
                    if (!YZU.MT(GearGeometry))
                    {
                        shape = shape.Remap(CGM.YG(GearGeometry), CGM.RT((EYM)GearGeometry) / 2d);
                    }
                    Cache["RightFlankShapeAfterProcessNormalSection"] = shape;
                }
                return shape;
            }
        }

        private Proflare RightFlankShapeJustThisProcess
        {
            get
            {
                Proflare shape;
                if (!Cache.FT<Proflare>("rightFlankShapeJustThisProcess", out shape))
                {
                    // Computed once per cache lifetime. The first read normally happens inside
                    // CalculationErrorCatch's try block, which turns an exception here into a
                    // status message.
                    shape = Calculation.PT;
                    Cache["rightFlankShapeJustThisProcess"] = shape;
                }
                return shape;
            }
        }

        [Description("The angle of the tip point from the vertical about the tip form point.")]
        [SFL("Transverse Chamfer Angle Straight Line Approximation", MeasurementType.JobAngle)]
        public double RawChamferAngleDegrees
        {
            // Radians to degrees: a chamfer angle of 0.5236 gives 30.0.
            get { return RightFlankShapeAfterProcess.ChamferAngle * 180.0 / Math.PI; }
        }

        public HSD Calculation
        {
            get { return _vCalculation; }
        }

        public List<GSM> UnclippedCurves
        {
            get { return Calculation.NT; }
        }

        public Proflare TransverseRightFlankShapeJustThisProcess
        {
            get
            {
                Proflare shape;
                if (!Cache.FT<Proflare>("TransverseRightFlankShapeJustThisProcess", out shape))
                {
                    // On failure this is a bare Proflare built from CGM.LG of the geometry, not the
                    // idealised shape, so checks on SU and TM see nulls.
                    if (Cutter.BNL.UOO || CalculationStatus.EHGT)
                        shape = new Proflare(CGM.LG(GearGeometry));
                    else
                        shape = RightFlankShapeJustThisProcess;
                    Cache["TransverseRightFlankShapeJustThisProcess"] = shape;
                }
                return shape;
            }
        }

        public Proflare IdealisedRightFlankShape
        {
            // Not cached here. For a non-conformal section it is the reference gear's
            // RightFlankShapeAfterProcess, which is cached in that gear.
            get { return _getIdealisedSAW(); }
        }

        [SFL("SAP to Form Radius Clearance", MeasurementType.JobLength)]
        public double SapToFormRadiusClearance
        {
            // Half the difference between the designed SAP diameter and the root form diameter;
            // for example, 92 and 90 give 1.
            get { return (Gear.IQQT - RootFormDiameter) * 0.5; }
        }

        [SFL("Base To Form Radius Clearance", MeasurementType.JobLength)]
        public double BaseToFormRadiusClearance
        {
            get
            {
                // When CGM.PG holds, the form side is the tip form diameter instead of the root
                // form diameter. An internal gear's diameters are negative, so their difference takes
                // its sign: the clearance is how far the form circle lies beyond the base circle.
                double formDiameter = CGM.PG(GearGeometry) ? TipFormDiameter : RootFormDiameter;
                return CGM.IG(GearGeometry) * (formDiameter - BaseDiameter) * 0.5;
            }
        }

        [SFL("Normal Thickness at Form Diameter", MeasurementType.JobLength)]
        public double NormalThicknessAtFormDiameter
        {
            // Measured at the signed root form diameter; NaN when PointAtDiameter cannot place a
            // point there.
            get { return GetNormalThicknessAtDiameter(RootFormDiameter); }
        }

        [SFL("Reference Diameter", MeasurementType.JobLength)]
        public double ReferenceDiameter
        {
            get { return CGM.RT((EYM)GearGeometry); }
        }

        [SFL("Base Diameter", MeasurementType.JobLength)]
        public double BaseDiameter
        {
            get { return CGM.DT((EYM)GearGeometry); }
        }

        [SFL("Lowest SAP Diameter", MeasurementType.JobLength)]
        public double LowestSAPDiameter
        {
            get { return Gear.IQQT; }
        }

        public virtual List<LYM> KeyPoints
        {
            get
            {
                // For a non-conformal section two more markers are appended, under JRM.VPE and
                // JRM.NPE. These are the same features that CreateDrawing draws as the
                // before-process and just-this-process overlays.
                List<LYM> pts = ToothShape.BLJT;
                if (!HasConformalSection)
                {
                    pts.Add(new LYM(JRM.VPE, true, JRM.LPE));
                    pts.Add(new LYM(JRM.NPE, false, JRM.OPE));
                }
                return pts;
            }
        }

        public bool HaveNotchWarning
        {
            get
            {
                // A conformal section never warns, and the hook-height warning takes precedence,
                // so the two warnings are never both raised.
                if (HasConformalSection)
                    return false;
                if (HaveHookHeightWarning)
                    return false;

                // Tests the finished fillet with HK against this process's transverse shape.
                return RightFlankShapeAfterProcess.FilletProfile.HK((GSM)TransverseRightFlankShapeJustThisProcess);
            }
        }

        public bool HaveHookHeightWarning
        {
            get
            {
                // Without a finished fillet there is no warning; a missing starting fillet, or a
                // finished fillet that fails HK against it, raises one.
                if (RightFlankShapeAfterProcess.FilletProfile == null)
                    return false;
                return IdealisedRightFlankShape.FilletProfile == null || !RightFlankShapeAfterProcess.FilletProfile.HK(IdealisedRightFlankShape.FilletProfile);
            }
        }

        [NamedObjectList("Finish Stock Indexed Arcs", PropertyRestrictions.LogicalGroupDefiner)]
        public IReadOnlyList<FinishStockPoint> FinishStockIndexedArcListYArc
        {
            // Both properties return the same cached list, so reporting either one computes it
            // only once.
            get { return FinishStockIndexedArcListYArcInner; }
        }

        [NamedObjectList("Main Profile Finish Stock")]
        public IReadOnlyList<FinishStockPoint> FinishStockIndexedArcListYArcInner
        {
            get
            {
                return Cache.LT<List<FinishStockPoint>>("MainProfileFinishStockMV2d", () =>
                {
                    // This checks the base Status, not PostCalcStatus, and an empty list is cached
                    // when it has failed.
                    if (Status.EHGT)
                        return new List<FinishStockPoint>();

                    // NaN candidates are dropped before taking the limiting radius, so a rough
                    // gear with no undercut diameter still yields a window. An internal gear's radii
                    // are negative (the undercut diameter takes its sign here), so its root end, the
                    // outer one, is still the largest; its base circle lies inside its tip form and
                    // bounds no root end. The profiles are looked up at the radii's sizes.
                    double[] anyoneElse = VUV.BT<double>(new double[] { CGM.PG(GearGeometry) ? double.NegativeInfinity : CGM.DT((EYM)GearGeometry) / 2d, ReferenceGear.RootRadius, CGM.IG(GearGeometry) * ReferenceGear.ResidualFilletUndercutDiameter / 2d }, double.IsNaN).ToArray();
                    Proflare finished = TransverseRightFlankShapeJustThisProcess;
                    // The NaN fallbacks put the root end at TRange.Max and the tip end at
                    // TRange.Min, so the parameter window is built from the tip end up to the root
                    // end.
                    double minYAllowed = finished.MainProfile.BD(Math.Abs(XBP.TG(anyoneElse)));
                    if (double.IsNaN(minYAllowed))
                        minYAllowed = finished.MainProfile.TRange.Max;
                    // This stays 5e-08 below the tip form radius (above an internal gear's) for
                    // the same reason as the min/max window: a lookup exactly at the curve end can
                    // return NaN.
                    double maxYAllowed = finished.MainProfile.BD(Math.Abs(TipFormDiameter / 2d - 5e-08));
                    if (double.IsNaN(maxYAllowed))
                        maxYAllowed = finished.MainProfile.TRange.Min;
                    DoubleRange merge = DoubleRange.CreateRangeExplicit(maxYAllowed, minYAllowed);
                    GSM idealIn = finished.MainProfile.VJ(merge, false);
                    // The sample density comes from the design's WQET via OverridableBase.TGUG,
                    // and the main profile is refined with IR to that count.
                    CEN refined = idealIn.IR(OverridableBase<int>.TGUG(Design.WQET), 3, 1e-10, 1e-10);
                    // The designed SAP point is spliced in among the sampled points at the
                    // position set by radius (rising along an internal gear's list), so the list
                    // always carries an entry at the SAP when it lies on the profile.
                    double calcSap = finished.MainProfile.BD(Math.Abs(LowestSAPDiameter / 2d));
                    if (!double.IsNaN(calcSap))
                    {
                        UZP sapPoint = finished.MainProfile.VQ(calcSap);
                        int izul = VUV.DT<UZP>(refined, p => CGM.IG(GearGeometry) * p.XEY < CGM.IG(GearGeometry) * sapPoint.XEY);
                        refined.FCJT(izul, sapPoint);
                    }
                    // Each finished point is paired with the point on the starting shape that has
                    // the same XEY; pairs are named "1", "2", … in list order, with the rough
                    // point first.
                    var rough = new CEN(refined.Select(p => ((GSM)IdealisedRightFlankShape).VQ(((GSM)IdealisedRightFlankShape).BD(p.XEY))));
                    return VUV.LG<UZP, UZP>(rough, refined)
                        .Select((pair, i) => new FinishStockPoint((EYM)GearGeometry, pair.Item1, pair.Item2) { Name = (i + 1).ToString() })
                        .ToList();
                });
            }
        }

        [SFL("Maximum Finish Stock Arc Length", MeasurementType.JobLength)]
        public double MaximumFinishStockArcLength
        {
            // Both limits are NaN when Status has failed or the section is conformal.
            get { return FinishStockYDimRange.Max; }
        }

        [SFL("Minimum Finish Stock Arc Length", MeasurementType.JobLength)]
        public double MinimumFinishStockArcLength
        {
            get { return FinishStockYDimRange.Min; }
        }

        private DoubleRange FinishStockYDimRange
        {
            get
            {
                return Cache.LT<DoubleRange>("MinimumAndMaximumFinishStock", () =>
                {
                    if (Status.EHGT || HasConformalSection)
                    {
                        return new DoubleRange(double.NaN);
                    }
                    // The radius window runs from the largest of base radius, rough root radius
                    // and lowest SAP radius up to just below the tip form radius. The 5e-08 offset
                    // keeps the upper lookup inside the curve instead of landing on its end point.
                    // An internal gear's radii are negative, so the window runs from its root end,
                    // the outer one, to just beyond its tip form; its base circle lies inside its
                    // tip form and bounds no root end. The profiles are looked up at the radii's
                    // sizes, and their points' radii take the gear's sign to be tested against it.
                    DoubleRange radii = DoubleRange.CreateRangeExplicit(XBP.TG(new double[] { CGM.PG(GearGeometry) ? double.NegativeInfinity : CGM.DT((EYM)GearGeometry) / 2d, ReferenceGear.RootRadius, LowestSAPDiameter / 2d }), TipFormDiameter / 2d - 5e-08);
                    Proflare finishedShape = TransverseRightFlankShapeJustThisProcess;
                    double minYAllowed = finishedShape.MainProfile.BD(Math.Abs(radii.Min));
                    if (double.IsNaN(minYAllowed))
                        minYAllowed = finishedShape.MainProfile.TRange.Max;
                    double maxYAllowed = finishedShape.MainProfile.BD(Math.Abs(radii.Max));
                    if (double.IsNaN(maxYAllowed))
                        maxYAllowed = finishedShape.MainProfile.TRange.Min;
                    DoubleRange merge = DoubleRange.CreateRangeExplicit(maxYAllowed, minYAllowed);
                    GSM finished = finishedShape.MainProfile.VJ(merge, false);
                    // The stock at t is the difference in PXET between the finished point and the
                    // starting-shape point with the same XEY, times XEY and CGM.IG. For example,
                    // 0.30 and 0.29 at XEY 50 give 0.5 times the CGM.IG factor, the same formula
                    // FinishStockPoint.StockArcLength uses.
                    Func<double, double> stockAt = t =>
                    {
                        UZP finishedPoint = finished.VQ(t);
                        double roughT = ((GSM)IdealisedRightFlankShape).BD(finishedPoint.XEY);
                        UZP roughPoint = ((GSM)IdealisedRightFlankShape).VQ(roughT);
                        return (finishedPoint.PXET - roughPoint.PXET) * finishedPoint.XEY * CGM.IG(GearGeometry);
                    };
                    // Break points are the finished curve's own EU values plus every
                    // starting-shape segment end that lies strictly inside the radius window,
                    // mapped onto the finished curve. This way no search interval crosses a
                    // segment end.
                    var breaks = new List<double>();
                    breaks.AddRange(finished.EU);
                    foreach (ETE segment in ((GSM)IdealisedRightFlankShape).UU)
                    {
                        if (radii.ContainsStrictly(CGM.IG(GearGeometry) * ((GSM)segment).ER.XEY))
                        {
                            breaks.Add(finished.BD(((GSM)segment).ER.XEY));
                        }
                        if (radii.ContainsStrictly(CGM.IG(GearGeometry) * ((GSM)segment).JR.XEY))
                        {
                            breaks.Add(finished.BD(((GSM)segment).JR.XEY));
                        }
                    }
                    // A rough segment end past the finished flank's end (a flank that ends short of
                    // the SAP) has no point on it, and bounds no interval of it.
                    breaks.RemoveAll(double.IsNaN);
                    breaks.Sort();
                    double min = double.MaxValue;
                    double max = double.MinValue;
                    double previous = breaks[0];
                    foreach (double next in breaks.Skip(1))
                    {
                        // Each interval between neighbouring breaks is searched to a 1e-08
                        // tolerance. The maximum comes from minimising the negated stock, with
                        // TJUG applied to the result before its ROA is read.
                        UZP lowest = ((FRN)new YRN(new CRN((t, args) => stockAt(t)), DoubleRange.CreateRangeExplicit(previous, next), 1e-08, 1e-08)).CU();
                        min = Math.Min(min, lowest.ROA);
                        UZP highest = ((FRN)new YRN(new CRN((t, args) => -stockAt(t)), DoubleRange.CreateRangeExplicit(previous, next), 1e-08, 1e-08)).CU().TJUG();
                        max = Math.Max(max, highest.ROA);
                        previous = next;
                    }
                    return DoubleRange.CreateRangeExplicit(min, max);
                });
            }
        }

        [ExpandableProperty("Stock Removed at Reference Diameter")]
        public FinishStockPoint StockRemovedAtReferenceDiameter
        {
            get
            {
                double radius = ReferenceDiameter / 2d;
                return StockRemovedAtRadius(radius);
            }
        }

        [ExpandableProperty("Stock Removed at Designed SAP")]
        public FinishStockPoint StockRemovedAtDesignedSap
        {
            get
            {
                // Uses the SAP of the gear the reference gear builds, not this gear's own
                // LowestSAPDiameter.
                double radius = ReferenceGear.Gear.IQQT / 2d;
                return StockRemovedAtRadius(radius);
            }
        }

        [ExpandableProperty("Stock Removed at Rough Tip Form")]
        public FinishStockPoint StockRemovedAtRoughTipForm
        {
            get
            {
                double radius = ReferenceGear.TipFormDiameter / 2d;
                return StockRemovedAtRadius(radius);
            }
        }

        private FinishStockPoint StockRemovedAtRadius(double radius)
        {
            // An internal gear's radius is negative; the profiles are looked up at its size. Every point
            // of the rough tip circle lies at the rough tip form radius when the tooth has no chamfer:
            // the flank's point there is the circle's end, where the flank leaves it.
            double finishedT = ((GSM)TransverseRightFlankShapeJustThisProcess).BD(Math.Abs(radius));
            Proflare rough = IdealisedRightFlankShape;
            // The rough parameter is held at or above the tip circle's TRange.Max, or the shape's
            // TRange.Min when there is no tip circle. Math.Max returns NaN if either value is NaN,
            // so a failed lookup still leads to Invalid().
            double roughT = Math.Max(((GSM)rough).BD(Math.Abs(radius)), Habitus.AreEqual(rough.TipCircle, null) ? rough.TRange.Min : rough.TipCircle.TRange.Max);
            if (double.IsNaN(finishedT) || double.IsNaN(roughT))
            {
                // An invalid point has UZP.COA for both points and NaN scale and angles, so every
                // derived stock value is NaN.
                return FinishStockPoint.Invalid();
            }
            UZP finishedPoint = ((GSM)TransverseRightFlankShapeJustThisProcess).VQ(finishedT);
            UZP roughPoint = ((GSM)IdealisedRightFlankShape).VQ(roughT);
            return new FinishStockPoint((EYM)GearGeometry, roughPoint, finishedPoint);
        }

        public virtual YBM CreateDrawing(string name, params string[] features)
        {
            var drawing = new YBM(name);
            // The before-process and just-this-process features are removed from the main tooth
            // drawing and drawn as separate overlays from their own shapes.
            List<string> shapeFeatures = features.ToList();
            shapeFeatures.Remove(JRM.VPE);
            shapeFeatures.Remove(JRM.NPE);
            drawing.FIIT.EM((WYM)ToothShape.DAAT(shapeFeatures.ToArray()));
            if (WOL.CT(UVL.MATING_CHECK))
            {
                drawing.FIIT.EM((WYM)Design.BNL.TSFT.DAAT(Array.Empty<string>()));
            }
            if (features.Contains(JRM.VPE))
            {
                drawing.FIIT.EM((WYM)ToothShapeBeforeThisProcess.DAAT(new string[] { JRM.VPE }));
            }
            if (features.Contains(JRM.NPE))
            {
                drawing.FIIT.EM((WYM)ToothShapeJustThisProcess.DAAT(new string[] { JRM.NPE }));
            }
            // Mating tip paths are drawn only for MidThickness. A path is drawn when its feature
            // name is JRM.IPE plus the path name, VUV.TG holds for its points, and the point
            // picked by VUV.DG has a non-NaN QOA.
            if (SimulationType == SimulationTypes.MidThickness)
            {
                if (features.Any(f => f.StartsWith(JRM.IPE)))
                {
                    foreach (JAL<NBM> path in GetMatingGearTipPaths())
                    {
                        string pathName = path.Name;
                        bool shown = features.Contains(JRM.IPE + pathName);
                        List<UZP> points = path.TVY.ToList();
                        if (shown && VUV.TG<UZP>((IReadOnlyCollection<UZP>)points) && !double.IsNaN(VUV.DG<UZP>((IReadOnlyList<UZP>)points).QOA))
                        {
                            drawing.FIIT.EM((WYM)path.TVY);
                        }
                    }
                }
            }
            if (features.Contains("Unclipped Curves"))
            {
                int index = 0;
                foreach (GSM curve in UnclippedCurves)
                {
                    // Each unclipped curve is drawn from 50 samples, with a style from XBD.ILJT
                    // chosen by the curve's position in the list.
                    WYM drawn = curve.OQ(50, (PYM)null, (DYM)null);
                    drawn.EU.DT = XBD.ILJT(index, UnclippedCurves.Count);
                    drawing.FIIT.EM(drawn);
                    index++;
                }
            }
            return drawing;
        }

        protected virtual double CalculateFinishCutterTipToFilletClearance()
        {
            bool flag = false;
            GSM fillet = TransverseRightFlankShapeJustThisProcess.FilletProfile;
            // Candidates are the fillet's PD points with the starting shape plus the one fillet.EC
            // picks, and fillet.EC then chooses among them, with flag false both times. No
            // candidate gives a clearance of 0.
            HRN nearest = fillet.EC(VUV.UG<HRN>(VUV.XT<HRN>(fillet.PD((GSM)IdealisedRightFlankShape), new HRN[] { fillet.EC((GSM)IdealisedRightFlankShape, flag) })).ToList(), flag);
            if (ReferenceEquals(nearest, null))
            {
                return 0d;
            }
            // The clearance is CT of the chosen candidate against the starting shape's LQ at the
            // candidate's ET parameter.
            double clearance = nearest.CT(((GSM)IdealisedRightFlankShape).LQ(nearest.ET));
            return clearance;
        }

        [SFL("Finish Cutter Tip to Fillet Clearance", MeasurementType.JobLengthVerySmall)]
        public double FinishCutterTipToFilletClearance
        {
            get { return Cache.LT<double>("LeastFinishCutterTipToFilletClearance", () => CalculateFinishCutterTipToFilletClearance()); }
        }

        public UZP TheoreticalFinishFormPoint
        {
            get
            {
                return Cache.LT<UZP>("TheoreticalFinishFormPoint", () =>
                {
                    GSM mainProfile = TransverseRightFlankShapeJustThisProcess.MainProfile;
                    if (mainProfile != null)
                    {
                        // The JR end of this process's main profile; UZP.COA when there is no main
                        // profile, which is cached like any other result.
                        return mainProfile.JR;
                    }
                    return UZP.COA;
                });
            }
        }

        [SFL("Theoretical Finish Root Form Diameter", MeasurementType.JobLength)]
        public double TheoreticalFinishRootFormDiameter
        {
            get
            {
                UZP a = TheoreticalFinishFormPoint;
                return 2 * CGM.IG(GearGeometry) * a.XEY;
            }
        }

        [Description("This is the root fillet radius in the transverse plane at the ISO 6336 critical section.")]
        [SFL("Transverse Root Fillet Radius", MeasurementType = MeasurementType.JobLength)]
        public double TransverseRootFilletRadius
        {
            get
            {
                // The critical section is that of the virtual gear of the same thickness: a virtual
                // gear's own, and the minimum active profile's that of the thickness calculator of its
                // own normal thickness (the minimum in a rough simulation, the maximum in a finish one).
                GZD virtualGear = this as GZD;
                // For MinimumActiveProfile the match is any gear in IRQT with exactly the same
                // XNV; for every other type it is this instance. A non-virtual gear with no match
                // gives NaN.
                int index = SimulationType == SimulationTypes.MinimumActiveProfile
                    ? VUV.DT(_contactLineResult.IRQT, g => g.GearGeometry.XNV == GearGeometry.XNV)
                    : VUV.DT<ManufacturedGear>(_contactLineResult.IRQT, this);
                if (virtualGear == null && index < 0)
                {
                    return double.NaN;
                }
                // A GZD uses its own DGQT; any other gear uses the DGQT of the PRQT entry at the
                // matched index.
                double t = (virtualGear ?? _contactLineResult.PRQT[index]).DGQT;
                // NaN when this gear has no virtual gear, or when the critical-section parameter is
                // not strictly inside the fillet range.
                if (!RightFlankShapeAfterProcess.FilletProfile.TRange.ContainsStrictly(t))
                {
                    return double.NaN;
                }
                return RightFlankShapeAfterProcess.FilletProfile.PC(t);
            }
        }

        [SFL("Generating Circle Diameter", "d<sub>v</sub>", MeasurementType.JobLength)]
        public double GeneratingCircleDiameter
        {
            // Read straight from Calculation.AT on every access and not cached.
            get { return Calculation.AT; }
        }

        [Description("Finish Stock Point")]
        public sealed class FinishStockPoint : ICalculatable
        {
            private readonly UZP _roughPoint;
            private readonly UZP _finishedPoint;
            private readonly double _scale;
            private readonly double _baseRadius;
            private readonly double _baseHelixAngle;
            private string _name;

            public FinishStockPoint(EYM gear, UZP roughPoint, UZP finishedPoint)
                : this(roughPoint, finishedPoint, (double)CGM.IG(gear), CGM.MT(gear), CGM.DT(gear) / 2d)
            {
            }

            private FinishStockPoint(UZP roughPoint, UZP finishedPoint, double scale, double baseHelixAngle, double baseRadius)
            {
                Name = "-1";
                _roughPoint = roughPoint;
                _finishedPoint = finishedPoint;
                _scale = scale;
                _baseHelixAngle = baseHelixAngle;
                _baseRadius = baseRadius;
            }

            public static FinishStockPoint Invalid()
            {
                UZP point = UZP.COA;
                return new FinishStockPoint(point, point, double.NaN, double.NaN, double.NaN);
            }

            [SFL("Radius", MeasurementType.JobLength)]
            public double Radius
            {
                // The radius is taken from the rough point, not the finished one.
                get { return _roughPoint.XEY; }
            }

            [SFL("Index")]
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public override string ToString()
            {
                return Name;
            }

            public double StockArcLength
            {
                // For example, a PXET difference of 0.01 at a finished XEY of 50 and a scale of 1
                // gives 0.5.
                get { return (_finishedPoint.PXET - _roughPoint.PXET) * _finishedPoint.XEY * _scale; }
            }

            [Description("This length is converted to the normal plane for helical gears.")]
            public double NormalStockLength
            {
                // Scales the arc by |base radius / Radius| and cos of the base helix angle. For
                // example, 0.5 at base radius 47, Radius 50 and angle 0 gives 0.5 × 0.94 = 0.47.
                get { return StockArcLength * Math.Abs(_baseRadius / Radius) * Math.Cos(_baseHelixAngle); }
            }
        }
    }
}
