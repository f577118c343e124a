/*
 * Builds a closed geometry from four point curves sampled from the first entry of GXM.JIGT, which
 * must be a SOU. UKL and MKL sample that entry with PYCT, and AlternativeFirstPoints and
 * AlternativeSecondPoints sample it with NYCT, each at SVCT evenly spaced positions.
 * BuildProfileOutline stitches the four curves into one outline. TKL repeats that outline and two
 * per-position section sets once for each of GXM.SYO positions from EUCT, then closes the result
 * with arcs built from WYKT[0] and ZYKT[0]. Constructors set DXM from the same SOU before calling
 * MUCT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    public sealed class VPU : IPU
    {
        /// <summary>
        /// Copies FUL of the first JIGT entry into DXM. JIGT must hold at least one entry, and the
        /// cast throws InvalidCastException when that entry is not a SOU.
        /// </summary>
        private void ApplyFirstFlankSetting()
        {
            DXM = ((SOU)GXM.JIGT[0]).FUL;
        }
        /// <summary>
        /// Both constructors let the base constructor run first, then set DXM, then call MUCT, so
        /// MUCT always sees DXM taken from the current first JIGT entry.
        /// </summary>
        public VPU(RNU P) : base(P) { ApplyFirstFlankSetting(); MUCT(); }
        public VPU(VPU P) : base(P) { ApplyFirstFlankSetting(); MUCT(); }
        /// <summary>
        /// Clones through the copy constructor, so the copy gets DXM reapplied and MUCT run again
        /// rather than only the base state.
        /// </summary>
        public override COM HKL() { return new VPU(this); }

        /// <summary>
        /// Samples the first JIGT entry with PYCT and flag true; MKL is identical except that it
        /// passes false.
        /// </summary>
        protected override  QZP[,] UKL
        {
            get
            {
                int count = ((SOU)GXM.JIGT[0]).SVCT;
                double[] positions = new double[count];

                for (int i = 0; i < count; ++i)
                {
                    // Spaces positions evenly from 0 to JRV inclusive: with SVCT 5 and JRV 10 they
                    // are 0, 2.5, 5, 7.5 and 10. SVCT 0 gives an empty array.
                    positions[i] = i / (double)(count - 1) * GXM.JIGT[0].JRV;
                }
                QZP[,] points = IYKT(((SOU)GXM.JIGT[0]).PYCT(positions, true));
                return points;
            }
        }

        /// <summary>
        /// Same sampling as UKL, but false is passed to PYCT, giving the second curve.
        /// </summary>
        protected override  QZP[,] MKL
        {
            get
            {
                int count = ((SOU)GXM.JIGT[0]).SVCT;
                double[] positions = new double[count];

                for (int i = 0; i < count; ++i)
                {
                    positions[i] = i / (double)(count - 1) * GXM.JIGT[0].JRV;
                }
                QZP[,] points = IYKT(((SOU)GXM.JIGT[0]).PYCT(positions, false));
                return points;
            }
        }

        /// <summary>
        /// Stitches the four curves into one FGE: a section per curve, a join from the first
        /// curve's end to the second's start, a shifted join between the alternative curves, and
        /// gap sections only where endpoints differ.
        /// </summary>
        private FGE BuildProfileOutline()
        {
            FGE outline = new FGE();
            // UKL already returns IYKT output and is passed through IYKT once more here; TKL
            // builds its curves the same way, so both places must change together.
            CDE firstCurve = new CDE(IYKT(UKL));
            NGE firstSection = new NGE(firstCurve.SBTT);
            outline.IT(firstSection);

            CDE firstAlternativeCurve = new CDE(AlternativeFirstPoints);
            NGE firstAlternativeSection = new NGE(firstAlternativeCurve.SBTT);
            outline.IT(firstAlternativeSection);

            CDE secondCurve = new CDE(IYKT(MKL));
            CDE secondAlternativeCurve = new CDE(AlternativeSecondPoints);
            KDE firstEnd = firstCurve.JVIT(false, true);
            KDE secondStart = secondCurve.JVIT(false, false);
            KDE firstAlternativeStart = firstAlternativeCurve.JVIT(false, false);
            KDE secondAlternativeEnd = secondAlternativeCurve.JVIT(false, true);
            // Links the last point of the first curve to the first point of the second. Every LGE
            // in this class is built with the same 1e-6 value.
            NGE endJoin = new NGE(new LGE[]
            {
                new LGE(new XGE(firstEnd, false), 1e-6),
                new LGE(new XGE(secondStart, false), 1e-6)
            });
            outline.IT(endJoin);
            // The second alternative curve's end is passed through CGE.GT with -EUCT(1), matching
            // the position - EUCT(1) used for join ends in TKL, so this join reaches back to the
            // neighbouring repeat.
            NGE alternativeJoin = new NGE(new LGE[]
            {
                new LGE(new XGE(firstAlternativeStart, false), 1e-6),
                CGE.GT(new LGE(new XGE(secondAlternativeEnd, false), 1e-6), -EUCT(1))
            });
            outline.IT(alternativeJoin);

            NGE secondSection = new NGE(secondCurve.SBTT);
            NGE secondAlternativeSection = new NGE(secondAlternativeCurve.SBTT);
            outline.IT(secondSection);
            outline.IT(secondAlternativeSection);

            // A gap section is added only when the two endpoints do not compare equal under
            // Equals; when they coincide, no extra join is emitted. The first pair below follows
            // the same test.
            if (!secondCurve.JVIT(false, true).Equals(
                secondAlternativeCurve.JVIT(false, false)))
            {
                LGE secondEndLine = new LGE(new XGE(secondCurve.JVIT(false, true), false), 1e-6);
                LGE secondAlternativeStartLine = new LGE(new XGE(secondAlternativeCurve.JVIT(false, false), false), 1e-6);
                NGE secondGap = new NGE(new LGE[] { secondEndLine, secondAlternativeStartLine });
                outline.IT(secondGap);
            }

            if (!firstCurve.JVIT(false, false).Equals(
                firstAlternativeCurve.JVIT(false, true)))
            {
                LGE firstStartLine = new LGE(new XGE(firstCurve.JVIT(false, false), false), 1e-6);
                LGE firstAlternativeEndLine = new LGE(new XGE(firstAlternativeCurve.JVIT(false, true), false), 1e-6);
                NGE firstGap = new NGE(new LGE[] { firstStartLine, firstAlternativeEndLine });
                outline.IT(firstGap);
            }

            return outline;
        }

        /// <summary>
        /// Builds the full result: repeated outlines, transformed sections, plain sections and arc
        /// closures, in that order, then wraps it in an OGE.
        /// </summary>
        protected override PGE TKL(TaskProgress P)
        {
            FGE result = new FGE();
            // Progress is advanced by one before any geometry is built, whatever GXM.SYO is.
            P.IncrementProgress(1);

            FGE outline = BuildProfileOutline();

            CDE firstCurve = new CDE(IYKT(UKL));
            CDE secondCurve = new CDE(IYKT(MKL));
            CDE firstAlternativeCurve = new CDE(AlternativeFirstPoints);
            CDE secondAlternativeCurve = new CDE(AlternativeSecondPoints);

            KDE firstEnd = firstCurve.JVIT(false, true);
            KDE secondStart = secondCurve.JVIT(false, false);
            KDE firstAlternativeStart = firstAlternativeCurve.JVIT(false, false);
            KDE secondAlternativeEnd = secondAlternativeCurve.JVIT(false, true);

            // Reference values and IOA offsets come only from the first WYKT and ZYKT entries;
            // both collections must be non-empty.
            QZP firstPoint = WYKT[0];
            double firstReference = JZP.YT(ref firstPoint);
            QZP secondPoint = ZYKT[0];
            double secondReference = JZP.YT(ref secondPoint);
            double firstOffset = WYKT[0].IOA;
            double secondOffset = ZYKT[0].IOA;

            FGE repeatedOutlines = new FGE();
            FGE toothSections = new FGE();
            FGE transformedSections = new FGE();

            List<IOM> transformedJoins = new List<IOM>();
            List<IOM> joins = new List<IOM>();

            // One pass per index up to GXM.SYO; with SYO 0 only the arc closures end up in the
            // result.
            for (int index = 0; index < GXM.SYO; ++index)
            {
                double position = EUCT(index);
                IOM firstSegment = firstCurve.JVIT(true, false).RG(position);
                IOM secondSegment = secondCurve.JVIT(true, false).RG(position);
                IOM firstAlternativeSegment = firstAlternativeCurve.JVIT(true, false).RG(position);
                IOM secondAlternativeSegment = secondAlternativeCurve.JVIT(true, false).RG(position);

                // The join runs from the first alternative start at this position to the second
                // alternative end at position - EUCT(1), the same shift BuildProfileOutline
                // applies.
                QZP startSource = VUV.WT(firstAlternativeStart.ST);
                QZP start = JZP.JT(ref startSource, position);
                QZP endSource = VUV.WT(secondAlternativeEnd.ST);
                QZP end = JZP.JT(ref endSource, position - EUCT(1));
                IOM join = new WOM(ref start, ref end);

                // Six segments form one section: the four curves at this position, a line across
                // their first-to-second tip, and a line from the first alternative's CT point to
                // the second alternative's KT point.
                List<IOM> toothSegments = new List<IOM>();
                toothSegments.Add(firstSegment);
                toothSegments.Add(secondSegment);
                toothSegments.Add(firstAlternativeSegment);
                toothSegments.Add(secondAlternativeSegment);
                QZP tipStartSource = VUV.WT(firstEnd.ST);
                QZP tipStart = JZP.JT(ref tipStartSource, position);
                QZP tipEndSource = VUV.WT(secondStart.ST);
                QZP tipEnd = JZP.JT(ref tipEndSource, position);
                toothSegments.Add(new WOM(ref tipStart, ref tipEnd));
                QZP gapStart = firstAlternativeSegment.CT();
                QZP gapEnd = secondAlternativeSegment.KT();
                toothSegments.Add(new WOM(ref gapStart, ref gapEnd));

                // The CQN is fitted to the points of the first and second curves together; the
                // same transform is applied to all four curves and to the join and tip endpoints
                // below.
                List<QZP> combinedPoints = firstCurve.JVIT(true, true).ST;
                combinedPoints.AddRange(secondCurve.JVIT(true, true).ST);
                CQN transform = CQN.FT(combinedPoints);
                KDE firstTransformed = firstCurve.JVIT(true, true).KG(transform).RG(position);
                KDE secondTransformed = secondCurve.JVIT(true, true).KG(transform).RG(position);
                KDE firstAlternativeTransformed = firstAlternativeCurve.JVIT(true, true).KG(transform).RG(position);
                KDE secondAlternativeTransformed = secondAlternativeCurve.JVIT(true, true).KG(transform).RG(position);

                QZP transformedStartSource = VUV.DG(firstAlternativeStart.ST);
                QZP transformedStartBase = transform.NT(ref transformedStartSource);
                QZP transformedStart = JZP.JT(ref transformedStartBase, position);
                QZP transformedEndSource = VUV.DG(secondAlternativeEnd.ST);
                QZP transformedEndBase = transform.NT(ref transformedEndSource);
                QZP transformedEnd = JZP.JT(ref transformedEndBase, position - EUCT(1));
                WOM transformedJoin = new WOM(ref transformedStart, ref transformedEnd);

                List<IOM> transformedSegments = new List<IOM>();
                transformedSegments.Add(firstTransformed);
                transformedSegments.Add(secondTransformed);
                transformedSegments.Add(firstAlternativeTransformed);
                transformedSegments.Add(secondAlternativeTransformed);
                QZP transformedTipStartSource = VUV.DG(firstEnd.ST);
                QZP transformedTipStartBase = transform.NT(ref transformedTipStartSource);
                QZP transformedTipStart = JZP.JT(ref transformedTipStartBase, position);
                QZP transformedTipEndSource = VUV.DG(secondStart.ST);
                QZP transformedTipEndBase = transform.NT(ref transformedTipEndSource);
                QZP transformedTipEnd = JZP.JT(ref transformedTipEndBase, position);
                transformedSegments.Add(new WOM(ref transformedTipStart, ref transformedTipEnd));
                QZP transformedGapStart = firstAlternativeTransformed.CT();
                QZP transformedGapEnd = secondAlternativeTransformed.KT();
                transformedSegments.Add(new WOM(ref transformedGapStart, ref transformedGapEnd));

                // JNM.TT orders the six segments before JNM.P combines them, so insertion order
                // above does not need to be the chain order.
                List<IOM> orderedTransformedSegments = JNM.TT(transformedSegments).ToList();
                AGE transformedSection = new AGE(JNM.P(orderedTransformedSegments, true));
                transformedSections.IT(transformedSection);

                // transformedJoins and joins each grow by two entries per pass: the shifted join
                // and the CT-to-KT line of the alternative curves.
                transformedJoins.Add(transformedJoin);
                QZP transformedJoinStart = firstAlternativeTransformed.CT();
                QZP transformedJoinEnd = secondAlternativeTransformed.KT();
                transformedJoins.Add(new WOM(ref transformedJoinStart, ref transformedJoinEnd));

                List<IOM> orderedToothSegments = JNM.TT(toothSegments).ToList();
                AGE toothSection = new AGE(JNM.P(orderedToothSegments, true));
                toothSections.IT(toothSection);

                joins.Add(join);
                QZP joinStart = firstAlternativeSegment.CT();
                QZP joinEnd = secondAlternativeSegment.KT();
                joins.Add(new WOM(ref joinStart, ref joinEnd));

                // The outline from BuildProfileOutline is built once and placed again at each
                // position through CGE.GT.
                FGE repeatedOutline = CGE.GT(outline, position);
                repeatedOutlines.IT(repeatedOutline);
            }

            result.IT(repeatedOutlines);
            result.IT(transformedSections);
            result.IT(toothSections);

            // Two BYM circles use UZP.KOA with the two reference values; the arcs below are moved
            // along the third coordinate by the matching IOA offset.
            BYM firstCircle = new BYM(UZP.KOA, firstReference);
            BYM secondCircle = new BYM(UZP.KOA, secondReference);

            LGE secondArcBase = new LGE(XGE.OT(secondCircle), 1e-6);
            QZP secondArcOffset = new QZP(0, 0, secondOffset);
            LGE secondArc = CGE.TT(secondArcBase, ref secondArcOffset);
            LGE firstArcBase = new LGE(XGE.OT(firstCircle), 1e-6);
            QZP firstArcOffset = new QZP(0, 0, firstOffset);
            LGE firstArc = CGE.TT(firstArcBase, ref firstArcOffset);

            LGE firstJoinArc;
            LGE secondJoinArc;
            // The smaller reference picks the inner circle. When firstReference is smaller, the
            // first circle is also placed at secondOffset and closed with secondArc. Otherwise,
            // including ties, the second circle is placed at firstOffset and closed with firstArc.
            if (firstReference < secondReference)
            {
                LGE innerArcBase = new LGE(XGE.OT(firstCircle), 1e-6);
                firstJoinArc = firstArc;
                QZP innerOffset = new QZP(0, 0, secondOffset);
                secondJoinArc = CGE.TT(innerArcBase, ref innerOffset);
                NGE innerClosure = new NGE(new LGE[] { secondArc, secondJoinArc });
                result.IT(innerClosure);
            }
            else
            {
                LGE innerArcBase = new LGE(XGE.OT(secondCircle), 1e-6);
                QZP innerOffset = new QZP(0, 0, firstOffset);
                firstJoinArc = CGE.TT(innerArcBase, ref innerOffset);
                secondJoinArc = secondArc;
                NGE innerClosure = new NGE(new LGE[] { firstArc, firstJoinArc });
                result.IT(innerClosure);
            }

            // Joins the two arcs chosen above into one closure.
            NGE arcClosure = new NGE(new LGE[] { firstJoinArc, secondJoinArc });
            result.IT(arcClosure);
            // The chained plain joins are closed with secondArc, while the transformed joins are
            // closed with firstArc.
            LGE joinLine = JNM.P(joins, true);
            NGE joinClosure = new NGE(new LGE[] { joinLine, secondArc });
            result.IT(joinClosure);
            LGE transformedJoinLine = JNM.P(transformedJoins, true);
            NGE transformedJoinClosure = new NGE(new LGE[] { transformedJoinLine, firstArc });
            result.IT(transformedJoinClosure);
            // PT is called on the finished collection before it is wrapped, after all IT calls.
            result.PT();

            OGE geometry = new OGE(result);
            return geometry;
        }

        /// <summary>
        /// Samples the first JIGT entry with NYCT and flag true, at the same positions as UKL and
        /// MKL.
        /// </summary>
        protected QZP[,] AlternativeFirstPoints
        {
            get
            {
                int count = ((SOU)GXM.JIGT[0]).SVCT;
                double[] positions = new double[count];
                QZP[,] points;

                for (int i = 0; i < count; ++i)
                {
                    positions[i] = i / (double)(count - 1) * GXM.JIGT[0].JRV;
                }
                points = IYKT(((SOU)GXM.JIGT[0]).NYCT(positions, true));

                return points;
            }
        }

        protected QZP[,] AlternativeSecondPoints
        {
            get
            {
                int count = ((SOU)GXM.JIGT[0]).SVCT;
                double[] positions = new double[count];

                for (int i = 0; i < count; ++i)
                {
                    positions[i] = i / (double)(count - 1) * GXM.JIGT[0].JRV;
                }

                // Same positions, but false is passed to NYCT, giving the second alternative
                // curve.
                return IYKT(((SOU)GXM.JIGT[0]).NYCT(positions, false));
            }
        }
    }
}
