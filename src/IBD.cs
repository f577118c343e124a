/*
 * Models a hob tooth shape whose edge is either an arc or a Catmull-Rom spline, as chosen by
 * BNL.DIJT. Most overrides check that choice and fall back to the base class for arcs. For a
 * spline, KWJT builds the edge from four points: a tip control point, PNV(), BVJT() and a blade
 * control point. The tip point is offset sideways from BVJT() by BNL.MIJT, and the blade point is
 * offset from PNV() along a rotated direction by BNL.EIJT. GWJT and UWJT vary one control distance
 * while the other stays fixed, and WNV uses the results to check both distances.
 */
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// Arc edges are handled by RBD. This class adds the spline edge and its control distances.
    /// </summary>
    [Description("Cylindrical Gear Hob Shape")]
    public sealed class IBD : RBD
    {
        #region Exception Messages
        /// <summary>
        /// Reported by WNV when NPV is set and BNL.MIJT is NaN. WNV then returns true.
        /// </summary>
        private static readonly TranslatableString0Parameters TipControlDistanceInvalidMessage = @"Tip Control Distance cannot be determined for the specified Protuberance. Please try either increasing the Protuberance or reducing the Blade Control Distance.";

        /// <summary>
        /// Reported when NPV is clear and BNL.MIJT is zero or negative. The check goes on
        /// afterwards.
        /// </summary>
        private static readonly TranslatableString0Parameters TipControlDistanceInvalidMessage2 = @"Tip control distance must be greater than zero, or Arc Edge Type must be used.";

        /// <summary>
        /// Reported for any spline edge whose BNL.EIJT is zero or negative.
        /// </summary>
        private static readonly TranslatableString0Parameters BladeControlDistanceInvalidMessage = @"Blade control distance must be greater than zero, or Arc Edge Type must be used.";
        #endregion

        #region Constructor
        public IBD(VYD P) : base(P)
        {
        }

        public IBD(IBD P)
            : base(P)
        {
            // All six values are copied before CTV() runs, so CTV sees the copied state and not
            // defaults.
            SDL = P.SDL;
            GVJT = P.GVJT;
            LPV = P.LPV;
            IIJT = P.IIJT;
            VPV = P.VPV;
            KPV = P.KPV;
            CTV();
        }
        #endregion
        #region Properties from DesignData

        [ExpandableProperty("Design")]
        [Browsable(false)]
        public new VYD BNL
        {
            // This is a plain cast, so a base BNL of another type throws InvalidCastException.
            get { return (VYD)base.BNL; }
        }
        #endregion
        #region Design Parameters

        [SFL("Maximum Blade Control Distance", MeasurementType.Distance)]
        public double GWJT
        {
            get
            {
                // The value is stored in YCUT under the same key that YCUT.FT is asked for.
                if (!YCUT.FT("MaximumBladeControlDistance", out double result))
                {
                    // IRN searches blade control distances from 0 to 10·UBO with tolerance 1e-08,
                    // using SplineStartHeight with BNL.MIJT held fixed.
                    result = new IRN(SplineStartHeight, new DoubleRange(0, 10 * UBO), 1e-08, 1e-08).FU();
                    ((MGV<string, object>)YCUT)["MaximumBladeControlDistance"] = result;
                }

                return result;
            }
        }

        // The maximum material shape of the hob with the tip and blade control distances P and TT.
        public IBD GetMaximumMaterialDesign(double P, double TT) => BNL.WithControlDistances(P, TT).MaxHobDesign;

        // The protuberance a shape of the hob actually produces.
        public double GetProtuberance(IBD P) => P.DVJT;

        /// <summary>
        /// Builds the spline with the current tip distance and a candidate blade distance. Returns
        /// the ROA of its point at TRange.Min. The args are ignored.
        /// </summary>
        private double SplineStartHeight(double bladeControlDistance, params object[] args)
        {
            CSM spline = KWJT(BNL.MIJT, bladeControlDistance);
            UZP startPoint = spline.YQ(spline.TRange.Min);
            double height = startPoint.ROA;
            return height;
        }

        [SFL("Maximum Tip Control Distance for Zero Protuberance", MeasurementType.Distance)]
        public double UWJT
        {
            get
            {
                // This is cached under its own key, like GWJT.
                if (!YCUT.FT("MaximumTipControlDistance", out double result))
                {
                    // The search covers tip distances from 0 to 20·UBO with tolerance MIU and CM
                    // set to false.
                    result = new IRN(SplineEndOffset, new DoubleRange(0, 20 * UBO), MIU, MIU) { CM = false }.FU();
                    // A NaN result is stored as 0, so the cached value and WNV's comparison stay
                    // finite.
                    if (double.IsNaN(result))
                    {
                        result = 0;
                    }

                    ((MGV<string, object>)YCUT)["MaximumTipControlDistance"] = result;
                }

                return result;
            }
        }

        /// <summary>
        /// Uses the candidate tip distance with the current BNL.EIJT. Turns the end point at
        /// TRange.Max through -JBO with HZP.PT, then reads its QOA.
        /// </summary>
        private double SplineEndOffset(double tipControlDistance, params object[] args)
        {
            CSM spline = KWJT(tipControlDistance, BNL.EIJT);
            UZP endPoint = spline.YQ(spline.TRange.Max);
            double offset = HZP.PT(endPoint, -JBO).QOA;
            return offset;
        }
        #endregion
        #region Tooth Geometry
        #region Design Parameters
        [SFL("Edge Height", MeasurementType.Distance)]
        public override double ANV
        {
            get
            {
                // A spline edge takes its height straight from the design (BNL.XPV) rather than
                // from the base geometry.
                if (BNL.DIJT == HobEdgeTypes.CatmullRomSpline)
                {
                    return BNL.XPV;
                }
                else
                {
                    return base.ANV;
                }
            }
        }

        [Category("Edge Design Parameters")]
        [SFL("Protuberance Pressure Angle", "&alpha;<sub>10</sub>", MeasurementType.Angle)]
        [Description("This is the angle of the protuberance from the vertical.")]
        public override double IPV
        {
            get
            {
                // A spline edge reads the angle from the design, not from the base calculation.
                if (BNL.DIJT == HobEdgeTypes.CatmullRomSpline)
                {
                    return BNL.IPV;
                }
                else
                {
                    return base.IPV;
                }
            }
        }

        [SFL("Protuberance Length", MeasurementType.Distance)]
        public override double INV
        {
            get
            {
                // Without NPV there is no protuberance, so every edge type returns 0.
                if (!NPV)
                {
                    return 0;
                }

                // With a spline edge, the protuberance length is the height from VPV down to the
                // edge height ANV, taken along the protuberance angle. For example, a gap of 1 at
                // an IPV of 0.1 rad gives about 1.005.
                return BNL.DIJT == HobEdgeTypes.Arc ? base.INV : (VPV - ANV) / Math.Cos(IPV);
            }
        }

        /// <summary>
        /// Keeps BVJT()'s ROA and shifts its QOA by the distance. For example, BVJT() = (2, 3) with
        /// distance 0.5 gives (2.5, 3).
        /// </summary>
        private UZP TipControlPoint(double tipControlDistance) => new UZP(BVJT().QOA + tipControlDistance, BVJT().ROA);

        /// <summary>
        /// Turns the vertical offset (0, distance) through JBO, or through KVJT when NPV is set.
        /// The result and PNV() then go to UZP.FUCT.
        /// </summary>
        private UZP BladeControlPoint(double bladeControlDistance)
        {
            double angle = JBO;
            if (NPV)
            {
                angle = KVJT;
            }
            UZP offset = new UZP(0, bladeControlDistance);
            offset = HZP.PT(offset, angle);
            UZP point = UZP.FUCT(PNV(), offset);
            return point;
        }

        /// <summary>
        /// These two read the distances from BNL. ONV uses them to place its markers.
        /// </summary>
        private UZP CurrentTipControlPoint => TipControlPoint(BNL.MIJT);

        private UZP CurrentBladeControlPoint => BladeControlPoint(BNL.EIJT);
        #endregion
        #region Edge Geometry

        /// <summary>
        /// P is the tip control distance and TT is the blade control distance. The point order is
        /// tip control, PNV(), BVJT(), blade control. Both searches call this with one distance
        /// varied.
        /// </summary>
        public CSM KWJT(double P, double TT)
        {
            UZP tipControl = TipControlPoint(P);
            UZP edgeEnd = PNV();
            UZP edgeStart = BVJT();
            UZP bladeControl = BladeControlPoint(TT);
            CSM spline = new CSM(tipControl, edgeEnd, edgeStart, bladeControl);
            return spline;
        }

        /// <summary>
        /// A new CSM is built on each read, so it always follows the current BNL values.
        /// </summary>
        private CSM EdgeSpline => KWJT(BNL.MIJT, BNL.EIJT);

        protected override UZP PNV()
        {
            if (BNL.DIJT == HobEdgeTypes.CatmullRomSpline)
            {
                // DJUG is applied to YVJT() with minus half of BNL.RPV and 0. For example, RPV = 2
                // passes -1. The blade control point and the spline both depend on this point.
                UZP point = YVJT().DJUG(-BNL.RPV * 0.5, 0);
                return point;
            }
            else
            {
                return base.PNV();
            }
        }

        public override double NNV
        {
            get
            {
                switch (BNL.DIJT)
                {
                    case HobEdgeTypes.Arc:
                        return base.NNV;
                    case HobEdgeTypes.CatmullRomSpline:
                        // A spline edge gives 1. Any edge type other than Arc or spline gives NaN.
                        return 1;
                    default:
                        return double.NaN;
                }
            }
        }
        #endregion

        public override TBM ONV(params string[] P)
        {
            TBM drawing = base.ONV(P);
            if (BNL.DIJT == HobEdgeTypes.CatmullRomSpline && P.Contains("Control Points"))
            {
                // Markers take 0.2 of this value, which is TUL·0.01. For example, TUL = 100 gives
                // markers of 1.
                double markerSize = TUL * 0.05;
                DYM tipFill = new LBM(Color.Red, 1);
                PYM tipPen = new PYM(Color.Red, 1);
                // The custom pattern is 4 on and 4 off, so the helper lines show dashed.
                PYM tipDashPen = new PYM(Color.Red, 1) { FT = new List<TYM> { new TYM(4, 4) }, CT = DashStyle.Custom };
                DYM bladeFill = new LBM(Color.Green, 1);
                PYM bladePen = new PYM(Color.Green, 1);
                PYM bladeDashPen = new PYM(Color.Green, 1) { FT = new List<TYM> { new TYM(4, 4) }, CT = DashStyle.Custom };

                {
                    // Control points are built in profile coordinates and then passed through
                    // HZP.PT with Math.PI, the same way as the drawn profile, so that both line up.
                    UZP tipPoint = HZP.PT(CurrentTipControlPoint, Math.PI);
                    BYM tipMarker = new BYM(tipPoint, markerSize * 0.2) { EU = { DT = tipPen, UT = tipFill, MT = Geometry.TwoD.DrawAction.Fill } };
                    drawing.EM(tipMarker);

                    // The tip marker is joined to BVJT(), the edge point it is offset from.
                    NBM tipLine = new NBM(tipPoint, HZP.PT(BVJT(), Math.PI)) { EU = { DT = tipDashPen } };
                    drawing.EM(tipLine);
                }

                {
                    UZP bladePoint = HZP.PT(CurrentBladeControlPoint, Math.PI);
                    BYM bladeMarker = new BYM(bladePoint, markerSize * 0.2) { EU = { DT = bladePen, UT = bladeFill, MT = Geometry.TwoD.DrawAction.Fill } };
                    drawing.EM(bladeMarker);

                    // The blade marker is joined to PNV(), the point it is offset from.
                    NBM bladeLine = new NBM(bladePoint, HZP.PT(PNV(), Math.PI)) { EU = { DT = bladeDashPen } };
                    drawing.EM(bladeLine);
                }
            }
            return drawing;
        }

        /// <summary>
        /// For a spline, the AT checks against GWJT and UWJT and a NaN tip distance return true at
        /// once and skip any later checks. The checks for zero or negative distances only report,
        /// then fall through to false.
        /// </summary>
        protected override bool WNV(HAL P)
        {
            if (BNL.DIJT == HobEdgeTypes.CatmullRomSpline)
            {
                if (P.P(this, x => x.BNL.EIJT).AT(x => x.GWJT, 0))
                {
                    return true;
                }

                if (NPV)
                {
                    if (double.IsNaN(BNL.MIJT))
                    {
                        P.ET(TipControlDistanceInvalidMessage);
                        return true;
                    }
                }
                else
                {
                    if (P.P(this, x => x.BNL.MIJT).AT(x => x.UWJT, 0))
                    {
                        return true;
                    }

                    if (BNL.MIJT <= 0)
                    {
                        P.ET(TipControlDistanceInvalidMessage2);
                    }
                }

                if (BNL.EIJT <= 0)
                {
                    P.ET(BladeControlDistanceInvalidMessage);
                }
            }
            else
            {
                return base.WNV(P);
            }
            return false;
        }

        protected override bool VNV(HAL P)
        {
            if (BNL.DIJT == HobEdgeTypes.CatmullRomSpline)
            {
                // For a spline, false comes only when the NT check on VPV against BNL.XPV holds.
                // In every other case the result is true.
                if (P.P(this, x => x.VPV).NT(x => x.BNL.XPV, 0))
                {
                    return false;
                }
            }
            else
            {
                return base.VNV(P);
            }
            return true;
        }

        protected override GSM YNV(FlankSections P)
        {
            // The test is "not Arc" rather than "spline", so any edge type other than Arc with NPV
            // clear gets a straight main profile.
            if (P == FlankSections.MainProfile && BNL.DIJT != HobEdgeTypes.Arc && !NPV)
            {
                double tipHeight = CPJT ? WPV : HUL;
                // Both end points lie on one line. It crosses height 0 at x = 0.5·π·UBO − 0.5·XNV
                // and leans by JBO. For example, UBO = 1, XNV = 0.5 and tan(JBO) = 0.2 give about
                // 1.3208 there. A tip height of 1 then gives x ≈ 1.1208, and a root depth of 1.25
                // gives the point (1.5708, -1.25).
                double tipX = 0.5 * Math.PI * UBO - 0.5 * XNV - tipHeight * Math.Tan(JBO);
                UZP tipPoint = new UZP(tipX, tipHeight);

                double rootDepth = SDL - BNL.XPV;
                double rootX = 0.5 * Math.PI * UBO - 0.5 * XNV + rootDepth * Math.Tan(JBO);
                double rootY = -rootDepth;
                UZP rootPoint = new UZP(rootX, rootY);
                return QTE.MN(rootPoint, tipPoint);
            }
            else
            {
                return base.YNV(P);
            }
        }

        protected override GSM BNV
        {
            get
            {
                if (BNL.DIJT == HobEdgeTypes.CatmullRomSpline)
                {
                    // The spline edge replaces the base edge geometry.
                    return EdgeSpline;
                }
                else
                {
                    return base.BNV;
                }

            }
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // The base list, the non-Arc flag and the four control-point property expressions
                // all go to VUV.AT.
                return VUV.AT(base.invalidReportableProperties,
                    BNL.DIJT != HobEdgeTypes.Arc,
                    () => QVJT,
                    () => RVJT,
                    () => MVJT,
                    () => JVJT);
            }
        }

        /// <summary>
        /// Each call builds a new LZD from this shape and both arguments.
        /// </summary>
        public override HSD QPV(ZZU P, SBD TT) => new LZD(this, P, TT);


        /// <summary>
        /// This returns exactly what YNV gives for the same section, including the straight-line
        /// case.
        /// </summary>
        protected override GSM UOV(FlankSections P)
        {
            return YNV(P);
        }
        #endregion
    }
}
