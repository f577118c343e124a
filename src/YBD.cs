/*
 * Builds and checks the tooth profile of a cylindrical gear shaper in both the transverse and the
 * normal plane: the main involute blade, an optional semi-topping blade, an optional protuberance
 * blade, and a tip edge shaped either as a single circle or as a Catmull-Rom spline. Most curves
 * and derived numbers are fetched through YCUT under a distinct string key, each with a Create or
 * Compute method. These methods read one another's properties, so one value such as
 * MainBladeEndRadius depends on KPV, the protuberance settings and the edge type together. LNV
 * runs the checks in a fixed order and stops at many failures. YNV and UOV return a curve, or null
 * when the shaper lacks that part, for each FlankSections value. ONV draws the profile with
 * optional construction lines, reference marks, measurements and control points, with most inputs
 * read from the design object BNL.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Represents a gear shaper tangible in a cylindrical gear transmission.
    /// </summary>
    [Description("Cylindrical Gear Shaper Tangible")]
    public sealed class YBD : XBD, EYM
    {
        /// <summary>
        /// 1 micro-meter.
        /// </summary>
        public const double PIU = 1e-06;

        /// <summary>
        /// Tolerance of 1e-08. A protuberance OPV must exceed it for MSJT to be true, LNV reports
        /// OPV against it, and two solvers use it as their tolerance.
        /// </summary>
        public const double NIU = 1e-08;

        /// <summary>
        /// Backing value for KPV. It is written only through the KPV setter, which refuses negative
        /// values.
        /// </summary>
        private double edgeRadius;

        public YBD(YYD design) : base(design)
        {
            // When the design's UCJT flag is set, the edge radius is HBJT, the largest
            // single-circle edge radius. HBJT is worked out here from this shaper's curves, so it
            // runs inside the constructor after the base constructor; otherwise the design's own
            // KPV is copied.
            KPV = design.UCJT ? HBJT : design.KPV;
        }

        /// <summary>
        /// The message used when there are insufficient teeth on the shaper.
        /// </summary>
        private static readonly TranslatableString0Parameters InsufficientTeethMessage = (TranslatableString0Parameters)"Insufficient teeth on shaper.";

        /// <summary>
        /// The tip control distance cannot be determined for protuberence warning message.
        /// </summary>
        private static readonly TranslatableString0Parameters TipControlDistanceMessage = (TranslatableString0Parameters)"Tip Control Distance cannot be determined for the specified Protuberance. Please try either increasing the Protuberance or reducing the Blade Control Distance.";

        /// <summary>
        /// The message when the semi-topping blade is invalid.
        /// </summary>
        private static readonly TranslatableString0Parameters InvalidSemiToppingMessage = (TranslatableString0Parameters)"Invalid semi-topping blade. Check semi-topping diameter/height/thickness input.";

        /// <summary>
        /// Message when the shaper edge radius is too small to take into account for cutter simulation.
        /// </summary>
        [ParameterDescription("minimum radius with units")]
        public static readonly TranslatableString1Parameter LIU = (TranslatableString1Parameter)"Shaper edge radius is too small to be taken into account in cutter simulation. Any edge radius which is less than {0} will be treated as a sharp edge. Please take precaution when interpreting cutter simulation results.";

        /// <summary>
        /// Message displayed when invalid protuberance.
        /// </summary>
        private static readonly TranslatableString0Parameters InvalidProtuberanceMessage = (TranslatableString0Parameters)"Invalid Protuberance. Protuberance should be greater than zero.";

        /// <summary>
        /// Message displayed when invalid protuberance height.
        /// </summary>
        private static readonly TranslatableString0Parameters InvalidProtuberanceHeightMessage = (TranslatableString0Parameters)"Invalid Protuberance Height. Protuberance height should be greater than zero.";

        /// <summary>
        /// Gets the explicit parameters of the shaper.
        /// </summary>
        [Browsable(false), ExpandableProperty("Design")]
        public new YYD BNL { get { return (YYD)base.BNL; } }

        /// <summary>
        /// Edge radius of the tip edge. Zero is accepted; any value below PIU (1e-06) makes
        /// IgnoresEdgeRadius true, and the edge is then treated as a sharp corner in every curve
        /// below.
        /// </summary>
        [ReadOnly(true)]
        [SFL("Edge Radius", MeasurementType.LengthShort)]
        public double KPV
        {
            get { return edgeRadius; }
            set
            {
                if (value < 0d)
                {
                    throw new InvalidOperationException("Edge Radius can not be negative!");
                }
                edgeRadius = value;
            }
        }

        /// <summary>
        /// A protuberance blade needs MSJT (protuberance switched on in BNL.NPV and OPV above NIU)
        /// and a non-zero protuberance height VPV. For example, OPV = 0.05 with VPV = 0 gives
        /// false, and no transition section is produced.
        /// </summary>
        private bool HasProtuberanceBlade { get { return MSJT && !(BNL.VPV == 0d); } }

        /// <summary>
        /// Semi-topping depends only on the design flag CPJT. Whether a semi-topping blade of
        /// non-zero length exists is decided separately by HasSemiToppingBlade.
        /// </summary>
        private bool HasSemiTopping { get { return BNL.CPJT; } }

        /// <summary>
        /// Makes final validation of this tangible.
        /// </summary>
        /// <param name="cookie">The cookie to be used for reporting any error found by this validation procedure.</param>
        protected override void LNV(HAL cookie)
        {
            // Base validation runs first. Each check below built through PXL.P returns true on
            // failure, and many of them end LNV at once, so later checks never see values from a
            // shaper that has already failed.
            base.LNV(cookie);
            // UBO is checked first, and a failure stops everything: GWJT and UWJT search ranges
            // and the semi-topping gear are built from it.
            if (PXL.P<YBD, double>((FXL)cookie, this, x => x.UBO).VT<int>(0, 0d))
            {
                return;
            }

            // The tip diameter HWO is checked against GSJT, the largest tip diameter before the
            // tooth comes to a point. ComputeSingleCircleMaxEdgeRadius returns 0 when HWO exceeds
            // GSJT, so nothing below is meaningful after this check fails.
            if (PXL.P<YBD, double>((FXL)cookie, this, x => x.GSJT).NT<double>(x => x.HWO, 0d))
            {
                return;
            }

            // A too-small edge radius is only a warning. LIU gets AWJT for its {0} parameter, and
            // validation goes on with the edge treated as sharp.
            if (IgnoresEdgeRadius)
            {
                PXL.JT((FXL)cookie, LIU, AWJT);
            }

            // With protuberance switched on, OPV and VPV are both checked and reported without
            // returning, so both messages can appear together.
            if (BNL.NPV)
            {
                if (XBP.NG(OPV, NIU))
                {
                    PXL.JT((FXL)cookie, InvalidProtuberanceMessage);
                }

                if (XBP.NG(VPV, 1e-09))
                {
                    PXL.JT((FXL)cookie, InvalidProtuberanceHeightMessage);
                }
            }

            // With a real protuberance blade, OPV is checked against USJT for non-spline edges.
            // DSJT is NaN when that limit does not apply; otherwise a failure against it stops
            // validation.
            if (HasProtuberanceBlade)
            {
                if (BNL.IPJT != ShaperEdgeTypes.CatmullRomSpline)
                {
                    PXL.P<YBD, double>((FXL)cookie, this, x => x.OPV).AT<double>(x => x.USJT, 0d);
                }

                if (!double.IsNaN(DSJT))
                {
                    if (PXL.P<YBD, double>((FXL)cookie, this, x => x.OPV).NT<double>(x => x.DSJT, 0d))
                    {
                        return;
                    }
                }
            }

            // Only single-circle edges can fail here. Later checks use curves built with KPV, so
            // LNV stops when KPV exceeds HBJT.
            if (!ValidateEdgeRadius(cookie))
            {
                return;
            }

            // A single circle with a protuberance blade and a real edge radius must have its
            // height VPV against the minimum TBJT; that failure stops validation. UBJT and VPV
            // against UBJT are then reported without returning, so a height above the maximum is
            // still only reported.
            if (BNL.IPJT == ShaperEdgeTypes.SingleCircle && HasProtuberanceBlade && !IgnoresEdgeRadius)
            {
                if (PXL.P<YBD, double>((FXL)cookie, this, x => x.VPV).NT<double>(x => x.TBJT, 0d))
                {
                    return;
                }
                PXL.P<YBD, double>((FXL)cookie, this, x => x.UBJT).NT(0d, 0d);
                PXL.P<YBD, double>((FXL)cookie, this, x => x.VPV).AT<double>(x => x.UBJT, 0d);
            }

            if (HasSemiTopping)
            {
                // A NaN OPJT means no semi-topping diameter could be found. The later checks
                // compare OPJT with UYO, TWO and HWO, so LNV reports an error and stops here.
                if (double.IsNaN(OPJT)) // Cannot determine semi-topping diameter.
                {
                    PXL.ET((FXL)cookie, InvalidSemiToppingMessage);
                    return;
                }
                // The semi-topping diameter is checked against the base diameter UYO, then the
                // semi-topping pressure angle NPJT against the minimum NWJT.CI gives at that
                // diameter, then against root diameter TWO and tip diameter HWO. Each failure
                // stops validation.
                if (PXL.P<YBD, double>((FXL)cookie, this, x => x.OPJT).NT<double>(x => x.UYO, 0d))
                {
                    return;
                }

                double minimumPressureAngle = NWJT.CI(OPJT);
                if (PXL.P<YBD, double>((FXL)cookie, this, x => x.NPJT).NT(minimumPressureAngle, 0d))
                {
                    return;
                }
                if (PXL.P<YBD, double>((FXL)cookie, this, x => x.OPJT).NT<double>(x => x.TWO, 0d))
                {
                    return;
                }
                if (PXL.P<YBD, double>((FXL)cookie, this, x => x.OPJT).AT<double>(x => x.HWO, 0d))
                {
                    return;
                }
            }
            else
            {
                // Without semi-topping, the root diameter TWO is checked against twice
                // MainBladeEndRadius less 1e-05. On failure the reported property gets
                // RootDiameterSuggestions, which offers that same value: for an end radius of 45.2
                // the offered diameter is 90.39999.
                ISV<YYD, double> rootDiameter = PXL.P<YYD, double>((FXL)cookie, BNL, x => x.TWO);
                if (rootDiameter.AT(MainBladeEndRadius * 2d - 1e-05, 0d))
                {
                    rootDiameter.QT.YBRG = RootDiameterSuggestions;
                    return;
                }
            }

            // TipPoint's first coordinate is always 0. This compares TipEdgePoint's first
            // coordinate with it and, on a true result, reports the insufficient-teeth error and
            // stops before the control-distance checks.
            if (XBP.VG(TipEdgePoint.QOA, TipPoint.QOA, 1e-09, 0d))
            {
                PXL.ET((FXL)cookie, InsufficientTeethMessage);
                return;
            }

            // Runs last, and affects only Catmull-Rom spline edges.
            ValidateControlDistances(cookie);
        }

        /// <summary>
        /// PIU formatted through TEQG of SCV.SD's GFV, with the flag set to true. It fills the {0}
        /// of the LIU warning, whose parameter description calls for a minimum radius with units.
        /// </summary>
        public static string AWJT
        {
            get { return ((GFV)SCV.SD).TEQG(PIU, true); }
        }

        /// <summary>
        /// Returns false to make LNV stop. Only single-circle edges are checked: KPV against HBJT
        /// with a 1e-10 tolerance. A spline edge always passes.
        /// </summary>
        private bool ValidateEdgeRadius(HAL cookie)
        {
            if (BNL.IPJT == ShaperEdgeTypes.SingleCircle)
            {
                if (PXL.P<YBD, double>((FXL)cookie, this, x => x.KPV).AT<double>(x => x.HBJT, 1e-10))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies only to spline edges. The blade control distance EIJT is checked against GWJT
        /// first, and a failure ends here. With a protuberance blade a NaN tip control distance
        /// MIJT is reported as an error; without one, MIJT is checked against UWJT.
        /// </summary>
        private void ValidateControlDistances(HAL cookie)
        {
            if (BNL.IPJT == ShaperEdgeTypes.CatmullRomSpline)
            {
                if (PXL.P<YBD, double>((FXL)cookie, this, x => x.BNL.EIJT).AT<double>(x => x.GWJT, 0d))
                {
                    return;
                }

                if (HasProtuberanceBlade)
                {
                    if (double.IsNaN(BNL.MIJT))
                    {
                        PXL.ET((FXL)cookie, TipControlDistanceMessage);
                        return;
                    }
                }
                else
                {
                    PXL.P<YBD, double>((FXL)cookie, this, x => x.BNL.MIJT).AT<double>(x => x.UWJT, 0d);
                }
            }
        }

        /// <summary>
        /// Main blade involute in the transverse plane, from CGM.WD with the main blade gear CBJT
        /// and the normal tooth thickness HSJT. Almost every other curve here is derived from it.
        /// </summary>
        public YHE NWJT
        {
            get { return ((MGV<string, object>)YCUT).LT<YHE>("MainBladeInvoluteCurve", CreateMainBladeInvolute); }
        }

        /// <summary>
        /// Involute shifted by the protuberance, built by CreateAssumedProtuberanceInvolute from
        /// the same base radius DGTT as NWJT.
        /// </summary>
        private YHE AssumedProtuberanceInvolute
        {
            get { return ((MGV<string, object>)YCUT).LT<YHE>("AssumedProtuberanceInvoluteCurveTransversePlane", CreateAssumedProtuberanceInvolute); }
        }

        /// <summary>
        /// Spur or helical switch, taken as YZU.MT(this). When true, the Create methods hand back
        /// transverse curves as normal-plane curves unchanged; otherwise they pass them through LPM
        /// helicoids built on ZNJT.
        /// </summary>
        private bool IsSpur { get { return YZU.MT(this); } }

        /// <summary>
        /// Determines whether this shaper can be modeled as having a zero edge radius.
        /// </summary>
        private bool IgnoresEdgeRadius
        {
            // The edge counts as sharp when KPV is below PIU. If KPV is larger, the result is
            // XBP.LG on the tip radius ASGT against half GSJT with tolerance PIU. For example, KPV
            // = 5e-07 gives true whatever the tip radius.
            get
            {
                if (KPV < PIU)
                {
                    return true;
                }
                return XBP.LG(ASGT, GSJT / 2d, PIU, 0d);
            }
        }

        private UZP NearestMainBladePoint(UZP point)
        {
            // YRN works on HZP.DT between the given point and the point of MainBladeNormalWide at
            // trial parameter t, over the range ASGT to TSJT. The wide main blade is then
            // evaluated at the parameter the solver returns. ONV uses this only for the
            // protuberance dimension.
            YRN solver = new YRN(new CRN((t, args) => HZP.DT(MainBladeNormalWide.VQ(t), point)), new DoubleRange(ASGT, TSJT), 1e-10, 1e-09);
            double parameter = solver.FU();
            return MainBladeNormalWide.VQ(parameter);
        }

        private GSM AssumedProtuberanceInvoluteNormal
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("AssumedProtuberanceInvoluteCurveInNormalPlane", CreateAssumedProtuberanceInvoluteNormal); }
        }

        /// <summary>
        /// Radius where the main blade stops in the transverse plane, from
        /// ComputeMainBladeEndRadius. It bounds MainBladeRange, sets the root-diameter check and
        /// suggestion in LNV, and starts the semi-topping intersection range.
        /// </summary>
        private double MainBladeEndRadius
        {
            get { return ((MGV<string, object>)YCUT).LT<double>("mainBladeTransversePlaneEndRadius", ComputeMainBladeEndRadius); }
        }

        /// <summary>
        /// For a helical shaper this is the MT of MainBladeHelicoid; for a spur shaper it is NWJT
        /// itself. The key marks it as the wider-range normal curve that MainBladeNormal is trimmed
        /// from.
        /// </summary>
        private GSM MainBladeNormalWide
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("MainBladeCurveInNormalSectionWithWiderRange", CreateMainBladeNormalWide); }
        }

        /// <summary>
        /// Not stored through YCUT: a new LPM is built from NWJT, helix angle MBO and ZNJT on every
        /// access.
        /// </summary>
        private LPM MainBladeHelicoid
        {
            get { return LPM.RT((ETE)NWJT, MBO, ZNJT); }
        }

        private GSM TipEllipseNormalWide
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("TipEllipticCurveInNormalPlaneWithWiderRange", CreateTipEllipseNormalWide); }
        }

        private GSM TipEllipseNormalWideWithProtuberance
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("tipEllipticCurveInNormalPlaneWithWiderRangeWithProtuberance", CreateTipEllipseNormalWideWithProtuberance); }
        }

        /// <summary>
        /// Uses the arc with or without protuberance. A spur shaper returns the transverse arc as
        /// is; a helical one sends it through LPM.RT with CGM.YG(this) and ZNJT and returns that
        /// result's MT.
        /// </summary>
        private GSM BuildTipEllipseNormal(bool withProtuberance)
        {
            IZM arc = withProtuberance ? TipEllipseTransverseWideWithProtuberance : TipEllipseTransverseWide;
            if (!IsSpur)
            {
                return LPM.RT(arc, CGM.YG(this), ZNJT).MT();
            }
            return arc;
        }

        private GSM TipEllipseNormal
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("tipEllipticCurveInNormalPlane", CreateTipEllipseNormal); }
        }

        /// <summary>
        /// Can be null: CreateTipEllipseTransverse returns null when its arc would have no length.
        /// </summary>
        private ETE TipEllipseTransverse
        {
            get
            {
                IZM arc = ((MGV<string, object>)YCUT).LT<IZM>("tipEllipticCurveInTransversePlane", CreateTipEllipseTransverse);
                return arc;
            }
        }

        private IZM TipEllipseTransverseWide
        {
            get { return ((MGV<string, object>)YCUT).LT<IZM>("tipEllipticCurveWithWiderRangeInTransversePlane", new Func<string, IZM>(CreateTipEllipseTransverseWide)); }
        }

        private IZM TipEllipseTransverseWideWithProtuberance
        {
            get { return ((MGV<string, object>)YCUT).LT<IZM>("tipEllipticCurveWithWiderRangeInTransversePlaneWithProtuberance", new Func<string, IZM>(CreateTipEllipseTransverseWideWithProtuberance)); }
        }

        /// <summary>
        /// As an example, if the involute point at the tip radius has a PXET of 1.52 rad, endAngle
        /// is 4.7124 - 1.52 = 3.1924, so the arc covers about 0.05 rad past Math.PI.
        /// </summary>
        private IZM BuildTipEllipseTransverse(bool withProtuberance)
        {
            YHE involute = SelectInvolute(withProtuberance);
            // The arc runs from Math.PI to 1.5·Math.PI minus the polar angle of the involute point
            // at the tip radius. That is, it spans from the vertical axis to where the flank meets
            // the tip circle.
            double endAngle = Math.PI * 1.5 - involute.VQ(ASGT).PXET;
            IZM arc = NHE.DA(UZP.KOA, ASGT, new DoubleRange(Math.PI, endAngle));
            return arc;
        }

        /// <summary>
        /// False gives the main involute NWJT; true gives the protuberance-shifted involute. GSJT
        /// and TBJT use this to choose which curve decides the pointed-tooth radius.
        /// </summary>
        private YHE SelectInvolute(bool withProtuberance)
        {
            if (!withProtuberance)
            {
                return NWJT;
            }
            return AssumedProtuberanceInvolute;
        }

        private GSM TipEllipseIgnoringEdgeRadius
        {
            get
            {
                ETE curve = ((MGV<string, object>)YCUT).LT<ETE>("tipEllipticCurveInTransversePlaneWithIgnoreEdgeRaiuds", CreateTipEllipseIgnoringEdgeRadius);
                return curve;
            }
        }

        private GSM TurningPointEdge
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("usingTurningPointAsEdgeRadius", CreateTurningPointEdge); }
        }

        private IZM EdgeShapeNormalSmall
        {
            get { return ((MGV<string, object>)YCUT).LT<IZM>("edgeShapeInNormalPlaneWithSmallRange", new Func<string, IZM>(CreateEdgeShapeNormalSmall)); }
        }

        private LPM EdgeShapeHelicoid
        {
            get { return ((MGV<string, object>)YCUT).LT<LPM>("edgeShapeHelicoid", new Func<string, LPM>(CreateEdgeShapeHelicoid)); }
        }

        private IZM EdgeShapeNormalSmallWithProtuberance
        {
            get { return ((MGV<string, object>)YCUT).LT<IZM>("edgeShapeInNormalPlaneWithSmallRangeWithProtuberance", new Func<string, IZM>(CreateEdgeShapeNormalSmallWithProtuberance)); }
        }

        /// <summary>
        /// Builds the single-circle edge of radius KPV by passing the tip arc and the assumed main
        /// blade to NHE.FA. The two inputs must be in the same variant, with or without
        /// protuberance.
        /// </summary>
        private IZM BuildEdgeShape(bool withProtuberance)
        {
            GSM mainBlade = AssumedMainBladeNormal(withProtuberance);
            GSM tipEllipse = withProtuberance ? TipEllipseNormalWideWithProtuberance : TipEllipseNormalWide;
            IZM edge = NHE.FA(tipEllipse, mainBlade, KPV);
            return edge;
        }

        private GSM AssumedMainBladeNormal(bool withProtuberance)
        {
            // The key ends in the flag's text ("True" or "False"), so both variants are kept
            // apart. The blade is cut at the tip point's radius only when that radius is below
            // half GSJT. For example, with GSJT = 100 a tip radius of 48 is cut at 48, while 51
            // keeps the blade's full range. The part kept runs from the base radius DGTT.
            return ((MGV<string, object>)YCUT).LT<GSM>("assumedMainBladeInvoluteCurveInNormalPlane " + withProtuberance.ToString(), () =>
            {
                UZP tipPoint = withProtuberance ? TipEllipseNormalWideWithProtuberance.JR : TipEllipseNormalWide.JR;
                GSM mainBlade = withProtuberance ? AssumedProtuberanceInvoluteNormal : MainBladeNormalWide;

                double tipRadius = tipPoint.XEY;
                double end = mainBlade.TRange.Max;
                if (tipRadius < GSJT * 0.5)
                {
                    end = mainBlade.BD(tipRadius);
                }
                return mainBlade.VJ(new DoubleRange(DGTT, end), false);
            });
        }

        /// <summary>
        /// Main blade parameter whose second coordinate is the protuberance start height ASGT -
        /// VPV; see ComputeProtuberanceBladeEndParameter.
        /// </summary>
        private double ProtuberanceBladeEndParameter
        {
            get { return ((MGV<string, object>)YCUT).LT<double>("mainBladeInNormalSectionHasProtuberanceBladeEndTvalue", new Func<string, double>(ComputeProtuberanceBladeEndParameter)); }
        }

        /// <summary>
        /// Gets the assumed main blade reference point.
        /// </summary>
        private UZP AssumedMainBladeReferencePoint
        {
            get
            {
                // A sharp edge with no protuberance has its reference at the tip radius ASGT. In
                // every other case it sits at the protuberance start height.
                if (IgnoresEdgeRadius && !HasProtuberanceBlade)
                {
                    return MainBladeNormalWide.VQ(ASGT);
                }
                return MainBladeNormalWide.VQ(ProtuberanceBladeEndParameter);
            }
        }

        /// <summary>
        /// For a single-circle edge this is the edge circle, trimmed when a protuberance blade is
        /// present (see CreateEdgeShapeNormal). It can be null, and CVJT, AZJT, EdgeEndPoint and
        /// MainBladeEndPoint all check for that.
        /// </summary>
        private ETE EdgeShapeNormal
        {
            get { return ((MGV<string, object>)YCUT).LT<ETE>("edgeShapeInNormalPlane", new Func<string, ETE>(CreateEdgeShapeNormal)); }
        }

        private GSM EdgeCircleTransverse
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("EdgeShapeCircleInTransversePlane", new Func<string, GSM>(CreateEdgeCircleTransverse)); }
        }

        private GSM EdgeCircleTransverseCurve
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("EdgeShapeCircleInTransversePlaneTest", new Func<string, GSM>(CreateEdgeCircleTransverseCurve)); }
        }

        private DoubleRange MainBladeRange
        {
            get
            {
                // The blade starts at the larger of the RZJT radius and the base radius DGTT,
                // since an involute has no points inside its base circle. Both radii go through
                // NWJT.BD. If the end radius gives NaN, the involute's full range maximum is used
                // instead.
                double start = NWJT.BD(Math.Max(RZJT.XEY, DGTT));
                double end = NWJT.BD(MainBladeEndRadius);
                if (double.IsNaN(end))
                {
                    end = NWJT.TRange.Max;
                }
                return new DoubleRange(start, end);
            }
        }

        /// <summary>
        /// Public read-only access to MainBladeEndRadius.
        /// </summary>
        public double YYJT
        {
            get { return MainBladeEndRadius; }
        }

        private GSM MainBladeTransverse
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("mainBladeTransverseShape", new Func<string, GSM>(CreateMainBladeTransverse)); }
        }

        private GSM MainBladeNormal
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("mainBladeNormalShape", new Func<string, GSM>(CreateMainBladeNormal)); }
        }

        /// <summary>
        /// Evaluates the main involute NWJT directly at the given parameter.
        /// </summary>
        public UZP SYJT(double parameter)
        {
            return NWJT.VQ(parameter);
        }

        /// <summary>
        /// Largest single-circle edge radius, from ComputeSingleCircleMaxEdgeRadius. The
        /// constructor assigns it to KPV when the design's UCJT flag is set, and ValidateEdgeRadius
        /// checks KPV against it.
        /// </summary>
        [SFL("Single Circle Maximum Edge Radius", MeasurementType.LengthShort)]
        public double HBJT
        {
            get { return ((MGV<string, object>)YCUT).LT<double>("SingleCircleMaxEdgeRadius", new Func<string, double>(ComputeSingleCircleMaxEdgeRadius)); }
        }

        [SFL("Minimum Protuberance Height for Single Circle", MeasurementType.LengthShort)]
        public double TBJT
        {
            get
            {
                // NaN without protuberance.
                if (!MSJT)
                {
                    return double.NaN;
                }
                // The minimum height is measured from the tip down to the lower of two radii:
                // where the protuberance edge circle starts, or where the main involute reaches
                // angle Math.PI/2 (the pointed-tooth radius).
                double edgeStartRadius = EdgeCircleWithProtuberance.JR.ROA;
                YHE involute = SelectInvolute(false);
                double pointedRadius = involute.VQ(involute.FI(Math.PI / 2d)).XEY;
                // Example: ASGT = 50 with the edge circle starting at 49.2 and a pointed radius of
                // 49.6 gives 50 - 49.2 = 0.8.
                return ASGT - Math.Min(edgeStartRadius, pointedRadius);
            }
        }

        /// <summary>
        /// Edge circle built with protuberance and then trimmed at its first crossing of the main
        /// blade (CreateEdgeCircleWithProtuberance). TBJT, UBJT and ComputeDefaultEdgeHeight read
        /// it.
        /// </summary>
        private IZM EdgeCircleWithProtuberance
        {
            get { return ((MGV<string, object>)YCUT).LT<IZM>("edgeCircleWithProtuberanceIntersecWithMainBlade", new Func<string, IZM>(CreateEdgeCircleWithProtuberance)); }
        }

        private GSM MainBladeForIntersection
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("mainBladeCurveInNormalForIntersectinCalculation", new Func<string, GSM>(CreateMainBladeForIntersection)); }
        }

        /// <summary>
        /// Largest protuberance height for a single-circle edge, from
        /// ComputeMaximumProtuberanceHeight. It is NaN without protuberance, and LNV checks VPV
        /// against it.
        /// </summary>
        [SFL("Maximum Protuberance Height For Single Circle", MeasurementType.LengthShort)]
        public double UBJT
        {
            get { return ((MGV<string, object>)YCUT).LT<double>("MaximumProtuberanceHeightForSingleCircle", new Func<string, double>(ComputeMaximumProtuberanceHeight)); }
        }

        private double TipArcAngleResidual(double parameter, params object[] args)
        {
            // args must be the tip arc followed by the main blade, in that order, as
            // ComputeMaximumProtuberanceHeight passes them.
            IZM tipArc = (IZM)args[0];
            GSM mainBlade = (GSM)args[1];

            UZP point = mainBlade.VQ(parameter);
            UZP tangent = mainBlade.LQ(parameter);
            // The residual finds the tip-arc point whose polar angle equals the blade tangent
            // turned by Math.PI. It then returns the angle between the chord (arc point to blade
            // point) and the tangent. A zero means the line from the arc is tangent to the blade.
            List<double> parameters = tipArc.RD(HZP.PT(tangent, Math.PI).PXET, 1).ToList();
            // If the candidate list fails VUV.TG the residual is NaN. Otherwise Single requires
            // exactly one arc parameter and throws if there are more.
            if (!VUV.TG(parameters))
            {
                return double.NaN;
            }
            double arcParameter = parameters.Single();
            UZP arcPoint = tipArc.VQ(arcParameter);

            return UZP.HVIT(arcPoint, point).PXET - tangent.PXET;
        }

        public double EBJT
        {
            get
            {
                // NaN without protuberance. Otherwise the value from ComputeDefaultEdgeHeight, and
                // Trace.Assert fires in builds where tracing is on if that value is NaN.
                if (!MSJT)
                {
                    return double.NaN;
                }
                double height = ((MGV<string, object>)YCUT).LT<double>("EdgeHeightDefortValueForSingleCirlceWithProtuberance", new Func<string, double>(ComputeDefaultEdgeHeight));
                Trace.Assert(!double.IsNaN(height), "Unable to calculate default edge height.");
                return height;
            }
        }

        /// <summary>
        /// Range from TBJT to UBJT, the allowed protuberance heights; ComputeDefaultEdgeHeight
        /// takes a point a quarter of the way into it.
        /// </summary>
        public DoubleRange JBJT
        {
            get { return new DoubleRange(TBJT, UBJT); }
        }

        public double CVJT
        {
            get
            {
                // Zero when there is no edge shape. Otherwise it is ASGT minus the second
                // coordinate of the edge's RR; with ASGT = 50 and RR at 49.35 the result is 0.65.
                ETE edge = EdgeShapeNormal;
                if (GSM.XC(edge, null))
                {
                    return 0d;
                }
                return ASGT - edge.RR.ROA;
            }
        }

        /// <summary>
        /// Protuberance blade carried into the transverse plane. Helical shapers go through LPM.KT
        /// with MBO and ZNJT; spur shapers use the normal-plane line unchanged.
        /// </summary>
        private GSM ProtuberanceBladeTransverseRaw
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("ProtuberanceBladeInTransversePlaneNoTurningPoint", new Func<string, GSM>(CreateProtuberanceBladeTransverseRaw)); }
        }

        /// <summary>
        /// The raw transverse blade passed through ED with WTE.PT(). CreateFilletTransverse and
        /// CreateTurningPointEdge read its end tangent.
        /// </summary>
        private GSM ProtuberanceBladeTransverse
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("ProtuberanceBladeInTransversePlane", new Func<string, GSM>(CreateProtuberanceBladeTransverse)); }
        }

        /// <summary>
        /// Straight QTE segment from MainBladeEndPoint to EdgeEndPoint, from
        /// CreateProtuberanceBladeNormal.
        /// </summary>
        private ETE ProtuberanceBladeNormal
        {
            get
            {
                QTE blade = ((MGV<string, object>)YCUT).LT<QTE>("protuberanceBladeInNormalPlane", new Func<string, QTE>(CreateProtuberanceBladeNormal));
                return blade;
            }
        }

        /// <summary>
        /// Gear equivalent of the main blade, from the design's tooth count SYO, UBO, pressure
        /// angle, normal thickness, absolute helix angle, tip diameter and hand. ZNJT, UYO, NWJT,
        /// DSJT and the semi-topping helix range are all computed from it.
        /// </summary>
        public MTM CBJT
        {
            get { return ((MGV<string, object>)YCUT).LT<MTM>("MainBladeGear", CreateMainBladeGear); }
        }

        /// <summary>
        /// Gear equivalent of the semi-topping blade, built from the semi-topping diameter VPJT and
        /// thickness LPJT with no helix diameter given, so a helical shaper solves for its helix.
        /// </summary>
        private MTM SemiToppingGear
        {
            get { return ((MGV<string, object>)YCUT).LT<MTM>("SemiToppingGear", CreateSemiToppingGear); }
        }

        private MTM BuildSemiToppingGear(double diameter, double thickness, double helixDiameter)
        {
            MTM gear = null;
            // A spur shaper uses a helix angle of 0 directly, with no solver.
            if (IsSpur)
            {
                gear = BuildSemiToppingGearForHelix(diameter, thickness, 0d);
            }
            else
            {
                // Radius on the main involute that matches half the requested diameter (NWJT.FP at
                // tolerance NIU). Its CGM.NG value is the upper end of the helix search, and the
                // value at the tip diameter HWO is the lower end.
                double radius = ((ETE)NWJT).FP(diameter / 2d, NIU, NIU);
                DoubleRange helixRange = new DoubleRange(CGM.NG(CBJT, HWO), CGM.NG(CBJT, radius * 2d));
                if (!double.IsNaN(helixDiameter))
                {
                    // A known helix diameter gives the helix angle directly from the main gear,
                    // and no solver is needed.
                    return BuildSemiToppingGearForHelix(diameter, thickness, CGM.NG(CBJT, helixDiameter));
                }
                // For each trial helix angle the residual builds a candidate gear and intersects
                // its involute (from ASGT to its CGM.GT) with the main involute (from ASGT to
                // DGTT). At the crossing radius, or at ASGT when there is none, it takes CGM.NG of
                // the main gear minus CGM.NG of the candidate. The solver's return value is not
                // used: gear keeps whichever candidate the last residual evaluation built.
                IRN solver = new IRN(new CRN((helixAngle, args) =>
                {
                    gear = BuildSemiToppingGearForHelix(diameter, thickness, helixAngle);
                    GSM semiToppingInvolute = CGM.WD(gear, gear.XNV).VJ(new DoubleRange(ASGT, CGM.GT(gear)), false);
                    GSM mainInvolute = NWJT.VJ(new DoubleRange(ASGT, DGTT), false);
                    GRN intersection = mainInvolute.SQ(semiToppingInvolute).FirstOrDefault();
                    double intersectionRadius = ASGT;
                    if ((object)intersection != null)
                    {
                        intersectionRadius = intersection.QT.XEY;
                    }
                    double mainHelix = CGM.NG(CBJT, intersectionRadius * 2d);
                    double semiToppingHelix = CGM.NG(gear, intersectionRadius * 2d);
                    return mainHelix - semiToppingHelix;
                }), helixRange, 1e-10, 1e-11) { FM = InterpolationMethods.Linear };
                solver.FU();
            }
            return gear;
        }

        private MTM BuildSemiToppingGearForHelix(double diameter, double thickness, double helixAngle)
        {
            // Pitch diameter of the semi-topping gear for this helix angle, from IBJT applied to
            // the semi-topping diameter.
            double pitchDiameter = IBJT(helixAngle, diameter);
            // Transverse pressure angle from the normal one, tan αt = tan αn / cos β. For NPJT =
            // 20° and a 15° helix: 0.36397 / 0.96593 = 0.37681, giving about 20.65°.
            double pressureAngle = Math.Atan(Math.Tan(BNL.NPJT) / Math.Cos(helixAngle));
            double baseRadius = CGM.DT(pitchDiameter, pressureAngle) * 0.5;
            // Helix angle of the new gear, with asin of tan(helixAngle) divided by the pitch
            // diameter and multiplied by UBO and SYO. A pitch diameter smaller than that product
            // times tan(helixAngle) gives an asin argument above 1.
            double helix = Math.Asin(Math.Tan(helixAngle) / pitchDiameter * BNL.UBO * BNL.SYO);
            double referenceRadius = CGM.RT(UBO, helix, BNL.SYO) * 0.5;
            // Pressure angle at the reference radius, acos(base radius / reference radius), then
            // turned back into a normal angle with the new helix, tan αn = tan αt · cos β.
            double transversePressureAngle = Math.Acos(baseRadius / referenceRadius);
            double normalPressureAngle = Math.Atan(Math.Tan(transversePressureAngle) * Math.Cos(helix));
            MTM gear = new MTM
            {
                RBO = BNL.SYO,
                UBO = BNL.UBO,
                JBO = normalPressureAngle,
                XNV = OverridableBase<double>.TGUG(BNL.AEJT.WTXT.ROXT),
                MBO = Math.Abs(helix),
                EBO = BNL.VKJT == Hand.Left,
                QBO = InternalExternalType.External
            };
            // XNV starts as the main blade's normal thickness. It is then overwritten with the
            // thickness CGM.EG returns for this pitch diameter and the requested thickness.
            double toothThickness = CGM.EG(gear, pitchDiameter, thickness);
            gear.XNV = toothThickness;
            return gear;
        }

        /// <summary>
        /// Finds the radius r in [diameter / 2, ASGT] where half the thickness LPJT /
        /// cos(helixAngle), taken as an angle over r, equals acos(radius / r), then returns 2r.
        /// Example: radius 40 and thickness 4 give a residual of +0.05 at r = 40 and about 0.0488 -
        /// 0.2213 &lt; 0 at r = 41, so the root is between them.
        /// </summary>
        public double IBJT(double helixAngle, double diameter)
        {
            double radius = diameter / 2d;
            double thickness = BNL.LPJT / Math.Cos(helixAngle);
            IRN solver = new IRN(new CRN((r, args) => thickness / 2d / r - Math.Acos(radius / r)), new DoubleRange(radius, ASGT), 1e-09, 1e-09) { FM = InterpolationMethods.Linear };
            double result = solver.FU();
            return result * 2d;
        }

        /// <summary>
        /// Point where the semi-topping blade meets the main blade in the transverse plane. It can
        /// be UZP.COA when no crossing is found, and RZJT, SemiToppingEndPoint and
        /// HasSemiToppingBlade test its coordinates for NaN.
        /// </summary>
        private UZP SemiToppingIntersection
        {
            get { return ((MGV<string, object>)YCUT).LT<UZP>("semitoppingIntersectionWithMainBladeInTransverseSection", new Func<string, UZP>(ComputeSemiToppingIntersection)); }
        }

        /// <summary>
        /// Involute of the semi-topping gear at that gear's own XNV thickness.
        /// </summary>
        private YHE SemiToppingInvolute
        {
            get { return ((MGV<string, object>)YCUT).LT<YHE>("SemiToppingBladeInvolute", new Func<string, YHE>(CreateSemiToppingInvolute)); }
        }

        /// <summary>
        /// Helicoid of the semi-topping involute built with the main shaper's helix CGM.YG(this)
        /// and ZNJT. PointOnHelicoid uses it for helical semi-topping end points.
        /// </summary>
        private LPM SemiToppingHelicoid
        {
            get { return ((MGV<string, object>)YCUT).LT<LPM>("semiToppingBladeHelicoidInvolute", new Func<string, LPM>(CreateSemiToppingHelicoid)); }
        }

        private double SemiToppingBaseRadius
        {
            get { return CGM.GT(SemiToppingGear); }
        }

        private GSM SemiToppingBladeTransverse
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("semiToppingBladeTransverseShape", new Func<string, GSM>(CreateSemiToppingBladeTransverse)); }
        }

        private GSM SemiToppingBladeNormal
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("semiToppingBladeInNormalShape", new Func<string, GSM>(CreateSemiToppingBladeNormal)); }
        }

        private double SemiToppingStartRadius
        {
            // The semi-topping blade cannot start below its base circle or below the root radius.
            // For example, base radius 44 and root radius TSJT = 42.5 give 44.
            get { return Math.Max(SemiToppingBaseRadius, TSJT); }
        }

        /// <summary>
        /// Same as TipPoint; ONV and UOV read the tip through this name.
        /// </summary>
        private UZP TipReferencePoint
        {
            get { return TipPoint; }
        }

        private UZP EdgeStartPoint
        {
            get
            {
                // A sharp edge starts on the assumed main blade (with protuberance when a
                // protuberance blade exists) at the tip radius ASGT.
                if (IgnoresEdgeRadius)
                {
                    return AssumedMainBladeNormal(HasProtuberanceBlade).VQ(ASGT);
                }
                switch (BNL.IPJT)
                {
                    case ShaperEdgeTypes.SingleCircle:
                        // Single circle: a spur shaper takes the ER of the normal edge circle, and
                        // a helical one takes the ER of its helicoid's MT. Any other edge type
                        // throws through JMV.EG.
                        if (YZU.MT(this))
                        {
                            return EdgeShapeNormalSmall.ER;
                        }
                        return EdgeShapeHelicoid.MT().ER;
                    case ShaperEdgeTypes.CatmullRomSpline:
                        if (YZU.MT(this))
                        {
                            return TipEdgePoint;
                        }
                        // Helical: the transverse tip edge point is wound along its helix into the
                        // normal section, the lead ZNJT/tan(beta) signed by hand as the helix angle is.
                        return ToTransversePoint(TipEdgePoint, CGM.YG(this), ZNJT / Math.Tan(CGM.YG(this)));
                    default:
                        throw JMV.EG(BNL.IPJT);
                }
            }
        }

        private UZP ToTransversePoint(UZP point, double helixAngle, double lead)
        {
            // Angle from YPM.NT for the point, helix angle and lead; the axial shift is minus that
            // angle times the lead. For example, angle 0.01 and lead 200 give an axial shift of
            // -2. The first coordinate then mixes the rotated point's first coordinate with the
            // axial shift through cos and sin of the helix angle; the second coordinate comes
            // through unchanged.
            double angle = YPM.NT(point, helixAngle, lead);
            double axial = -angle * lead;
            UZP rotated = HZP.PT(point, angle);
            double x = rotated.QOA * Math.Cos(helixAngle) - axial * Math.Sin(helixAngle);
            double y = rotated.ROA;
            return new UZP(x, y);
        }

        private UZP EdgeEndPoint
        {
            get
            {
                // With a protuberance blade, a spline edge ends at ProtuberanceControlPoint. A
                // single circle ends at EdgeShapeNormal's JR, or at EdgeStartPoint when that shape
                // is null or the edge is sharp. Without protuberance the edge ends where the main
                // blade ends.
                if (HasProtuberanceBlade)
                {
                    if (BNL.IPJT == ShaperEdgeTypes.CatmullRomSpline)
                    {
                        return ProtuberanceControlPoint;
                    }
                    if (GSM.XC(EdgeShapeNormal, null) || IgnoresEdgeRadius)
                    {
                        return EdgeStartPoint;
                    }
                    return EdgeShapeNormal.JR;
                }
                return MainBladeEndPoint;
            }
        }

        private UZP MainBladeEndPoint
        {
            get
            {
                // With protuberance the main blade stops at AssumedMainBladeReferencePoint, the
                // protuberance start height. Otherwise it stops where the edge shape begins, or at
                // EdgeStartPoint when there is no edge shape.
                if (HasProtuberanceBlade)
                {
                    return AssumedMainBladeReferencePoint;
                }
                if (GSM.XC(EdgeShapeNormal, null))
                {
                    return EdgeStartPoint;
                }
                return EdgeShapeNormal.JR;
            }
        }

        private UZP SemiToppingEndPoint
        {
            get
            {
                // Spur shapers use RZJT directly. Without semi-topping the end equals the start,
                // so the semi-topping part has no length. A NaN intersection falls back to the
                // main helicoid at FPJT; otherwise the semi-topping helicoid is evaluated at the
                // intersection radius.
                if (IsSpur)
                {
                    return RZJT;
                }
                if (!HasSemiTopping)
                {
                    return SemiToppingStartPoint;
                }
                if (double.IsNaN(SemiToppingIntersection.QOA) || double.IsNaN(SemiToppingIntersection.ROA))
                {
                    return PointOnHelicoid(MainBladeHelicoid, BNL.FPJT);
                }
                double radius = SemiToppingIntersection.XEY;
                return PointOnHelicoid(SemiToppingHelicoid, radius);
            }
        }

        private UZP SemiToppingStartPoint
        {
            get
            {
                if (IsSpur)
                {
                    return SemiToppingBladeStartPoint;
                }
                // A helical semi-topping blade starts on its helicoid at SemiToppingStartRadius.
                // Without such a blade the start is on the main helicoid at BNL.FPJT, matching
                // SemiToppingBladeStartPoint's fallback.
                if (HasSemiToppingBlade)
                {
                    return PointOnHelicoid(SemiToppingHelicoid, SemiToppingStartRadius);
                }
                return PointOnHelicoid(MainBladeHelicoid, BNL.FPJT);
            }
        }

        /// <summary>
        /// The radius is first turned into a parameter through the helicoid's UT().BD, then that
        /// parameter is evaluated on its MT(). The two curves must share one parametrisation for
        /// this to hold.
        /// </summary>
        private static UZP PointOnHelicoid(LPM helicoid, double radius)
        {
            double parameter = helicoid.UT().BD(radius);
            return helicoid.MT().VQ(parameter);
        }

        /// <summary>
        /// The tip on the vertical axis at radius ASGT, with first coordinate 0. The
        /// insufficient-teeth check and TipEdgePoint's spline case are measured from it.
        /// </summary>
        private UZP TipPoint
        {
            get { return new UZP(0d, ASGT); }
        }

        /// <summary>
        /// Where the tip arc meets the edge in the transverse plane, from ComputeTipEdgePoint.
        /// CreateTipEllipseTransverse, EdgeStartPoint and YNV's RootCircle case compare angles
        /// against it.
        /// </summary>
        private UZP TipEdgePoint
        {
            get { return ((MGV<string, object>)YCUT).LT<UZP>("point2InTransversePlane", new Func<string, UZP>(ComputeTipEdgePoint)); }
        }

        private UZP ProtuberanceControlPoint
        {
            get
            {
                // Height is VPV less the design's XPV, and the point sits that far above
                // MainBladeEndPoint. The horizontal offset is the height times tan(angle - RPJT).
                // For example, height 0.5 and angle - RPJT = 0.1 move it by 0.5 · 0.1003 = 0.0502
                // toward smaller first coordinates.
                double height = VPV - BNL.XPV;
                // This is the direction of the main blade at its end radius, turned by −Math.PI/2.
                double angle = MainBladeNormal.LQ(MainBladeEndRadius).PXET - Math.PI * 0.5;
                double x = MainBladeEndPoint.QOA - height * Math.Tan(angle - RPJT);
                double y = MainBladeEndPoint.ROA + height;
                return new UZP(x, y);
            }
        }

        public UZP RZJT
        {
            get
            {
                // Start of the main blade at its inner end. Without semi-topping this is where the
                // semi-topping blade would start. When the intersection is NaN it is the main
                // involute at FPJT; otherwise it is the semi-topping intersection. MainBladeRange
                // begins at this point's radius.
                if (!HasSemiTopping)
                {
                    return SemiToppingBladeStartPoint;
                }
                if (double.IsNaN(SemiToppingIntersection.QOA) || double.IsNaN(SemiToppingIntersection.ROA))
                {
                    return NWJT.VQ(BNL.FPJT);
                }
                return SemiToppingIntersection;
            }
        }

        private UZP SemiToppingBladeStartPoint
        {
            get
            {
                if (HasSemiToppingBlade)
                {
                    return SemiToppingInvolute.VQ(SemiToppingStartRadius);
                }
                return NWJT.VQ(BNL.FPJT);
            }
        }

        private bool HasSemiToppingBlade
        {
            get
            {
                // True only when semi-topping is on, the start radius differs from the
                // intersection radius by more than 1e-10 (otherwise the blade would have no
                // length), and the start radius is not NaN.
                if (HasSemiTopping)
                {
                    if (!XBP.WG(SemiToppingStartRadius, SemiToppingIntersection.XEY, 1e-10))
                    {
                        return !double.IsNaN(SemiToppingStartRadius);
                    }
                }
                return false;
            }
        }

        private ETE RootCircleTransverse
        {
            get
            {
                // The root arc runs from the semi-topping start angle to Math.PI + Math.PI/SYO, that
                // is, half a pitch beyond the vertical.
                double startAngle = 1.5 * Math.PI - SemiToppingBladeStartPoint.PXET;
                // YNV and UOV return this arc of radius TSJT for FlankSections.TipCircle. With SYO
                // = 25 the arc ends at Math.PI + 0.1257.
                double endAngle = Math.PI + Math.PI / BNL.SYO;
                IZM arc = NHE.DA(UZP.KOA, TSJT, new DoubleRange(startAngle, endAngle));
                return arc.KK();
            }
        }

        private GSM RootCircleNormal
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("rootEllipticCurveInNormalPlane", CreateRootCircleNormal); }
        }

        public double AZJT(GSM edgeShape = null)
        {
            // The main blade is cut to run from MainBladeEndRadius to the tip radius ASGT, so only
            // the part beside the edge is measured against.
            GSM mainBlade = MainBladeNormalWide.VJ(new DoubleRange(MainBladeEndRadius, ASGT), false);
            HRN distance;
            // A given edge shape is measured directly. Without one, EdgeShapeNormal is used, and a
            // null shape or no offset beyond the blade gives 0.
            if (GSM.IC(edgeShape, null))
            {
                distance = GreatestOffset(mainBlade, edgeShape);
                if ((object)distance != null)
                {
                    return distance.RT;
                }
                return 0d;
            }
            if (GSM.XC(EdgeShapeNormal, null))
            {
                return 0d;
            }
            HRN edgeDistance = GreatestOffset(mainBlade, EdgeShapeNormal);
            if ((object)edgeDistance != null)
            {
                return edgeDistance.RT;
            }
            return 0d;
        }

        // The protuberance: the edge's greatest offset beyond the main blade (to the right of its
        // direction), from the main blade point nearest to it (inside the main blade) to the edge
        // point, as the hob's actual protuberance (RBD.DLJT) is the greatest bulge beyond its main
        // flank. Null where no edge point lies beyond the main blade.
        private static HRN GreatestOffset(GSM mainBlade, GSM edge)
        {
            // The nearest-point search for each edge sample starts from the previous answer,
            // beginning at the middle of the main blade's range; samples taken in order keep that
            // starting guess close.
            double guess = mainBlade.TRange.Middle;
            Func<double, HRN> offset = t =>
            {
                UZP point = edge.VQ(t);
                guess = mainBlade.Nearest(point, guess);
                // A nearest point within 1e-9 of the range's spread from either end of the main
                // blade is not a true perpendicular foot, so that sample counts as having no
                // offset.
                if (Math.Abs(guess - mainBlade.TRange.Min) <= 1e-9 * mainBlade.TRange.Spread || Math.Abs(guess - mainBlade.TRange.Max) <= 1e-9 * mainBlade.TRange.Spread)
                    return null;
                return new HRN(guess, t, mainBlade.VQ(guess), point);
            };
            // A missing candidate scores negative infinity. Since largest starts at 0, only
            // samples with a strictly positive offset beyond the blade can be chosen.
            Func<HRN, double> beyond = c => c == null ? double.NegativeInfinity : -c.CT(mainBlade.LQ(c.MT));
            // The edge is sampled on GriddedValues(200) of its range, and the best grid index is
            // kept along with its candidate.
            List<double> grid = edge.TRange.GriddedValues(200).ToList();
            int best = -1;
            double largest = 0d;
            HRN found = null;
            for (int i = 0; i < grid.Count; i++)
            {
                HRN candidate = offset(grid[i]);
                double value = beyond(candidate);
                if (value > largest) { largest = value; best = i; found = candidate; }
            }
            // No sample lay beyond the main blade, so there is no protuberance to report.
            if (best < 0) return null;
            // Refinement is confined to the grid neighbours on either side of the best sample,
            // clamped at the first and last grid values.
            double low = grid[Math.Max(best - 1, 0)], high = grid[Math.Min(best + 1, grid.Count - 1)];
            // Ternary search: each of the 60 steps keeps two thirds of the interval, so the final
            // width is about (2/3)^60 ≈ 2.7e-11 of the starting two grid spacings.
            for (int k = 0; k < 60; k++)
            {
                double a = low + (high - low) / 3d, b = high - (high - low) / 3d;
                if (beyond(offset(a)) < beyond(offset(b))) low = a; else high = b;
            }
            // Where the greatest offset lies where the edge's points stop having a main blade point
            // nearest to them inside the blade, the refined point may fall just past it: the grid's is kept.
            return offset(0.5 * (low + high)) ?? found;
        }

        private GSM FilletTransverse
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("actualBladeFilletInTransversePlane", CreateFilletTransverse); }
        }

        private GSM FilletNormal
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("actualBladeFilletInNormalPlane", CreateFilletNormal); }
        }

        /// <summary>
        /// When there is no tip ellipse, the direction is the unit first axis (1, 0). Otherwise it
        /// is the LUUG of the ellipse's tangent at its range maximum. The control point is then
        /// placed from EdgeEndPoint with the distance scaled by that direction through UZP.SOIT and
        /// UZP.HVIT.
        /// </summary>
        private UZP TipControlPoint(double distance)
        {
            UZP direction;
            if (GSM.XC(TipEllipseNormal, null))
            {
                direction = new UZP(1d, 0d);
            }
            else
            {
                direction = TipEllipseNormal.LQ(TipEllipseNormal.TRange.Max).LUUG();
            }
            UZP point = UZP.HVIT(EdgeEndPoint, UZP.SOIT(distance, direction));
            return point;
        }

        private UZP BladeControlPoint(double distance)
        {
            // The direction comes from the end of the protuberance blade when there is one, and
            // from the main blade at MainBladeEndRadius otherwise. The control point is placed
            // from EdgeStartPoint.
            UZP direction = HasProtuberanceBlade ? ProtuberanceBladeNormal.LQ(ProtuberanceBladeNormal.TRange.Max) : MainBladeNormalWide.LQ(MainBladeEndRadius);
            UZP point = UZP.HVIT(EdgeStartPoint, UZP.SOIT(distance, direction.LUUG()));
            return point;
        }

        public CSM VZJT(double tipControlDistance, double bladeControlDistance)
        {
            UZP tipControl = TipControlPoint(tipControlDistance);
            UZP start = EdgeStartPoint;
            UZP end = EdgeEndPoint;
            UZP bladeControl = BladeControlPoint(bladeControlDistance);
            // The four points go in the order tip control, edge start, edge end, blade control.
            // The residuals below read YQ at t = 0 and t = 1, the two ends of the edge, so this
            // order must not change.
            CSM spline = new CSM(tipControl, start, end, bladeControl);
            return spline;
        }

        private GSM CatmullRomEdgeNormal
        {
            get
            {
                CSM spline = ((MGV<string, object>)YCUT).LT<CSM>("catmullRomEdgeShapeInNormalPlane", CreateCatmullRomEdgeNormal);
                return spline;
            }
        }

        private GSM CatmullRomEdgeTransverse
        {
            get { return ((MGV<string, object>)YCUT).LT<GSM>("catmullRomEdgeShapeInTransversePlane", CreateCatmullRomEdgeTransverse); }
        }

        private UZP PitchMeasurementPoint
        {
            get
            {
                // Radius ZNJT / cos(MBO), with an arc from Math.PI to half a pitch beyond it. When
                // ZNJT lies strictly between the root and tip radii, the arc is intersected with
                // the profile part at that height, and the first intersection is used.
                double radius = ZNJT / Math.Cos(BNL.MBO);
                double endAngle = Math.PI + Math.PI / BNL.SYO;
                IZM arc = NHE.DA(UZP.KOA, radius, new DoubleRange(Math.PI, endAngle));
                DoubleRange toothRange = new DoubleRange(TSJT, ASGT);
                if (toothRange.ContainsStrictly(ZNJT))
                {
                    GSM profile = MainBladeNormal;
                    // Above MainBladeRange the profile is the sections returned for RootCircle,
                    // FilletProfile and TransitionLine; below it, those for TipCircle and
                    // ChamferProfile. Otherwise the main normal blade is used.
                    if (ZNJT > MainBladeRange.Max)
                    {
                        List<GSM> sections = new List<GSM>();
                        sections.Add(UOV(FlankSections.RootCircle));
                        sections.Add(UOV(FlankSections.FilletProfile));
                        sections.Add(UOV(FlankSections.TransitionLine));
                        profile = new HHE(sections);
                    }
                    else if (ZNJT < MainBladeRange.Min)
                    {
                        List<GSM> sections = new List<GSM>();
                        sections.Add(UOV(FlankSections.TipCircle));
                        sections.Add(UOV(FlankSections.ChamferProfile));
                        profile = new HHE(sections);
                    }
                    List<GRN> intersections = arc.SQ(profile);
                    if (intersections.Count != 0)
                    {
                        return intersections[0].QT;
                    }
                }
                // With no crossing found, (0, ZNJT) goes to HZP.PT with minus half the thickness
                // as an angle. For example, XNV = 6.28 and ZNJT = 50 give 0.0628 rad.
                double halfThicknessAngle = CBJT.XNV * 0.5 / ZNJT;
                return HZP.PT(new UZP(0d, ZNJT), -halfThicknessAngle);
            }
        }

        private UZP SemiToppingMeasurementPoint
        {
            get
            {
                // Without a chamfer section, the measurement point is MainBladeNormal's RR.
                GSM profile = UOV(FlankSections.ChamferProfile);
                if (GSM.XC(profile, null))
                {
                    return MainBladeNormal.RR;
                }
                // The semi-topping diameter VPJT is turned into a transverse radius on the
                // semi-topping involute and divided by cos(MBO). A VPJT above twice the chamfer's
                // KR second coordinate is matched against the fillet, transition and main sections
                // instead. With no crossing the default UZP is returned.
                double transverseRadius = ((ETE)SemiToppingInvolute).FP(BNL.VPJT * 0.5, 1e-10, 1e-10);
                double radius = transverseRadius / Math.Cos(MBO);
                double endAngle = Math.PI + Math.PI / BNL.SYO;
                IZM arc = NHE.DA(UZP.KOA, radius, new DoubleRange(Math.PI, endAngle));
                if (BNL.VPJT > profile.KR.ROA * 2d)
                {
                    List<GSM> sections = new List<GSM>();
                    sections.Add(UOV(FlankSections.FilletProfile));
                    sections.Add(UOV(FlankSections.TransitionLine));
                    sections.Add(UOV(FlankSections.MainProfile));
                    profile = new HHE(sections);
                }
                List<GRN> intersections = arc.SQ(profile);
                if (intersections.Count == 0)
                {
                    return default(UZP);
                }
                return intersections[0].QT;
            }
        }

        private UZP ProtuberancePoint
        {
            get { return ((MGV<string, object>)YCUT).LT<UZP>("protuberancePointOnNormalEdgeShape", new Func<string, UZP>(ComputeProtuberancePoint)); }
        }

        /// <summary>
        /// Each block below draws only when its option string is present. The text height is 5% of
        /// the tooth height, and offsetAngle turns it into an angle at the base radius. For
        /// example, ASGT = 52, TSJT = 45 and DGTT = 46 give textHeight 0.35 and offsetAngle about
        /// 0.0076 rad.
        /// </summary>
        public override TBM ONV(params string[] options)
        {
            TBM drawing = new TBM();
            UZP origin = UZP.KOA;
            double toothHeight = ASGT - TSJT;
            double textHeight = toothHeight * 0.05;
            PYM dashedPen = new PYM(Color.Gray, 1d);
            dashedPen.CT = DashStyle.Dash;
            double halfPitchAngle = Math.PI / BNL.SYO;
            double offsetAngle = textHeight / DGTT;

            if (options.Contains("Construction Lines"))
            {
                DrawConstructionArc(TipReferencePoint, origin, drawing, true, 2d * offsetAngle + halfPitchAngle);
                DrawConstructionArc(MainBladeEndPoint, origin, drawing, true, halfPitchAngle);
                if (HasSemiTopping)
                {
                    // The semi-topping end arc is drawn only when the start point fails its IJUG
                    // test. DrawConstructionArc throws on IJUG points, so the start arc on the
                    // next line throws whenever that test holds.
                    if (!SemiToppingStartPoint.IJUG)
                    {
                        DrawConstructionArc(SemiToppingEndPoint, origin, drawing, true, halfPitchAngle);
                    }
                }
                DrawConstructionArc(SemiToppingStartPoint, origin, drawing, false, 2d * offsetAngle + halfPitchAngle);
                if (HasProtuberanceBlade)
                {
                    GSM protuberanceInvolute = AssumedProtuberanceInvoluteNormal.VJ(new DoubleRange(MainBladeRange.Max, ASGT), false);
                    DBM.RT(drawing, protuberanceInvolute.IR(5, 3, 1e-10, 1e-10), dashedPen);
                    GSM mainInvolute = MainBladeNormalWide.VJ(new DoubleRange(MainBladeRange.Max, ASGT), false);
                    DBM.RT(drawing, mainInvolute.IR(5, 3, 1e-10, 1e-10), dashedPen);
                }
            }

            if (options.Contains("Reference Marks"))
            {
                // Above 1000 teeth the reference line starts at the root radius and no arc is
                // drawn; otherwise it starts at the base radius DGTT and gets an arc.
                UZP referenceStart = new UZP(0d, BNL.SYO > 1000d ? TSJT : DGTT);
                NBM referenceLine = new NBM(new UZP[] { referenceStart, TipReferencePoint });
                referenceLine.EU.DT = dashedPen;
                drawing.EM(referenceLine);
                if (BNL.SYO <= 1000d)
                {
                    DrawConstructionArc(referenceStart, origin, drawing, false, 2d * offsetAngle + halfPitchAngle);
                }
            }

            UZP pitchPoint = new UZP(0d, ZNJT);
            if (options.Contains("Construction Lines") || options.Contains("Reference Marks"))
            {
                DrawConstructionArc(pitchPoint, origin, drawing, false, offsetAngle + halfPitchAngle);
            }

            if (options.Contains("Measurements"))
            {
                UZP tipPoint = TipReferencePoint;
                UZP rootPoint = new UZP(0d, TSJT);
                // The tip-to-main-blade-end dimension is skipped when both radii agree within PIU,
                // since it would have zero length.
                if (!XBP.WG(MainBladeEndPoint.XEY, TipReferencePoint.XEY, PIU))
                {
                    GBM.RT(drawing, (GFV)SCV.SD, tipPoint, new UZP(0d, MainBladeEndPoint.XEY), halfPitchAngle, true, textHeight);
                }
                if (HasSemiTopping)
                {
                    GBM.RT(drawing, (GFV)SCV.SD, pitchPoint, new UZP(0d, SemiToppingEndPoint.XEY), halfPitchAngle, true, textHeight);
                }
                GBM.RT(drawing, (GFV)SCV.SD, tipPoint, pitchPoint, offsetAngle + halfPitchAngle, true, textHeight);
                GBM.RT(drawing, (GFV)SCV.SD, pitchPoint, rootPoint, offsetAngle + halfPitchAngle, true, textHeight);
                GBM.RT(drawing, (GFV)SCV.SD, tipPoint, rootPoint, 2d * offsetAngle + halfPitchAngle, true, textHeight);
                if (HasSemiTopping)
                {
                    // Depth between the root diameter TWO and the semi-topping diameter VPJT, per
                    // side. Half of it is the offset for the dimension across the semi-topping
                    // points.
                    double semiToppingDepth = (TWO - BNL.VPJT) * 0.5;
                    UZP semiToppingPoint = SemiToppingMeasurementPoint;
                    GBM.FT(drawing, semiToppingPoint, new UZP(-semiToppingPoint.QOA, semiToppingPoint.ROA), UZP.KOA, semiToppingDepth * 0.5, textHeight);
                }
                if (HasProtuberanceBlade)
                {
                    DBM.XT(drawing, NearestMainBladePoint(ProtuberancePoint), ProtuberancePoint, ASGT, Math.PI / 2d * UBO, (GFV)SCV.SD, textHeight, GBM.Alignment.Right);
                }
                // offset starts at one step and is raised once before use, so it is 2.5 ·
                // textHeight. With textHeight 0.35 that is 0.875, added to the tip-to-pitch
                // height.
                double offsetStep = 1.25 * textHeight;
                double offset = offsetStep;
                double tipToPitch = ASGT - ZNJT;
                offset += offsetStep;
                UZP pitchMeasurement = PitchMeasurementPoint;
                GBM.FT(drawing, pitchMeasurement, new UZP(-pitchMeasurement.QOA, pitchMeasurement.ROA), UZP.KOA, offset + tipToPitch, textHeight);
            }

            // Control points exist only for spline edges. The tip control is drawn in red and the
            // blade control in green, each as a filled marker with a dashed line back to the edge
            // point it belongs to.
            if (BNL.IPJT == ShaperEdgeTypes.CatmullRomSpline && options.Contains("Control Points"))
            {
                DYM tipFill = new LBM(Color.Red, 1d);
                PYM tipPen = new PYM(Color.Red, 1d);
                PYM tipLinePen = new PYM(Color.Red, 1d);
                tipLinePen.FT = new List<TYM> { new TYM(4d, 4d) };
                tipLinePen.CT = DashStyle.Custom;
                DYM bladeFill = new LBM(Color.Green, 1d);
                PYM bladePen = new PYM(Color.Green, 1d);
                PYM bladeLinePen = new PYM(Color.Green, 1d);
                bladeLinePen.FT = new List<TYM> { new TYM(4d, 4d) };
                bladeLinePen.CT = DashStyle.Custom;

                UZP tipControl = TipControlPoint(BNL.MIJT);
                BYM tipMarker = new BYM(tipControl, textHeight * 0.2);
                tipMarker.EU.UT = tipFill;
                tipMarker.EU.DT = tipPen;
                tipMarker.EU.MT = DrawAction.DrawAndFill;
                drawing.EM(tipMarker);
                NBM tipLine = new NBM(new UZP[] { tipControl, EdgeEndPoint });
                tipLine.EU.DT = tipLinePen;
                drawing.EM(tipLine);

                UZP bladeControl = BladeControlPoint(BNL.EIJT);
                BYM bladeMarker = new BYM(bladeControl, textHeight * 0.2);
                bladeMarker.EU.UT = bladeFill;
                bladeMarker.EU.DT = bladePen;
                bladeMarker.EU.MT = DrawAction.DrawAndFill;
                drawing.EM(bladeMarker);
                NBM bladeLine = new NBM(new UZP[] { bladeControl, EdgeStartPoint });
                bladeLine.EU.DT = bladeLinePen;
                drawing.EM(bladeLine);
            }
            return drawing;
        }

        private void DrawConstructionArc(UZP point, UZP centre, TBM drawing, bool singleSided, double angle)
        {
            // Throws when the point or the centre fails its IJUG test. ONV avoids one such case
            // for the semi-topping end arc but not for the other arcs.
            if (point.IJUG || centre.IJUG)
            {
                throw new InvalidOperationException("Cannot draw invalid circle.");
            }
            PYM pen = new PYM(Color.Gray, 1d);
            pen.CT = DashStyle.Dash;
            double radius = point.XEY;
            // A double-sided arc starts at Math.PI/2 + angle and sweeps −2·angle, symmetric about
            // the vertical. A single-sided arc sweeps −angle, beginning at the vertical.
            double startAngle = Math.PI / 2d + angle;
            double sweep = -angle;
            if (singleSided)
            {
                // Example with angle 0.3: both forms start at Math.PI/2 + 0.3. The single-sided
                // arc sweeps -0.3 and ends at Math.PI/2; the double-sided arc sweeps -0.6 and ends
                // at Math.PI/2 - 0.3.
                startAngle = Math.PI / 2d - sweep;
            }
            else
            {
                sweep *= 2d;
            }
            HBM arc = new HBM(centre, radius, startAngle, sweep);
            arc.EU.DT = pen;
            drawing.EM(arc);
        }

        [SFL("Actual Protuberance", MeasurementType.LengthShort)]
        [Description("Field for verification of protuberance.")]
        [Category("Edge Design Parameters")]
        public double KPJT
        {
            get
            {
                // Zero without a protuberance blade. A single circle measures the stored
                // EdgeShapeNormal through AZJT(null); a spline measures the edge built from the
                // design's control distances.
                if (HasProtuberanceBlade)
                {
                    if (BNL.IPJT == ShaperEdgeTypes.SingleCircle)
                    {
                        return AZJT(null);
                    }
                    return AZJT(CatmullRomEdgeNormal);
                }
                return 0d;
            }
        }

        /// <summary>
        /// Largest blade control distance, from ComputeMaximumBladeControlDistance (0 when none is
        /// found). ValidateControlDistances checks EIJT against it.
        /// </summary>
        [SFL("Maximum Blade Control Distance", MeasurementType.LengthShort)]
        public double GWJT
        {
            get { return ((MGV<string, object>)YCUT).LT<double>("MaximumBladeControlDistance", new Func<string, double>(ComputeMaximumBladeControlDistance)); }
        }

        private double BladeControlDistanceResidual(double distance, params object[] args)
        {
            // The tip control distance stays at the design's MIJT while the blade control distance
            // varies, so the limit depends on MIJT.
            CSM spline = VZJT(BNL.MIJT, distance);
            // The residual is the y of the spline's unit curvature vector (YQ, the second derivative)
            // at t = 0, the tip end. Zero means it turns horizontal there, which is the limit of the
            // blade control distance.
            UZP tangent = spline.YQ(0d).LUUG();
            return tangent.ROA;
        }

        /// <summary>
        /// Largest tip control distance when there is no protuberance, from
        /// ComputeMaximumTipControlDistance (0 when none is found).
        /// </summary>
        [SFL("Maximum Tip Control Distance for Zero Protuberance", MeasurementType.LengthShort)]
        public double UWJT
        {
            get { return ((MGV<string, object>)YCUT).LT<double>("MaximumTipControlDistance", new Func<string, double>(ComputeMaximumTipControlDistance)); }
        }

        private double TipControlDistanceResidual(double distance, params object[] args)
        {
            // The blade control distance stays at the design's EIJT while the tip control distance
            // varies.
            CSM spline = VZJT(distance, BNL.EIJT);
            UZP tangent = spline.YQ(1d).LUUG();
            // The residual is the curvature vector at t = 1 expressed in the main blade's end direction.
            // Zero x means it runs along the main blade.
            double angle = MainBladeNormal.LQ(MainBladeEndRadius).PXET - Math.PI * 0.5;
            return HZP.PT(tangent, -angle).QOA;
        }

        /// <summary>
        /// Gets or sets the protuberance of this shaper.
        /// </summary>
        [SFL("Protuberance", "&sigma;<sub>P</sub>", MeasurementType.LengthShort), Category("Edge Design Parameters"), Description("This is the greatest distance the protuberance and fillet section project from the involute plane of the blade face.")]
        public double OPV { get { return BNL.OPV; } set { BNL.OPV = value; } }

        /// <summary>
        /// Gets or sets the protuberance angle.
        /// </summary>
        [Category("Edge Design Parameters"), SFL("Protuberance Angle", MeasurementType.Angle)]
        public double RPJT
        {
            get { return BNL.RPJT; }
            set { BNL.RPJT = value; }
        }

        /// <summary>
        /// Gets the design tip diameter of this shaper.
        /// </summary>
        [SFL("Tip Diameter", "d<sub>a</sub>", MeasurementType.LengthShort)]
        public double HWO { get { return this.BNL.HWO; } set { this.BNL.HWO = value; } }

        /// <summary>
        /// Gets the manufacturing tooth root diameter of this shaper.
        /// </summary>
        [SFL("Root Diameter", "d<sub>f</sub>", MeasurementType.LengthShort)]
        public double TWO { get { return this.BNL.TWO; } set { this.BNL.TWO = value; } }

        /// <summary>
        /// Gets the design helix angle of this shaper.
        /// </summary>
        [SFL("Helix Angle", MeasurementType.Angle)]
        public double MBO { get { return this.BNL.MBO; } set { this.BNL.MBO = value; } }

        /// <summary>
        /// Get or sets the height below tip to start the protuberance blade.
        /// </summary>
        [SFL("Protuberance Height", MeasurementType.LengthShort), Category("Edge Design Parameters"), Description("This is the height below the tip at which the protuberance blade starts.")]
        public double VPV { get { return this.BNL.VPV; } set { this.BNL.VPV = value; } }

        /// <summary>
        /// Gets the semi-topping diameter of this shaper.
        /// </summary>
        [SFL("Semi-Topping Diameter", "d<sub>E</sub>", MeasurementType.LengthShort), Description("Diameter at the start of the semi-topping blade on the shaper")]
        public double OPJT { get { return OverridableBase<double>.TGUG(BNL.OPJT); } }

        /// <summary>
        /// Get or sets the arc top tooth thickness.
        /// </summary>
        [Description("The length of the arc top of the tooth."), Category("Edge Design Parameters"), SFL("Tip Thickness", "S<sub>a0F</sub>", MeasurementType.LengthShort)]
        public double UUJT
        {
            get { return this.BNL.UUJT; }
            set { this.BNL.UUJT = value; }
        }

        /// <summary>
        /// Gets the design normal tooth thickness of this shaper.
        /// </summary>
        [SFL("Normal Tooth Thickness", "S<sub>P0</sub>", MeasurementType.LengthShort)]
        public double HSJT { get { return OverridableBase<double>.TGUG(this.BNL.AEJT.WTXT.ROXT); } set { BNL.AEJT.WTXT.ROXT = new Overridable<double>(value, true, null, null); } }

        /// <summary>
        /// Gets the design semi-topping normal pressure angle of this shaper.
        /// </summary>
        [SFL("Semi-Topping Pressure Angle", "&alpha;'<sub>KP0</sub>", MeasurementType.Angle)]
        public double NPJT { get { return BNL.NPJT; } set { this.BNL.NPJT = value; } }

        /// <summary>
        /// Half of CGM.RT for the main blade gear. Helicoids throughout are built on this radius,
        /// and ONV draws the pitch point at (0, ZNJT).
        /// </summary>
        public double ZNJT { get { return (0.5) * CGM.RT(this.CBJT); } }

        /// <summary>
        /// Gets the base radius.
        /// </summary>
        public double DGTT { get { return (0.5) * UYO; } }

        /// <summary>
        /// Gets the tip radius.
        /// </summary>
        public double ASGT { get { return (0.5) * HWO; } }

        /// <summary>
        /// Gets the root radius.
        /// </summary>
        public double TSJT { get { return (0.5) * TWO; } }

        /// <summary>
        /// Gets the base diameter.
        /// </summary>
        [SFL("Base Diameter", MeasurementType.LengthShort)]
        public double UYO { get { return CGM.DT(this.CBJT); } }

        [SFL("Maximum Tip Diameter to Avoid Pointed Teeth (No Protuberance)", MeasurementType.LengthShort)]
        public double GSJT
        {
            get
            {
                // The involute includes the protuberance shift when a protuberance blade exists,
                // so turning protuberance on changes this limit and IgnoresEdgeRadius with it.
                YHE involute = SelectInvolute(HasProtuberanceBlade);
                // The pointed radius is where the involute reaches polar angle Math.PI/2, that is,
                // where both flanks meet on the vertical.
                double pointedRadius = involute.VQ(involute.FI(Math.PI / 2.0)).XEY;
                // Doubled so that LNV can compare it with the tip diameter HWO.
                return pointedRadius * 2.0;
            }
        }

        [SFL("Minimum Protuberance Having Pointed Teeth", MeasurementType.LengthShort)]
        public double DSJT
        {
            get
            {
                // CGM.NT for the main gear at thickness HSJT, subtracted from XBP.NU of the tip
                // pressure angle acos(DGTT / ASGT). The difference is scaled by the base radius.
                double modIncMaintRoot = CGM.NT(this.CBJT, this.HSJT);
                double pitchTopTransSec = (XBP.NU(Math.Acos(DGTT / ASGT)) - modIncMaintRoot) * DGTT;
                // Values above 5% of UBO give NaN, which LNV treats as having no minimum. With UBO
                // = 4 the limit is 0.2.
                if (pitchTopTransSec > 0.05 * UBO) { return double.NaN; }
                return pitchTopTransSec;
            }
        }

        protected override GSM YNV(FlankSections P)
        {
            // Transverse curve for each section, with null when the section is absent. Unlisted
            // values throw through JMV.EG.
            switch (P)
            {
                case FlankSections.TipCircle: return RootCircleTransverse;
                case FlankSections.ChamferProfile:
                    if (HasSemiToppingBlade) { return SemiToppingBladeTransverse; }
                    // Without a semi-topping blade, the chamfer is a straight QTE segment from the
                    // root arc's JR to the main blade's ER. It exists only when XBP.VG holds for
                    // TWO against the design's QWO.
                    if (XBP.VG(TWO, BNL.QWO, 1e-09, 0d)) { return QTE.MN(RootCircleTransverse.JR, MainBladeTransverse.ER); }
                    break;
                case FlankSections.MainProfile: return MainBladeTransverse;
                case FlankSections.TransitionLine:
                    // The transition exists only with a protuberance blade whose edge end point
                    // and main blade end point are farther apart than 1e-10.
                    if (HasProtuberanceBlade && !XBP.NG(HZP.DT(EdgeEndPoint, MainBladeEndPoint), 1e-10)) { return ProtuberanceBladeTransverse; }
                    break;
                case FlankSections.FilletProfile:
                    // A sharp edge is replaced by the turning-point edge from
                    // CreateTurningPointEdge.
                    if (IgnoresEdgeRadius) { return TurningPointEdge; }
                    return FilletTransverse;
                case FlankSections.RootCircle:
                    if (IgnoresEdgeRadius) { return TipEllipseIgnoringEdgeRadius; }
                    // The tip arc is returned only when the tip point's PXET exceeds the tip edge
                    // point's, that is, when there is a tip land left.
                    if (TipPoint.PXET > TipEdgePoint.PXET) { return TipEllipseTransverse; }
                    break;
                default: throw JMV.EG(P);
            }

            return null;
        }

        /// <summary>
        /// Gets the curve in the normal plane for the specified section of the profile of the flank.
        /// </summary>
        /// <param name="P">The section on the profile of the flank.</param>
        /// <returns>The curve describing that section, or <code>null</code> if the section is absent.</returns>
        protected override GSM UOV(FlankSections P)
        {
            // Mirrors YNV in the normal plane, with some differences. A sharp edge gives
            // FilletNormal, which is null then, and TipEllipseNormalWide for the tip. The tip test
            // compares TipReferencePoint with EdgeStartPoint.
            switch (P)
            {
                case FlankSections.TipCircle: return RootCircleNormal;
                case FlankSections.ChamferProfile:
                    if (HasSemiToppingBlade) { return SemiToppingBladeNormal; }
                    if (XBP.VG(TWO, BNL.QWO, 1e-09, 0d))
                    {
                        QTE chamfer = QTE.MN(RootCircleNormal.JR, MainBladeNormal.ER);
                        return chamfer;
                    }
                    break;
                case FlankSections.MainProfile: return MainBladeNormal;
                case FlankSections.TransitionLine:
                    if (HasProtuberanceBlade && !XBP.NG(HZP.DT(EdgeEndPoint, MainBladeEndPoint), 1e-10)) { return ProtuberanceBladeNormal; }
                    break;
                case FlankSections.FilletProfile:
                    return FilletNormal;
                case FlankSections.RootCircle:
                    if (IgnoresEdgeRadius) { return TipEllipseNormalWide; }
                    if (TipReferencePoint.PXET > EdgeStartPoint.PXET) { return TipEllipseNormal; }
                    break;
                default: throw JMV.EG(P);
            }

            return null;
        }

        public override BBP SNV
        {
            // Next cutting surface, one pitch angle 2·Math.PI / SYO away, stored under its key.
            get { return ((MGV<string, object>)YCUT).LT<BBP>("ToNextRightCuttingSurface", CreateToNextRightCuttingSurface); }
        }

        /// <summary>
        /// The point indicating the beginning of tip circle of this tool
        /// in the transverse plane.
        /// </summary>
        public override UZP HOV { get { return new UZP(0.0, this.ASGT); } }

        public override UZP TOV
        {
            get
            {
                // The root radius TSJT on the first axis goes to HZP.PT with Math.PI/2 -
                // Math.PI/SYO. For SYO = 20 that angle is about 1.4137 rad.
                return HZP.PT(new UZP(TSJT, 0d), (Math.PI / 2.0) - (Math.PI / BNL.SYO));
            }
        }

        /// <summary>
        /// Gets the tip point in the transverse plane.
        /// </summary>
        public override UZP GOV { get { return NWJT.VQ(NWJT.BD(ASGT)); } }

        public override HSD QPV(ZZU P, SBD TT)
        {
            return new BZD(this, P, TT);
        }

        /// <summary>
        /// Absolute value, so a negative tooth count in the design still gives a positive count
        /// here.
        /// </summary>
        double EYM.RBO { get { return System.Math.Abs(BNL.SYO); } }

        InternalExternalType EYM.QBO { get { return InternalExternalType.External; } }

        bool EYM.EBO { get { return BNL.VKJT == Hand.Left; } }

        public override AWD DOV()
        {
            // Picks the design values that match which of the design's tangibles this object is:
            // MNV, then UNV, and FPV for any other.
            IYD designValues = BNL.DOV();
            if (ReferenceEquals(this, BNL.MNV)) { return designValues.MNV; }
            if (ReferenceEquals(this, BNL.UNV)) { return designValues.UNV; }
            return designValues.FPV;
        }

        /// <summary>
        /// Gets a collection of expression trees for all properties to be checked on their validity (typically for reporting).
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // The second argument of each VUV.AT call is the condition: !BNL.NPV goes with
                // UBJT and TBJT, and a spline edge goes with USJT.
                IEnumerable<Expression<GXL>> result = VUV.AT(base.invalidReportableProperties, !BNL.NPV, new Expression<GXL>[] { () => this.UBJT, () => this.TBJT });

                return VUV.AT(result, BNL.IPJT == ShaperEdgeTypes.CatmullRomSpline, new Expression<GXL>[] { () => this.USJT });
            }
        }

        [SFL("Maximum Protuberance", MeasurementType.LengthShort)]
        public double USJT
        {
            get
            {
                // The edge allowance is KPV unless the edge is sharp. The angle is CGM.NT at HSJT
                // minus the involute's angular distance from the vertical at radius ASGT minus
                // that allowance. It is turned into a length at the base radius and scaled by
                // cos(CGM.MT(this)).
                YHE involute = NWJT;
                double edgeAllowance = IgnoresEdgeRadius ? 0d : KPV;
                double maximumAngle = CGM.NT(this, HSJT) - (Math.PI / 2d - involute.VQ(involute.BD(ASGT - edgeAllowance)).PXET);
                return maximumAngle * DGTT * Math.Cos(CGM.MT(this));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this shaper has protuberance curves.
        /// </summary>
        public bool MSJT { get { return this.BNL.NPV && this.OPV > NIU; } }

        /// <summary>
        /// Offers the same value LNV checks against, twice MainBladeEndRadius less 1e-05, as the
        /// new root diameter TWO.
        /// </summary>
        private IEnumerable<SPV> RootDiameterSuggestions()
        {
            return new AOV[] { PropertyFixes.Create<YYD, double, double>(BNL, x => x.TWO, MainBladeEndRadius * 2d - 1e-05) };
        }

        private YHE CreateMainBladeInvolute()
        {
            return CGM.WD(CBJT, HSJT);
        }

        private YHE CreateAssumedProtuberanceInvolute()
        {
            // The protuberance is an arc length at the base radius. A helical shaper divides it by
            // cos(CGM.MT(this)) first. For example, OPV = 0.1 and DGTT = 40 shift the start angle
            // by 0.0025 rad, or by 0.1064 / 40 = 0.00266 rad with a cosine of 0.9397.
            double startAngle = Math.PI / 2d - CGM.YD(CBJT, HSJT);
            double protuberance = OPV;
            if (!IsSpur)
            {
                protuberance = OPV / Math.Cos(CGM.MT(this));
            }
            double angle = startAngle - protuberance / DGTT;
            return new YHE(DGTT, angle);
        }

        private GSM CreateAssumedProtuberanceInvoluteNormal()
        {
            if (!IsSpur)
            {
                return LPM.RT((ETE)AssumedProtuberanceInvolute, this.MBO, ZNJT).MT();
            }
            return AssumedProtuberanceInvolute;
        }

        private double ComputeMainBladeEndRadius()
        {
            // A sharp edge without protuberance lets the main blade reach the tip.
            if (IgnoresEdgeRadius && !HasProtuberanceBlade)
            {
                return ASGT;
            }
            // With protuberance the blade ends at the protuberance start height: a spur shaper
            // reads the reference point's radius, and a helical one evaluates the helicoid's UT()
            // at the same parameter.
            if (HasProtuberanceBlade)
            {
                if (IsSpur)
                {
                    return AssumedMainBladeReferencePoint.XEY;
                }
                UZP point = MainBladeHelicoid.UT().VQ(ProtuberanceBladeEndParameter);
                return point.XEY;
            }
            switch (BNL.IPJT)
            {
                case ShaperEdgeTypes.SingleCircle:
                    // Single circle: the blade ends at the JR of the transverse edge circle, or at
                    // the base radius DGTT when that circle is null. Spline: it ends at the main
                    // involute radius matching ASGT less the design's XPV.
                    if (GSM.XC(EdgeCircleTransverseCurve, null))
                    {
                        return DGTT;
                    }
                    return EdgeCircleTransverseCurve.JR.XEY;
                case ShaperEdgeTypes.CatmullRomSpline:
                    return ((ETE)NWJT).FP(ASGT - BNL.XPV, 1e-12, 1e-12);
                default:
                    throw JMV.EG(BNL.IPJT);
            }
        }

        private GSM CreateMainBladeNormalWide()
        {
            if (!IsSpur)
            {
                return MainBladeHelicoid.MT();
            }
            return NWJT;
        }

        private GSM CreateTipEllipseNormalWide()
        {
            return BuildTipEllipseNormal(HasProtuberanceBlade);
        }

        private GSM CreateTipEllipseNormalWideWithProtuberance()
        {
            return BuildTipEllipseNormal(true);
        }

        private GSM CreateTipEllipseNormal()
        {
            if (GSM.XC(TipEllipseTransverse, null))
            {
                return null;
            }
            if (!IsSpur)
            {
                GSM curve = LPM.RT(TipEllipseTransverse, this.MBO, ZNJT).MT();
                return curve;
            }
            return TipEllipseTransverse;
        }

        private IZM CreateTipEllipseTransverse()
        {
            // The arc is null when its end angle is within 1e-10 of Math.PI, which happens when
            // the tip edge point's PXET is Math.PI/2; the arc would then have no length.
            double angle = Math.PI * 1.5 - TipEdgePoint.PXET;
            if (XBP.WG(angle, Math.PI, 1e-10))
            {
                return null;
            }
            return NHE.DA(UZP.KOA, ASGT, new DoubleRange(Math.PI, angle));
        }

        private IZM CreateTipEllipseTransverseWide(string key)
        {
            return BuildTipEllipseTransverse(HasProtuberanceBlade);
        }

        private IZM CreateTipEllipseTransverseWideWithProtuberance(string key)
        {
            return BuildTipEllipseTransverse(true);
        }

        private ETE CreateTipEllipseIgnoringEdgeRadius()
        {
            // Sharp-edge tip curve: the wide transverse tip arc passed through KK.
            ETE curve = TipEllipseTransverseWide.KK();
            return curve;
        }

        private GSM CreateTurningPointEdge()
        {
            // Joins the end of the protuberance blade, or of the main blade, to the tip. XTE.PN
            // gets the blade's JR, the blade's end tangent angle and the tip curve's start tangent
            // angle.
            GSM tipCurve = TipEllipseIgnoringEdgeRadius;
            double tipStartAngle = tipCurve.LQ(tipCurve.TRange.Min).PXET;
            GSM blade = HasProtuberanceBlade ? ProtuberanceBladeTransverse : MainBladeTransverse;
            double bladeEndAngle = blade.LQ(blade.TRange.Max).PXET;
            GSM edge = XTE.PN(blade.JR, bladeEndAngle, tipStartAngle);
            return edge;
        }

        private IZM CreateEdgeShapeNormalSmall(string key)
        {
            return BuildEdgeShape(HasProtuberanceBlade);
        }

        private LPM CreateEdgeShapeHelicoid(string key)
        {
            // Helicoid of the small normal edge circle with CGM.YG(this) and ZNJT. EdgeStartPoint
            // and ComputeTipEdgePoint read its MT and UT ends for helical shapers.
            return LPM.KT(EdgeShapeNormalSmall, CGM.YG(this), ZNJT);
        }

        private IZM CreateEdgeShapeNormalSmallWithProtuberance(string key)
        {
            return BuildEdgeShape(true);
        }

        private double ComputeProtuberanceBladeEndParameter(string key)
        {
            // Target height ASGT - VPV; for example, ASGT = 50 and VPV = 1.2 give 48.8. The search
            // runs from FPJT to ASGT, and a NaN result falls back to the base radius DGTT.
            double height = ASGT - VPV;
            IRN solver = new IRN(new CRN((t, args) => MainBladeNormalWide.VQ(t).ROA - height), new DoubleRange(BNL.FPJT, ASGT), 1e-11, 1e-10);
            double parameter = solver.FU();
            if (double.IsNaN(parameter))
            {
                return DGTT;
            }
            return parameter;
        }

        private ETE CreateEdgeShapeNormal(string key)
        {
            // Without protuberance the small edge circle is used whole. With protuberance it is
            // also used whole when the reference point lies inside it (KPV larger than the
            // distance to the centre).
            if (!HasProtuberanceBlade)
            {
                return EdgeShapeNormalSmall;
            }
            if (GSM.XC(EdgeShapeNormalSmall, null))
            {
                return null;
            }
            UZP centre = EdgeShapeNormalSmall.JQ;
            double distance = HZP.DT(centre, AssumedMainBladeReferencePoint);
            if (KPV > distance)
            {
                return EdgeShapeNormalSmall;
            }
            // The circle stops where a tangent drawn from the reference point would touch it,
            // acos(KPV / distance) away from the line to the centre. For example, KPV = 0.5 at
            // distance 1 gives acos(0.5) = Math.PI/3.
            double endAngle = Math.PI * 1.5 - UZP.HVIT(AssumedMainBladeReferencePoint, centre).PXET - Math.Acos(KPV / distance);
            DoubleRange range = new DoubleRange((3.0 * Math.PI / 2.0) - EdgeShapeNormalSmall.CQ.IFIT, endAngle);
            IZM edge = EdgeShapeNormalSmall;
            return NHE.DA(edge.JQ, edge.UQ, range);
        }

        private GSM CreateEdgeCircleTransverse(string key)
        {
            if (GSM.XC(EdgeShapeNormal, null))
            {
                return null;
            }
            if (!IsSpur)
            {
                // A helical edge goes through LPM.KT with MBO and ZNJT and back with UT(); a spur
                // edge is the same in both planes. Null stays null.
                return LPM.KT(EdgeShapeNormal, this.MBO, ZNJT).UT();
            }
            return EdgeShapeNormal;
        }

        private GSM CreateEdgeCircleTransverseCurve(string key)
        {
            if (IsSpur)
            {
                return EdgeCircleTransverse;
            }
            // A helical edge's transverse curve is passed through ED with WTE.PT(), as the
            // transverse protuberance blade is.
            return EdgeCircleTransverse.ED(curve => WTE.PT());
        }

        private GSM CreateMainBladeTransverse(string key)
        {
            return NWJT.VJ(MainBladeRange, false);
        }

        private GSM CreateMainBladeNormal(string key)
        {
            return MainBladeNormalWide.VJ(MainBladeRange, false);
        }

        private double ComputeSingleCircleMaxEdgeRadius(string key)
        {
            // A tip beyond the pointed-tooth diameter leaves no room for an edge circle.
            if (HWO > GSJT) { return 0d; }

            GSM mainCurveNormalPlaneToUse = HasProtuberanceBlade ? AssumedProtuberanceInvoluteNormal : MainBladeNormalWide;

            double lowerLimitForMainCurve = TSJT;

            // With protuberance the main curve is limited to heights above ASGT - VPV. In either
            // case it never goes below the base radius DGTT.
            if (HasProtuberanceBlade) { lowerLimitForMainCurve = ASGT - VPV; }
            if (lowerLimitForMainCurve < DGTT) { lowerLimitForMainCurve = DGTT; }

            GSM mainCurve = mainCurveNormalPlaneToUse.VJ(new DoubleRange(Math.Min(mainCurveNormalPlaneToUse.TRange.Max, ASGT), lowerLimitForMainCurve), false);

            double toothHeight = ASGT - TSJT;
            // A radius equal to the whole tooth height is passed to NHE.FA. Without protuberance
            // the resulting circle's UQ is the answer directly.
            IZM edge = NHE.FA(TipEllipseNormalWide, mainCurve, toothHeight);
            if (GSM.XC(edge, null)) { return 0d; }

            if (!HasProtuberanceBlade)
            {
                return edge.UQ;
            }
            DoubleRange rangeOfRadius = new DoubleRange(PIU, edge.UQ);

            // With protuberance, the radius is searched between PIU and that UQ. The residual is
            // zero when the fitted circle's JQ lies exactly UQ away from
            // AssumedMainBladeReferencePoint. A NaN result falls back to the unconstrained UQ.
            IRN solver = new IRN(new CRN((radius, args) =>
            {
                IZM circle = NHE.FA(TipEllipseNormalWide, mainCurve, radius);
                double residual = HZP.DT(circle.JQ, AssumedMainBladeReferencePoint) - circle.UQ;
                return residual;
            }), rangeOfRadius, 1e-10, NIU);
            double result = solver.FU();

            if (double.IsNaN(result)) { return edge.UQ; }
            return result;
        }

        private IZM CreateEdgeCircleWithProtuberance(string key)
        {
            IZM edge = EdgeShapeNormalSmallWithProtuberance;

            if (GSM.XC(edge, null))
            {
                return null;
            }

            // The circle is extended to 2·Math.PI so it can cross the main blade, then trimmed at
            // the first crossing.
            DoubleRange range = new DoubleRange(3d * Math.PI / 2d - edge.CQ.UKVT, Math.PI * 2d);
            IZM arc = NHE.DA(edge.JQ, edge.UQ, range);
            GSM mainBlade = MainBladeForIntersection;
            List<GRN> intersections = mainBlade.SQ(arc);
            if (intersections.Count != 0)
            {
                // The arc keeps its original start and is cut at the angle HZP.MT gives for the
                // first crossing point about the centre. With no crossing, the full extended arc
                // is returned.
                IZM trimmed = NHE.DA(edge.JQ, edge.UQ, new DoubleRange(3d * Math.PI / 2d - edge.CQ.IFIT, 3d * Math.PI / 2d - HZP.MT(intersections[0].QT, arc.JQ)));
                return trimmed;
            }
            return arc;
        }

        private GSM CreateMainBladeForIntersection(string key)
        {
            // The main blade from the larger of DGTT and TSJT up to ASGT, which is the range the
            // edge circle is crossed against.
            return MainBladeNormalWide.VJ(new DoubleRange(Math.Max(DGTT, TSJT), ASGT), false);
        }

        private double ComputeMaximumProtuberanceHeight(string key)
        {
            if (!MSJT) { return double.NaN; }

            IZM tipArc = EdgeCircleWithProtuberance;
            GSM protCurveLHSCutter = MainBladeNormalWide.VJ(new DoubleRange(DGTT, ASGT), false);

            // TipArcAngleResidual is searched along the main blade from DGTT to ASGT, with the arc
            // and blade passed as arguments in that order. CM is set to false before solving, and
            // Trace.Assert fires on a NaN parameter.
            IRN solver = new IRN(new CRN(TipArcAngleResidual), protCurveLHSCutter.TRange, 1e-09, 1e-09, new object[] { tipArc, protCurveLHSCutter });
            solver.CM = false;
            double parameter = solver.FU();
            Trace.Assert(!double.IsNaN(parameter), "Unable to calculate Maximum Protuberance Height.");

            double radius = protCurveLHSCutter.VQ(parameter).XEY;
            // The height is measured from the tip down to the blade radius found, but never below
            // the root. For example, ASGT = 50, a radius of 48.7 and TSJT = 45 give 1.3.
            return ASGT - Math.Max(radius, TSJT);
        }

        private double ComputeDefaultEdgeHeight(string key)
        {
            if (IgnoresEdgeRadius)
            {
                // A sharp edge gets 5% of the tooth height: 7 × 0.05 = 0.35 for ASGT = 52 and TSJT
                // = 45.
                return (ASGT - TSJT) * 0.05;
            }
            if (GSM.XC(EdgeCircleWithProtuberance, null))
            {
                return 0d;
            }
            return JBJT.Denormalised(0.25);
        }

        private GSM CreateProtuberanceBladeTransverseRaw(string key)
        {
            if (!IsSpur)
            {
                GSM blade = LPM.KT(ProtuberanceBladeNormal, this.MBO, ZNJT).UT();
                return blade;
            }
            return ProtuberanceBladeNormal;
        }

        private GSM CreateProtuberanceBladeTransverse(string key)
        {
            GSM blade = ProtuberanceBladeTransverseRaw.ED(curve => WTE.PT());
            return blade;
        }

        private QTE CreateProtuberanceBladeNormal(string key)
        {
            // The protuberance blade is a straight line from where the main blade stops to where
            // the edge ends.
            return QTE.MN(MainBladeEndPoint, EdgeEndPoint);
        }

        private MTM CreateMainBladeGear()
        {
            MTM gear = new MTM
            {
                RBO = BNL.SYO,
                UBO = BNL.UBO,
                JBO = BNL.JBO,
                XNV = OverridableBase<double>.TGUG(BNL.AEJT.WTXT.ROXT),
                MBO = Math.Abs(BNL.MBO),
                HWO = BNL.HWO,
                EBO = BNL.VKJT == Hand.Left,
                QBO = InternalExternalType.External
            };
            return gear;
        }

        private MTM CreateSemiToppingGear()
        {
            return BuildSemiToppingGear(BNL.VPJT, BNL.LPJT, double.NaN);
        }

        private UZP ComputeSemiToppingIntersection(string key)
        {
            // The semi-topping blade is searched between the main blade end radius and its own
            // start radius. The main blade is searched between its end radius and FPJT. UZP.COA is
            // returned for an invalid range, a semi-topping range shorter than 1e-09, or no
            // crossing, and callers test coordinates for NaN.
            DoubleRange range = new DoubleRange(MainBladeEndRadius, SemiToppingStartRadius);
            DoubleRange semiToppingRange = SemiToppingInvolute.TRange.IntersectionExact(range);
            if (!semiToppingRange.IsValid)
            {
                return UZP.COA;
            }
            if (XBP.NG(semiToppingRange.Spread, 1e-09))
            {
                return UZP.COA;
            }
            GSM semiToppingBlade = SemiToppingInvolute.VJ(semiToppingRange, false);
            DoubleRange mainRange = NWJT.TRange.IntersectionExact(new DoubleRange(MainBladeEndRadius, BNL.FPJT));
            if (!mainRange.IsValid)
            {
                return UZP.COA;
            }
            GSM mainBlade = NWJT.VJ(mainRange, false);
            List<GRN> intersections = mainBlade.SQ(semiToppingBlade);
            // With no crossing, a main blade whose ER second coordinate equals half VPJT within
            // 1e-10 already ends at the semi-topping diameter, and that end point is used.
            bool endsAtSemiToppingDiameter = XBP.WG(BNL.VPJT * 0.5, mainBlade.ER.ROA, 1e-10);
            if (intersections.Count == 0 & endsAtSemiToppingDiameter)
            {
                return mainBlade.ER;
            }
            if (intersections.Count == 0)
            {
                return UZP.COA;
            }
            return intersections.FirstOrDefault().QT;
        }

        private YHE CreateSemiToppingInvolute(string key)
        {
            return CGM.WD(SemiToppingGear, SemiToppingGear.XNV);
        }

        private LPM CreateSemiToppingHelicoid(string key)
        {
            return LPM.RT((ETE)SemiToppingInvolute, CGM.YG(this), ZNJT);
        }

        private GSM CreateSemiToppingBladeTransverse(string key)
        {
            if (double.IsNaN(SemiToppingStartRadius))
            {
                return null;
            }
            // The blade runs from its start radius to the RZJT radius. When that span is under
            // 1e-14, it is rebuilt from the semi-topping base radius up to the smaller of the
            // span's end and the involute's range maximum. Null is returned if that is still
            // shorter than 1e-09.
            DoubleRange range = new DoubleRange(SemiToppingBladeStartPoint.XEY, RZJT.XEY);
            if (XBP.NG(range.Spread, 1e-14))
            {
                double end = Math.Min(range.Max, SemiToppingInvolute.TRange.Max);
                DoubleRange shortRange = new DoubleRange(SemiToppingBaseRadius, end);
                if (XBP.NG(shortRange.Spread, 1e-09))
                {
                    return null;
                }
                return SemiToppingInvolute.VJ(new DoubleRange(SemiToppingBaseRadius, end), false);
            }
            return SemiToppingInvolute.VJ(range, false);
        }

        private GSM CreateSemiToppingBladeNormal(string key)
        {
            if (GSM.XC(SemiToppingBladeTransverse, null))
            {
                return null;
            }
            if (!IsSpur)
            {
                ETE blade = (ETE)SemiToppingBladeTransverse;
                // The helicoid uses the semi-topping gear's own helix MBO and half of its CGM.RT
                // as radius, not the main blade's ZNJT.
                return LPM.RT(blade, SemiToppingGear.MBO, CGM.RT(SemiToppingGear) / 2d).MT();
            }
            return SemiToppingBladeTransverse;
        }

        private UZP ComputeTipEdgePoint(string key)
        {
            switch (BNL.IPJT)
            {
                case ShaperEdgeTypes.SingleCircle:
                    // Single circle: a spur shaper uses EdgeStartPoint, and a helical one uses the
                    // ER of the edge helicoid's UT().
                    if (IsSpur)
                    {
                        return EdgeStartPoint;
                    }
                    return EdgeShapeHelicoid.UT().ER;
                case ShaperEdgeTypes.CatmullRomSpline:
                    // Spline: half the tip thickness UUJT, as an arc over the tip radius, gives
                    // the angle passed with TipPoint to HZP.PT. A helical shaper first divides
                    // UUJT by the cosine of CGM.NG at the tip diameter. For example, UUJT = 2 and
                    // ASGT = 50 give -0.02 rad.
                    double thickness = IsSpur ? UUJT : UUJT / Math.Cos(CGM.NG(CBJT, HWO));
                    double angle = -0.5 * thickness / ASGT;
                    return HZP.PT(TipPoint, angle);
                default:
                    throw JMV.EG(BNL.IPJT);
            }
        }

        private GSM CreateRootCircleNormal()
        {
            if (!IsSpur)
            {
                // For a helical shaper the transverse root arc goes through LPM.RT with MBO and
                // ZNJT and its MT is returned; for a spur shaper it is used as is.
                GSM curve = LPM.RT(RootCircleTransverse, this.MBO, ZNJT).MT();
                return curve;
            }
            return RootCircleTransverse;
        }

        private GSM CreateFilletTransverse()
        {
            if (IgnoresEdgeRadius)
            {
                return null;
            }
            // Single circle uses the transverse edge circle and spline uses the transverse
            // Catmull-Rom edge, each passed through KK. Null for a sharp edge.
            GSM fillet = BNL.IPJT == ShaperEdgeTypes.SingleCircle ? EdgeCircleTransverseCurve.KK() : CatmullRomEdgeTransverse.KK();
            double filletStartAngle = fillet.LQ(fillet.TRange.Min).PXET;
            double bladeEndAngle = HasProtuberanceBlade ? ProtuberanceBladeTransverse.LQ(ProtuberanceBladeTransverse.TRange.Max).PXET : MainBladeTransverse.LQ(MainBladeTransverse.TRange.Max).PXET;
            // When the fillet starts at a tangent angle above the blade end's by more than 1e-10 /
            // ZNJT (2e-12 for ZNJT = 50), an XTE.PN piece is put in front to close the angle gap.
            if (filletStartAngle - bladeEndAngle > 1e-10 / ZNJT)
            {
                fillet = new HHE(new GSM[] { XTE.PN(fillet.ER, bladeEndAngle, filletStartAngle), fillet });
            }
            return fillet;
        }

        private GSM CreateFilletNormal()
        {
            if (IgnoresEdgeRadius)
            {
                return null;
            }
            switch (BNL.IPJT)
            {
                case ShaperEdgeTypes.SingleCircle:
                    if (GSM.XC(EdgeShapeNormal, null))
                    {
                        return null;
                    }
                    // Single circle gives EdgeShapeNormal through KK, or null when absent; spline
                    // gives the normal Catmull-Rom edge through KK.
                    return EdgeShapeNormal.KK();
                case ShaperEdgeTypes.CatmullRomSpline:
                    return CatmullRomEdgeNormal.KK();
                default:
                    throw JMV.EG(BNL.IPJT);
            }
        }

        private CSM CreateCatmullRomEdgeNormal()
        {
            // The spline built from the design's tip and blade control distances MIJT and EIJT.
            // KPJT, ONV and the fillet curves all read this one.
            return VZJT(BNL.MIJT, BNL.EIJT);
        }

        private GSM CreateCatmullRomEdgeTransverse()
        {
            // A helical edge goes through LPM.KT and UT(), and either form is then passed through
            // ED with WTE.PT().
            GSM edge = IsSpur ? CatmullRomEdgeNormal : LPM.KT(CatmullRomEdgeNormal, MBO, ZNJT).UT();
            return edge.ED(curve => WTE.PT());
        }

        private UZP ComputeProtuberancePoint(string key)
        {
            // The point ONV uses for the protuberance dimension. A sharp edge uses EdgeStartPoint,
            // a spline uses the point of greatest offset beyond the main blade, and a single
            // circle uses the small edge circle's JR.
            if (IgnoresEdgeRadius)
            {
                return EdgeStartPoint;
            }
            if (BNL.IPJT == ShaperEdgeTypes.CatmullRomSpline)
            {
                GSM mainBlade = MainBladeNormalWide.VJ(new DoubleRange(MainBladeEndRadius, ASGT), false);
                HRN distance = GreatestOffset(mainBlade, CatmullRomEdgeNormal);
                return distance.QT;
            }
            return EdgeShapeNormalSmall.JR;
        }

        private double ComputeMaximumBladeControlDistance(string key)
        {
            // Searches blade control distances from 0 to 10·UBO with tolerance NIU; a NaN result
            // becomes 0.
            IRN solver = new IRN(new CRN(BladeControlDistanceResidual), new DoubleRange(0d, 10d * UBO), NIU, NIU);
            double result = solver.FU();
            if (double.IsNaN(result))
            {
                return 0d;
            }
            return result;
        }

        private double ComputeMaximumTipControlDistance(string key)
        {
            // Searches tip control distances from 0 to 20·UBO with CM set to false; a NaN result
            // becomes 0.
            IRN solver = new IRN(new CRN(TipControlDistanceResidual), new DoubleRange(0d, 20d * UBO), 1e-09, 1e-09);
            solver.CM = false;
            double result = solver.FU();
            if (double.IsNaN(result))
            {
                return 0d;
            }
            return result;
        }

        /// <summary>
        /// With SYO = 30 the angle is 2·Math.PI / 30 ≈ 0.2094 rad.
        /// </summary>
        private BBP CreateToNextRightCuttingSurface()
        {
            // The next cutting surface is one tooth pitch away: 2·Math.PI divided by the tooth
            // count.
            return BBP.TEUG(2d * Math.PI / BNL.SYO);
        }
    }
}
