/*
 * Describes a form grinding wheel whose right-hand cutting edge shape is a CEN held in YAU and
 * assigned through PNJT. YGO and ReadAdditionalXml persist that shape under the element name
 * "RightHandCuttingEdgeShape", and AOO compares it. ENV caps the radius OXV and takes KPV, UBO and
 * JBO from its arguments. ONJT then builds a Proflare profile from the gear, the radius and KPV,
 * and returns a copy of the wheel whose lazily cached INJT design holds that profile.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Form Grinding Wheel")]
    public sealed class SYD : IYD
    {
        #region Construction

        /// <summary>
        /// Backing field for PNJT; writes through the PNJT setter also reset its TSDG and JPUG
        /// members and raise OnChanged.
        /// </summary>
        private CEN YAU;

        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        public SYD() 
        {
            // Assigned through the setter so the fresh shape gets the same TSDG and JPUG values as
            // any later one.
            PNJT = new CEN();
        }
        public SYD(SYD P)
            : base(P)
        {
            // YKU is the only field this body copies; the cutting edge shape is not assigned here.
            YKU = P.YKU;
        }
        #endregion

        private static readonly TranslatableString0Parameters VFU = "Formed Wheel Grinder";
        /// <summary>
        /// Writes the base data first, and writes the shape only when one is set, under the element
        /// name ReadAdditionalXml looks for.
        /// </summary>
        protected override void YGO(XmlElement P)
        {
            base.YGO(P);
            if (PNJT == null)
                return;
            PNJT.MT(P, "RightHandCuttingEdgeShape", null);
        }
        public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            System.Xml.XmlElement elem;
            base.ReadAdditionalXml(element, progress);
            // Both branches go through the PNJT setter, so after a read the shape is never null
            // even if the element is absent.
            if (element.LT("RightHandCuttingEdgeShape", out elem))
                PNJT = new CEN(elem);
            else
                PNJT = new CEN();
        }
        /// <summary>
        /// Equal only if the base matches, P is an SYD, and the shapes agree: VMN.P when this shape
        /// is set, otherwise only when the other shape is null too.
        /// </summary>
        public override bool AOO(XTW<YGW> P)
        {
            if (!(base.AOO(P)))
                return false;
            SYD TT = P as SYD;
            if (TT == null)
                return false;
            if (PNJT != null)
                return VMN.P(PNJT, TT.PNJT);
            return (TT.PNJT == null);
        }
        public override TranslatableString0Parameters JNV
        {
            get { return VFU; }
        }
        #region Properties

        [BJV("Radius")]
        private Double YKU = 0.1;
        /// <summary>
        /// The setter throws only for negative values, so 0 is stored, and every accepted value
        /// raises OnChanged.
        /// </summary>
        [SFL("Radius", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Distance)]
        public Double OXV
        {
            get { return YKU; }
            set
            {
                if (value < 0)
                    throw new InvalidOperationException("Radius must be greater than 0. ");
                YKU = value;
                OnChanged();
            }
        }

        #endregion

        /// <summary>
        /// Extends the base list with QNV, UBO and JBO as expressions rather than values.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                    yield return property;
                yield return () => QNV;
                yield return () => UBO;
                yield return () => JBO;
            }
        }
        /// <summary>
        /// FPV, MNV and UNV all return the same cached INJT object.
        /// </summary>
        public override XBD FPV
        {
            get { return INJT; }
        }
        public override XBD MNV
        {
            get { return INJT; }
        }
        public override XBD UNV
        {
            get { return INJT; }
        }
        /// <summary>
        /// Created on first read and kept in Cache under "NominalCutterDesign", so later reads
        /// return the same ABD while that entry exists.
        /// </summary>
        public ABD INJT
        {
            get
            {
                ABD v;
                if (!Cache.FT("NominalCutterDesign", out v))
                    Cache["NominalCutterDesign"] = v = new ABD(this);
                return v;
            }
        }
        public override IUN[] TNV
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        public override void GNV()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always false; any assignment throws, so callers must not set it.
        /// </summary>
        [SFL("Has Tolerances?")]
        public override Boolean QNV
        {
            get { return false; }
            set { throw new NotSupportedException("Tolerances not supported on form wheel grinder."); }
        }
        public CEN PNJT
        {
            get
            {
                return this.YAU;
            }
            // value must not be null, because it is dereferenced right after being stored.
            set
            {
                this.YAU = value;
                this.YAU.TSDG = (GFV)SCV.SD;
                this.YAU.JPUG = (GFV)SCV.SD;
                OnChanged();
            }
        }
        [SFL("Right Hand Cutting Edge Shape")]
        public KVP NNJT
        {
            get { return new KVP(PNJT, false, false, true); }
            // A null KVP, or one whose KWDG is null, is ignored and leaves the shape unchanged.
            set { if (value != null && value.KWDG != null) PNJT = value.KWDG; }
        }
        protected override void updateStatus(HAL status)
        {
            status.P(this, x => x.OXV).VT(0, 0);
        }
        /// <summary>
        /// The cap is |0.49 * P.HWO| * 0.8 when CGM.PG(P) holds, else 8. For example, HWO = -5
        /// gives 1.96, so a radius of 3 drops to 1.96 and 0.1 stays. The radius is only ever
        /// lowered here.
        /// </summary>
        public override void ENV(KGM P, EZD TT, XWD GT, SBD DT, FWD UT = null)
        {
            double relativeLimit = CGM.PG(P) ? Math.Abs(0.49 * P.HWO) :
                10;
            double eLimit = 0.8 * relativeLimit;
            OXV = Math.Min(eLimit, OXV);
            // The wheel's edge rounds the gear's root as the design's cutter does (GT.GT, as the worm's).
            KPV = GT.GT;
            // It grinds the gear's module and pressure angle, as the grinding worm takes them.
            UBO = P.UBO;
            JBO = P.JBO;
        }
        protected override Boolean FNV(FZD P, bool TT, string GT, HAL DT)
        {
            return true;
        }

        /// <summary>
        /// Compute the nominal cutter design that will be the result.
        /// </summary>
        /// <returns>A copy of this grinder holding the nominal cutter design.</returns>
        public SYD ONJT(FZD P, double TT, double GT)
        {
            Proflare TXT = new Proflare(CGM.LG(P));
            double rightRadius = Math.PI / 2;
            double leftRadius = rightRadius - TXT.RackHeight;
            double modVal = CGM.NT(P, OverridableBase<double>.TGUG(P.AEJT.WTXT.ROXT));

            if (CGM.PG(P))
            {
                modVal = TXT.RackHeight - modVal;
            }

            YHE rightCuttingEdge = new YHE(Math.Abs(CGM.DT((EYM)P) / 2), rightRadius - modVal);
            // The sign of TT is dropped, so only its magnitude places the cut.
            double X = Math.Abs(TT);
            double leftMost = (CGM.PG(P)) ? Math.Abs(CGM.DT((EYM)P) / 2) : rightCuttingEdge.TRange.Max;
            // For the internal case (CGM.PG(P), the same flag stored in TXT.IsInternal), modVal is
            // RackHeight - modVal. With RackHeight 0.3 and modVal 0.1, the edge's second argument
            // is π/2 - 0.2. The JNP endpoint order also flips with that flag.
            JNP leftCutEdgeHand = (CGM.PG(P)) ? new JNP(rightRadius, rightCuttingEdge.VQ(X).PXET, false) : new JNP(rightCuttingEdge.VQ(X).PXET, leftRadius, false);
            ETE left = new IZM(UZP.KOA, X, leftCutEdgeHand);

            var right = (ETE)rightCuttingEdge.VJ(new DoubleRange(X, leftMost));

            if (CGM.PG(P))
            {
                left = left.KK();
            }
            else
            {
                right = (ETE)right.KK();
            }
            //Compute intersections.
            IZM theIntersection = NHE.FA(right, left, KPV);

            // When UQ.VG(KPV, 1e-9) holds, left is dropped. Otherwise Single requires RD to yield
            // exactly one value at the intersection's axis, else it throws.
            if (theIntersection.UQ.VG(KPV, 0.000000001))
            {
                left = null;
            }
            else
            {
                var axis = theIntersection.JR.PXET;
                left = (ETE)left.VJ(new DoubleRange(left.RD(axis).Single(), left.TRange.Max));
            }

            var indexPoint = theIntersection.ER.XEY;
            // The start is clamped so it never lies below DT / 2; an internal gear's runs from the base circle to the index point.
            var newRightCuttingEdgeGeom = rightCuttingEdge.VJ(CGM.PG(P) ? new DoubleRange(leftMost, indexPoint) : new DoubleRange(Math.Max(indexPoint, CGM.DT((EYM)P) / 2), leftMost));

            if (CGM.PG(P))
            {
                // The chamfer is built only for the internal case when this test holds. The tip
                // point is (X + OXV) * tan(3 * RackHeight): X = 1, OXV = 0.1 and RackHeight = 0.1
                // give about 0.340.
                if (leftRadius.VG(newRightCuttingEdgeGeom.ER.PXET, 0.000000001))
                {
                    double leftBottom = 0;

                    QTE rightIntercept = QTE.MN(new UZP(newRightCuttingEdgeGeom.ER.QOA, leftBottom), newRightCuttingEdgeGeom.ER);

                    double bottomChamferPressureAngle = TXT.RackHeight * 3;
                    double leftIntercept = (X + OXV - leftBottom) * Math.Tan(bottomChamferPressureAngle);

                    TXT.TipCircle = QTE.MN(new UZP(leftIntercept, leftBottom), ((GSM)rightIntercept).ER);
                    TXT.ChamferProfile = rightIntercept;
                }
            }

            TXT.MainProfile = (CGM.PG(P)) ? newRightCuttingEdgeGeom : newRightCuttingEdgeGeom.KK();

            // Covers the span between indexPoint and DT / 2 that the clamp above removes from the
            // main profile.
            if (!CGM.PG(P) && CGM.DT((EYM)P) / 2 > indexPoint)
            {
                TXT.TransitionLine = QTE.MN(rightCuttingEdge.VQ(CGM.DT((EYM)P) / 2), rightCuttingEdge.VQ(indexPoint));
            }

            //Take over what the gear set needs.
            GSM leftF = !GSM.XC(left, null) ? (GSM)new HHE(theIntersection, left) : theIntersection;
            TXT.FilletProfile = (CGM.PG(P)) ? leftF.KK() : leftF;
            TXT.IsInternal = CGM.PG(P);
            // This local shadows the PNJT property. The result goes to this copy, and this grinder
            // is left unchanged.
            var PNJT = new SYD(this);
            PNJT.JBO = CGM.QU(P, rightCuttingEdge.CI(Math.Abs(GT)));
            PNJT.INJT.TWJT = TXT;
            return PNJT;
        }
    }
}
