/*
 * Defines the shared behaviour of editable cutter-profile segments that sit in a linked chain,
 * where each segment reaches its neighbours through KCJT (followed by FindPrevious) and CCJT
 * (followed by FindNext) and wraps a basic curve in FCV. Changing the basic type or cutter
 * section, or removing a segment, ends in onPropertyChanged. That call clears cached report values
 * across the XCJT().ACJT chain, shifts every QYD so the first one lines up with the global curve,
 * and refreshes RYD segments. Protuberance is measured by intersecting a line, built from the
 * XCJT() curve's BFJT angle and YFJT point, with this segment. Setting protuberance hands a
 * function to a neighbouring QYD's CXJT.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Utility.Translation;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// A mutatable curve of commoncurve type
    /// </summary>
    [Description("Mutatable Common")]
    public abstract class MutatableCommonCurve : LWD, IUL, CUL, QUL, RUL
    {
        /// <summary>
        /// Mutate this curve into another cutting curve
        /// </summary>
        public abstract void Mutate();

        [SFL("Radius", MeasurementType.Length)]
        public abstract double Radius { get; set; }

        /// <summary>
        /// Make a new instance 
        /// </summary>
        protected abstract LZM MakeNewInstance(CALLEMEX.Geometry.TwoD.Curves.BasicCurveTypes basicType);

        /// <summary>
        /// Set the radius after toggling the basic type
        /// </summary>
        protected abstract void SetRadiusAfterMutation(UZP shift);

        /// <summary>
        /// Get a new mutatable curve over the same range as this one
        /// </summary>
        public abstract LZM CopyToToolBasic(bool bottomLand);

        /// <summary>
        /// Backing store for CurveCutSection; the constructor fills it directly without raising a
        /// change notification, whereas the CurveCutSection setter does raise one.
        /// </summary>
        [BJV("CutterFlankSection")]
        private CutterFlankSections m_CutterSection;

        protected MutatableCommonCurve(LWD curve, LZM basic, CutterFlankSections section) : base(curve, basic)
        {
            this.m_CutterSection = section;
        }

        /// <summary>
        /// Section trims this list from the front with SkipWhile and from the back with TakeWhile,
        /// so its result depends on both the order here and the numeric values of the enum members.
        /// </summary>
        private static readonly List<CutterFlankSections> ValidSections = new List<CutterFlankSections> {
          CutterFlankSections.TopLand,
          CutterFlankSections.TipFillet,
          CutterFlankSections.ProtuberanceBlade,
          CutterFlankSections.MainProfile,
          CutterFlankSections.SemiTopping,
          CutterFlankSections.BottomLand
        };

        /// <summary>
        /// Added to the status by updateStatus when this segment's curve crosses the YPV boundary.
        /// </summary>
        private static readonly TranslatableString0Parameters CrossesBoundaryMessage = (TranslatableString0Parameters)"This curve crosses the valid boundary.";

        /// <summary>
        /// Exposes the CCJT link typed as QYD, and the as-cast yields null when the next segment is
        /// some other type; the error-level Obsolete attribute makes any compiled use outside
        /// reflection a build error.
        /// </summary>
        [BJV("NextMutatableCurve")]
        [Obsolete("For use by reflection only", true)]
        protected QYD NextMutatableCurve {
          get {
            return this.CCJT as QYD;
          }

          set {
            this.CCJT = value;
          }
        }

        /// <summary>
        /// Only the first child element named Item is read into FCV, and later ones are ignored;
        /// with no Item, FCV keeps its current value.
        /// </summary>
        public void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
          for (XmlNode child = element.FirstChild; child != null; child = child.NextSibling) {
            if (child.Name == "Item") {
              this.FCV = LZM.IQ((XmlElement)child);
              break;
            }
          }

          // Points the next segment's KCJT back at this one, so the chain can be walked backwards
          // again after loading.
          if (this.CCJT != null) {
            this.CCJT.KCJT = (this);
          }
        }

        /// <summary>
        /// Writes FCV under an Item element, the name ReadAdditionalXml looks for; when FCV is null
        /// nothing is written, and a later read then leaves FCV untouched.
        /// </summary>
        public void AddExtraXmlTo(XmlElement newElement, TaskProgress progress, bool forComparison = false, bool isAutoSave = false)
        {
          FCV?.XQ((XmlNode)(newElement), "Item", forComparison);
        }

        /// <summary>
        /// The Split button runs Mutate and the Remove button runs LGL, through InvokeSplit and
        /// InvokeRemove.
        /// </summary>
        [SFL("Split", HideName = true)]
        public AOV SplitInvoker {
          get {
            return new FOV(InvokeSplit, "Divide");
          }
        }

        [SFL("Remove", HideName = true)]
        public AOV RemoveInvoker {
          get {
            return new FOV(InvokeRemove, "Delete");
          }
        }

        /// <summary>
        /// An RYD segment is only emptied, which makes its BasicType Unset. Any other segment is
        /// removed together with an RYD neighbour, preferring KCJT unless that one already has a
        /// basic type, in which case CCJT is taken. Afterwards a nearby QYD is refreshed with LFJT,
        /// using the previous one when it has flank links and the next one otherwise. The direct
        /// RYD casts throw InvalidCastException if the chosen neighbour is a different type.
        /// </summary>
        public void LGL()
        {
          if (this is RYD) {
            this.FCV = (null);
          } else {
            QYD currentCurve = this.FindPrevious<QYD>();
            if (currentCurve == null || !currentCurve.HasFlankLinks) {
              currentCurve = this.FindNext<QYD>();
            }

            RYD removedNeighbour = (RYD)(this.KCJT);
            if (removedNeighbour.BasicType != (CALLEMEX.Geometry.TwoD.Curves.BasicCurveTypes.Unset)) {
              removedNeighbour = (RYD)(this.CCJT);
            }

            base.LGL();
            ((LWD)removedNeighbour).LGL();
            currentCurve.LFJT();
          }

          onPropertyChanged();
        }

        public CALLEMEX.Geometry.TwoD.Curves.BasicCurveTypes BasicType {
          get {
            // Unset stands for an absent FCV, so the getter never dereferences a null basic curve.
            if (GSM.XC((GSM)(this.FCV), (null))) {
              return CALLEMEX.Geometry.TwoD.Curves.BasicCurveTypes.Unset;
            } else {
              return this.FCV.QD;
            }
          }

          set {
            // Assigning the current type does nothing. Otherwise FCV is rebuilt by
            // MakeNewInstance, and for a QYD the nearest QYD on each side is refreshed. Because of
            // the default Unset filter, FindPrevious and FindNext skip neighbours with no basic
            // curve.
            if (value != this.BasicType) {
              this.FCV = (this.MakeNewInstance(value));
              if (this is QYD) {
                this.FindPrevious<QYD>()?.LFJT();
                this.FindNext<QYD>()?.LFJT();
              }

              this.onPropertyChanged();
            }
          }
        }

        protected void ApplyRadiusShift(UZP shift)
        {
          // Hands the shift to every MutatableCommonCurve in the next segment's ACJT sequence,
          // after it has been passed through VUV.UG.
          VUV.UG(this.CCJT.ACJT.OfType<MutatableCommonCurve>()).ToList().ForEach(curve => curve.SetRadiusAfterMutation(shift));
        }

        protected override void onPropertyChanged()
        {
          // Each entry of the chain must be a DynamicReportablePropertyCached, or the cast throws.
          // Caches are cleared before alignment so that AlignToGlobalCurve and LFJT read fresh
          // values.
          this.XCJT().ACJT.ToList().ForEach(p => ((MGV<string, object>)((CALLEMEX.Utility.DynamicReportablePropertyCached)p).Cache).AT());
          AlignToGlobalCurve();
          // RYD segments are refreshed only when the change came from some other segment type.
          if (!(this is RYD)) {
            this.XCJT().ACJT.OfType<RYD>().ToList().ForEach(p => p.LFJT());
          }

          base.onPropertyChanged();
        }

        public QYD GetGlobalCurve()
        {
            // First throws InvalidOperationException if the chain holds no QYD.
            var candidates = this.XCJT().ACJT.OfType<QYD>();
            var start = candidates.First();
            if (start.YFJT.GVDG) // degenerate start, there is no global curve
            {
                return null;
            }
            // Returns the first QYD for which XBP.OG(CFJT, 0) and XBP.VG(0, FFJT) both hold with
            // tolerance 1e-09, or null when none does.
            var farright = candidates.FirstOrDefault(p => XBP.OG(p.CFJT, 0d, 1e-09, 0d) && XBP.VG(0d, p.FFJT, 1e-09, 0d));
            return farright;
        }

        protected void AlignToGlobalCurve()
        {
            QYD globalCurve = this.GetGlobalCurve();
            // With no global curve the chain is left where it is.
            if (globalCurve != null) {
              var orderedTypes = this.XCJT().ACJT.OfType<QYD>();
              var firstInOrderedSet = orderedTypes.First();
              // Builds an inverse of the global curve over its TRange, aimed at the ROA coordinate
              // of the first QYD's YFJT point, and evaluates the global curve at the parameter it
              // finds. The QOA difference becomes a shift along the first axis only. For example,
              // YFJT.QOA 10.0 against 9.5 on the global curve gives UZP(0.5, 0), which is applied
              // to every QYD.
              IRN inverseCurveFirst = new IRN(new CRN(DGE.HG(((GSM)globalCurve.FCV).JK, firstInOrderedSet.YFJT.ROA).OG), ((GSM)(globalCurve.FCV)).TRange, 1e-09, 1e-09);
              double xShift1 = firstInOrderedSet.YFJT.QOA - ((GSM)(globalCurve.FCV)).VQ(((FRN)inverseCurveFirst).FU()).QOA;
              UZP shift = new UZP(xShift1, 0d);
              VUV.QD(orderedTypes, (QYD p) => p.SetRadiusAfterMutation(shift));
            }
        }

        public CutterFlankSections CurveCutSection {
          get {
            return this.m_CutterSection;
          }

          set {
            // Notifies only on a real change, so reassigning the same section does not trigger
            // realignment.
            if (this.m_CutterSection != value) {
              this.m_CutterSection = (value);
              onPropertyChanged();
            }
          }
        }

        [SFL("Section")]
        public EnumWithSelectedValue<CutterFlankSections> Section {
          get {
            // If the previous segment has section Sp and the next has Sn, leading entries greater
            // than Sp are dropped, then entries are kept only while they are at least Sn. A
            // segment without mutatable neighbours is offered the whole list.
            var allowed = ValidSections;
            LWD thisAsUD = this.KCJT;
            MutatableCommonCurve undercutcasted = thisAsUD as MutatableCommonCurve;
            if (undercutcasted != null) {
              allowed = allowed.SkipWhile(((CutterFlankSections p) => p > undercutcasted.CurveCutSection)).ToList();
            }

            thisAsUD = this.CCJT;
            undercutcasted = thisAsUD as MutatableCommonCurve;
            if (undercutcasted != null) {
              allowed = allowed.TakeWhile(((CutterFlankSections p) => p >= undercutcasted.CurveCutSection)).ToList();
            }

            return new EnumWithSelectedValue<CutterFlankSections>(this.CurveCutSection, allowed);
          }

          set {
            // A null selection is ignored and leaves the section unchanged.
            if (value != null) {
              this.CurveCutSection = value.SelectedItem;
            }
          }
        }

        public bool IsNotDone {
          get {
            return !base.Status.ZBRT;
          }
        }

        /// <summary>
        /// Walks KCJT, skipping segments whose BasicType equals a or that are not P. The walk stops
        /// with null at the first link that is not a MutatableCommonCurve. With the default a =
        /// Unset, segments that have no basic curve are passed over.
        /// </summary>
        public P FindPrevious<P>(CALLEMEX.Geometry.TwoD.Curves.BasicCurveTypes a = CALLEMEX.Geometry.TwoD.Curves.BasicCurveTypes.Unset) where P : MutatableCommonCurve
        {
            var c = this.KCJT as MutatableCommonCurve;
            while (c != null && (c.BasicType == a || !(c is P))) {
              c = c.KCJT as MutatableCommonCurve;
            }

            return c as P;
        }

        public P FindNext<P>(CALLEMEX.Geometry.TwoD.Curves.BasicCurveTypes a = CALLEMEX.Geometry.TwoD.Curves.BasicCurveTypes.Unset) where P : MutatableCommonCurve
        {
            var c = this.CCJT as MutatableCommonCurve;
            while (c != null && (c.BasicType == a || !(c is P))) {
              c = c.CCJT as MutatableCommonCurve;
            }

            return c as P;
        }

        protected override void updateStatus(HAL status)
        {
            // The boundary check runs only between two mutatable neighbours and only when YPV
            // returns a curve.
            base.updateStatus(status);
            if (!HasFlankLinks) {
              return;
            }

            GSM maxDia = YPV();
            if (GSM.IC(maxDia, (null))) {
              // The cast throws if XCJT() is not a QYD. Any intersection whose QT lies farther
              // than 1e-06 from both maxDia.ER and maxDia.JR counts as a crossing, so a single
              // such point is enough to flag the status.
              var extents = ((GSM)((QYD)this.XCJT()).ZKJT.JR()).SQ(maxDia);
              bool lh = false;
              foreach (GRN test in extents) {
                if (!KWP.UT(test.QT, maxDia.ER, 1e-06) && !KWP.UT(test.QT, maxDia.JR, 1e-06)) {
                    lh = true;
                }
              }

              if (lh) {
                PXL.ET((FXL)status, CrossesBoundaryMessage);
              }
            }
        }

        private QTE MakeProtuberanceLine(double angle, UZP pitchPoint)
        {
          // Rotates the unit vector (0, 1) by the angle and anchors it at pitchPoint. The segment
          // then spans the smallest to the largest of four values: the ROA of the chain's start
          // and end points and their projected parameters.
          UZP direction = HZP.PT(new UZP(0d, 1d), angle);
          UZP origin = UZP.FUCT(direction, pitchPoint);
          UZP start = ((QYD)this.XCJT()).MXJT;
          double startParameter = pitchPoint.EJUG(origin, start.QOA);
          UZP end = ((QYD)this.ACJT.Last()).EXJT;
          double endParameter = pitchPoint.EJUG(origin, end.QOA);
          var range = new CALLEMEX.MathUtility.DoubleRange(new double[] { start.ROA, end.ROA, startParameter, endParameter });
          QTE line = QTE.MN(pitchPoint.QJUG(origin, range.Min), pitchPoint.QJUG(origin, range.Max));
          return line;
        }

        public HRN IntersectProtuberanceLine(QTE P)
        {
          GSM QQ = this.YPV();
          double Q;
          UZP R;
          double S;
          UZP T;
          // When YPV returns a curve, the line is intersected with it directly. Otherwise this
          // segment, cast to QYD, is evaluated at the middle of JXJT and that point is projected
          // onto the line, giving both parameters and both points.
          if (GSM.IC(QQ, (null))) {
            var V = ((GSM)(P)).EC(QQ, false);
            return V;
          } else {
            Q = ((QYD)(this)).JXJT.Middle;
            R = ((GSM)this.FCV).VQ(Q);
            S = ((LZM)(P)).AQ(R);
            T = ((GSM)P).VQ(S);
            return new HRN(S, Q, T, R);
          }
        }

        public QTE ProtuberanceLine {
          get {
            QYD curve = (QYD)(this.XCJT());
            var Q = curve.BFJT;
            var R = curve.YFJT;
            return this.MakeProtuberanceLine(Q, R);
          }
        }

        [Description("The maximum protrusion for this section from a line passing through the normal" +
                " thickness point with the nominal pressure angle.")]
        [SFL("Protuberance", MeasurementType.Length)]
        public double Protuberance {
          get {
            if (GSM.XC(this.YPV(), (null))) {
              return Double.NaN;
            }

            var sp = IntersectProtuberanceLine(ProtuberanceLine);
            if (sp == null) {
              return Double.NaN;
            }

            // Negated so that the sign follows the direction of CT evaluated at the line point
            // with parameter MT.
            double protval = (-(sp.CT(((GSM)(ProtuberanceLine)).LQ(sp.MT))));
            return protval;
          }

          set {
            // Assigning the current value returns early without calling CXJT.
            if (!CanSetProtuberance) {
              throw new InvalidOperationException("Cannot set protuberance, it is not editable on this curve segment.");
            }

            if (value != this.Protuberance) {
              var protuberanceCurve = this.GetProtuberanceCurve();
              QYD adjustedCurve;
              // Picks the QYD that absorbs the change from the GXJT or DXJT flag and the side the
              // global curve lies on. The factor is cos(NWO), made negative when both tests agree.
              // For example, with NWO 0 on the same side the factor is -1.
              if (IsGlobalCurveDownstream) {
                adjustedCurve = protuberanceCurve.GXJT ? protuberanceCurve : protuberanceCurve.FindNext<QYD>();
              } else {
                adjustedCurve = protuberanceCurve.DXJT ? protuberanceCurve.FindNext<QYD>() : protuberanceCurve;
              }

              bool success = false;
              if (protuberanceCurve != null && adjustedCurve != null) {
                bool sameSide = IsGlobalCurveDownstream == adjustedCurve.ACJT.Contains(protuberanceCurve);
                double factor = (sameSide ? -1 : 1) * Math.Cos(adjustedCurve.NWO);
                success = adjustedCurve.CXJT(() => factor * protuberanceCurve.KXJT(this.IntersectProtuberanceLine(this.ProtuberanceLine), value));
                this.onPropertyChanged();
              }

              // A false result from CXJT, or a missing curve, throws after any notification has
              // already run.
              if (!success) {
                throw new InvalidOperationException("Cannot satisfy protuberance specified.");
              }
            }
          }
        }

        private bool IsGlobalCurveDownstream {
          get {
            // Skip(1) excludes this segment itself, so true means the global curve comes later in
            // ACJT.
            return this.ACJT.Skip(1).Contains(this.GetGlobalCurve());
          }
        }

        /// <summary>
        /// Get the curve whose protuberance can be set from this segment, or null if there is none
        /// </summary>
        private QYD GetProtuberanceCurve()
        {
          // Returns null for the global curve itself, for segments without flank links, and for
          // curves whose GXJT or DXJT flag does not fit the side the global curve is on.
          if (this == this.GetGlobalCurve()) {
            return null; // root curve
          }

          if (!HasFlankLinks) {
            return null;
          }

          QYD curve;
          if (this is QYD) {
            curve = (QYD)this;
          } else {
            // A non-QYD segment uses the nearest QYD on the side where the global curve lies.
            curve = IsGlobalCurveDownstream ? this.FindNext<QYD>() : FindPrevious<QYD>();
          }

          if (curve == this.GetGlobalCurve() && !IsGlobalCurveDownstream) {
            return null;
          }

          if (IsGlobalCurveDownstream && !curve.DXJT) {
            return null;
          }

          if (!IsGlobalCurveDownstream && !curve.GXJT) {
            return null;
          }

          // degenerate arc
          if (XBP.BG(curve.NWO, curve.BFJT, 1e-08)) {
             // Treated as degenerate when XBP.BG, with tolerance 1e-08, holds for NWO and BFJT.
             return null;
          }

          return curve;
        }

        /// <summary>
        /// Return the invalid protuberance property here
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
          get
          {
            // Passes the base list, the flag !CanSetProtuberance and a selector for Protuberance
            // to VUV.AT.
            return VUV.AT<Expression<GXL>>(base.invalidReportableProperties, !CanSetProtuberance, () => Protuberance);
          }
        }

        /// <summary>
        /// Whether the protuberance can be set on this curve segment
        /// </summary>
        public bool CanSetProtuberance {
          get {
            // The checks run in order, and the intersection, the costliest step, is computed only
            // after a protuberance curve has been found.
            if (GSM.XC(this.YPV(), null)) {
              return false;
            }

            if (this.GetProtuberanceCurve() == null) {
              return false;
            }

            return IntersectProtuberanceLine(ProtuberanceLine) != null;
          }
        }

        /// <summary>
        /// Whether both neighbouring curves are mutatable curves
        /// </summary>
        public bool HasFlankLinks {
          get {
            // False at either end of the chain, or when a neighbour is missing or of another curve
            // type.
            var a = this.KCJT is MutatableCommonCurve && this.CCJT is MutatableCommonCurve;
            return a;
          }
        }

        private void InvokeSplit()
        {
          this.Mutate();
        }

        private void InvokeRemove()
        {
          this.LGL();
        }
    }
}
