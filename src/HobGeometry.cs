/*
 * Sweeps a hob tooth into ordered cross-sections. VT picks between two sweeps: XT for the plain
 * case, and AT when the hob was built vertical with both helix and offset geometry. Each sweep
 * returns a new CCD that holds only a list of PCD sections, sorted by section index and then by
 * tooth index. Both sweeps take per-tooth profiles from an FCD built on a zero-ZAJT copy of the
 * hob and place them, for each gridded section value, tooth and TCJT step, at an axial position
 * scaled by the hand multiplier CT. AT also passes every profile through IT, which samples each
 * curve, solves PT for a surface parameter and fits a curve through the hits. FCD turns either an
 * axial geometry or a VYD into tooth profiles, a three-segment outline and cutting-tool locations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MathUtility;

using MU = CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Geometry of the hob.
    /// Sweeps an axial geometry.
    /// </summary>
    [Description("Hob Geometry")]
    public sealed class CCD
    {
        /// <summary>
        /// Set only by the constructor that takes a TND, and only when its FHJT is non-null; AT
        /// reads it without a null check, so VT calls AT only when this field is non-null.
        /// </summary>
        private readonly CND m_helixGeometry;
        /// <summary>
        /// Set only from a non-null XHJT of the TND; AT also reads its KTJT, DTJT and RTJT.
        /// </summary>
        private readonly IND m_offsetGeometry;
        /// <summary>
        /// Zero means the hand has not been worked out yet; CT replaces it with +1 or -1 on first
        /// read.
        /// </summary>
        private double m_hand = 0;
        private readonly bool m_isVertical;
        /// <summary>
        /// Half of YDL, fixed at construction; PT subtracts it from the QOA coordinate before the
        /// last two JZP calls.
        /// </summary>
        private readonly double m_radius;
        /// <summary>
        /// Filled only by the private constructor that XT and AT use for their results, so RT is
        /// null on any CCD built through a public constructor.
        /// </summary>
        private readonly List<PCD> m_sections;
        /// <summary>
        /// NaN marks that no height has been set, so KT falls back to QT.ZAJT.
        /// </summary>
        private double m_height = double.NaN;

        /// <summary>
        /// General hob constructor.
        /// </summary>
        /// <param name="kind">Tool type.</param>
        public CCD(VYD kind)
        {
            QT = kind;
            m_isVertical = false;
            // For example, a YDL of 4 gives a radius of 2.
            m_radius = QT.YDL / 2;
        }
        /// <summary>
        /// Hob constructor describing geometry and kind.
        /// </summary>
        /// <param name="kind">Tool type.</param>
        /// <param name="hobbrush">Rack geometry constructor.</param>
        public CCD(VYD kind, TND hobbrush)
        {
            QT = kind;
            m_isVertical = false;
            m_radius = QT.YDL / 2;
            // Either geometry alone can make the hob vertical, but VT runs the vertical sweep only
            // when both geometries are present and the flag is set.
            if (hobbrush.FHJT is object)
            {
                m_helixGeometry = hobbrush.FHJT;
                if (m_helixGeometry.CBET) m_isVertical = true;

            }
            if (hobbrush.XHJT is object)
            {
                m_offsetGeometry = hobbrush.XHJT;
                if (m_offsetGeometry.CTJT) m_isVertical = true;
            }
        }

        /// <summary>
        /// Wraps the output of a sweep; both geometry fields stay null here, so calling VT on the
        /// result always takes the XT path.
        /// </summary>
        private CCD(VYD kind, List<PCD> sections)
        {
            QT = kind;
            m_sections = sections;
            m_radius = QT.YDL / 2;
            m_isVertical = false;
        }
        /// <summary>
        /// Kind of geometry.
        /// </summary>
        public VYD QT { get; set; }
        /// <summary>
        /// Groups of section points.
        /// </summary>
        public List<PCD> RT => m_sections;
        /// <summary>
        /// Either the computed height (inches) or the set height (inches).
        /// </summary>
        public double KT
        {
            // Writing NaN through the setter brings back the fallback to QT.ZAJT.
            get { return !double.IsNaN(m_height) ? m_height : QT.ZAJT; }
            set { m_height = value; }
        }
        /// <summary>
        /// Multiply to account for hand.
        /// </summary>
        private double CT
        {
            get
            {
                // The check runs on every read, but after the first read m_hand is ±1 and is never
                // reset, so a later change to QT.VKJT is not picked up.
                if (m_hand == 0)
                    m_hand = QT.VKJT == Gears.Hand.Right ? 1 : -1;
                return m_hand;
            }
        }
        /// <summary>
        /// Number of teeth in the part.
        /// </summary>
        private int FT => QT.BAJT;
        /// <summary>
        /// Hob with the rolling motion.
        /// </summary>
        /// <param name="h">Height.</param>
        /// <param name="hob">Hob to sweep.</param>
        /// <returns>The swept hob.</returns>
        public CCD XT(int h, VYD hob)
        {
            var sections = new List<PCD>();
            // The tooth profiles are built on a copy with ZAJT set to 0, while heightHob below
            // keeps the hob's own ZAJT for the sweep surfaces.
            VYD flatHob = new VYD(hob) { ZAJT = 0 };
            int teethCount = hob.BAJT;
            FCD tooth = new FCD(flatHob);
            UNM toothSweep = tooth.TD();
            UNM leadingSweep = tooth.GD();
            UNM trailingSweep = tooth.DD();
            UNM firstFilletSweep = tooth.UD();
            UNM secondFilletSweep = tooth.MD();
            double hobHeight = hob.ZAJT;
            VYD heightHob = new VYD(hob) { ZAJT = hobHeight };
            ICD sweep = new ICD(heightHob);
            // With 12 teeth, for example, tooth i sits at i·π/6.
            double toothAngle = 2D * Math.PI / teethCount;
            double sectionAngle = Math.PI * 2D / hob.TCJT;
            // This is integer division, so the remainder is dropped: h = 10 and TCJT = 3 give 3
            // sections.
            int numberOfSections = h / hob.TCJT;
            DoubleRange sectionRange = new DoubleRange(0, numberOfSections);
            List<double> values = sectionRange.GriddedValues(numberOfSections).ToList();
            // The callback runs once per gridded value v, and the shared list is filled under a
            // lock; the sort after the call sets the final order no matter in which order the
            // sections were added.
            OHV.GT.ET(values, (v, state) =>
            {
                // Each whole unit of v moves the sections along by one ECJT.
                double z = v * hob.ECJT;
                for (int i = 0; i < teethCount; i++)
                {
                    var angle = i * toothAngle;
                    // Each of the five sweeps is evaluated at this tooth's angle, and only the
                    // first returned profile is kept.
                    var profile = toothSweep.MT(new[] { angle }).ElementAt(0);
                    var leading = leadingSweep.MT(new[] { angle }).ElementAt(0);
                    var trailing = trailingSweep.MT(new[] { angle }).ElementAt(0);
                    var firstFillet = firstFilletSweep.MT(new[] { angle }).ElementAt(0);
                    var secondFillet = secondFilletSweep.MT(new[] { angle }).ElementAt(0);
                    for (int t = 0; t < hob.TCJT; t++)
                    {
                        double sectionRotation = sectionAngle * t;
                        // The rotation expressed as a fraction of a turn, times ECJT: with TCJT =
                        // 3, step t = 1 lies ECJT/3 along.
                        double axialOffset = sectionRotation / (Math.PI * 2D) * hob.ECJT;
                        var section = new PCD();
                        // The hand multiplier flips the whole axial position for a left hand, so
                        // the sections are laid out in the opposite direction.
                        double zLocation = (axialOffset + z) * CT;
                        var origin = new QZP(0, 0, zLocation);
                        var s = new WTE(new OOP(ref origin));
                        // Every curve of each profile is mapped through the z translation s and
                        // regrouped with ESM.P.
                        var sweptProfile = ESM.P(profile.UU.Select(a => a.MP(s)));
                        var input = ESM.P(leading.UU.Select(a => a.MP(s)));
                        var output = ESM.P(trailing.UU.Select(a => a.MP(s)));
                        var firstFilletProfile = ESM.P(firstFillet.UU.Select(a => a.MP(s)));
                        var secondFilletProfile = ESM.P(secondFillet.UU.Select(a => a.MP(s)));
                        var surface = new UNM(sweptProfile, sweep.YT(angle));
                        section.IT = sweep.YT(angle);
                        section.AT = sweptProfile;
                        section.RT = surface;
                        section.KT = input;
                        section.CT = output;
                        section.PT = i;
                        // Global section index: with v = 2, t = 1 and TCJT = 3 this is 7; together
                        // with tooth index PT it gives the sort key used at the end.
                        section.NT = t + (int)v * flatHob.TCJT;
                        section.XT = secondFilletProfile;
                        section.FT = firstFilletProfile;
                        lock (sections) sections.Add(section);
                    }
                }
            }, true);
            var ordered = sections.OrderBy(a => a.NT).ThenBy(a => a.PT).ToList();
            return new CCD(hob, ordered);
        }
        /// <summary>
        /// Sweep a vertical geometry around the hob.
        /// </summary>
        /// <param name="h">Gear height (inches).</param>
        /// <param name="hob">Tool.</param>
        /// <returns>The Vertical Hob.</returns>
        public CCD AT(int h, VYD hob)
        {
            var sections = new List<PCD>();
            int teethCount = hob.BAJT;
            VYD flatHob = new VYD(hob) { ZAJT = 0 };
            // Unlike XT, the tooth is built with the helix geometry, and this method assumes both
            // m_helixGeometry and m_offsetGeometry are non-null.
            FCD tooth = new FCD(flatHob, m_helixGeometry);
            // heightOffsets and angleOffsets need an entry for every tooth index, and
            // sectionOffsets one for every TCJT step, or the indexing below throws.
            var heightOffsets = m_helixGeometry.YHJT;
            var angleOffsets = m_offsetGeometry.KTJT;
            var sectionOffsets = m_helixGeometry.MBET;
            double toolOffset = m_offsetGeometry.DTJT;
            double toothAngle = 2D * Math.PI / teethCount;
            double sectionAngle = Math.PI * 2D / hob.TCJT;
            int numberOfSections = h / hob.TCJT;
            double outerRadius = hob.YDL / 2;
            double innerRadius = hob.HWO / 2;
            double gashAngle = m_offsetGeometry.RTJT;
            DoubleRange sectionRange = new DoubleRange(0, numberOfSections);
            List<double> values = sectionRange.GriddedValues(numberOfSections).ToList();
            UNM trailingSweep = tooth.DD();
            UNM leadingSweep = tooth.GD();
            UNM secondFilletSweep = tooth.MD();
            UNM firstFilletSweep = tooth.UD();
            OHV.GT.ET(values, (v, state) =>
            {
                double z = v * hob.ECJT;
                for (int i = 0; i < teethCount; i++)
                {
                    var angle = i * toothAngle;
                    var leading = leadingSweep.MT(new[] { angle }).ElementAt(0);
                    var trailing = trailingSweep.MT(new[] { angle }).ElementAt(0);
                    var firstFillet = firstFilletSweep.MT(new[] { angle }).ElementAt(0);
                    var secondFillet = secondFilletSweep.MT(new[] { angle }).ElementAt(0);
                    // Each tooth gets its own height, and so its own ICD sweep, from the per-tooth
                    // height offset.
                    double height = hob.ZAJT + heightOffsets[i];
                    VYD offsetHob = new VYD(hob) { ZAJT = height };
                    ICD sweep = new ICD(offsetHob);
                    double angleOffset = angleOffsets[i];
                    for (int t = 0; t < hob.TCJT; t++)
                    {
                        // A per-step offset is added to the even spacing before it is turned into
                        // an axial distance, as in XT.
                        double sectionRotation = sectionAngle * t + sectionOffsets[t];
                        double axialOffset = sectionRotation / (Math.PI * 2D) * hob.ECJT;
                        var section = new PCD();
                        double zLocation = (axialOffset + z) * CT;
                        var origin = new QZP(0, 0, zLocation);
                        var s = new WTE(new OOP(ref origin));
                        double offset = toolOffset;
                        KGE baseSweep = sweep.YT(angle);
                        // Each profile is moved to zLocation and evaluated on the base sweep at 0,
                        // which flattens it back into a single profile curve.
                        var leadingProfile = NT(leading, s, baseSweep, 0);
                        var trailingProfile = NT(trailing, s, baseSweep, 0);
                        var firstFilletProfile = NT(firstFillet, s, baseSweep, 0);
                        var secondFilletProfile = NT(secondFillet, s, baseSweep, 0);
                        // A tooth with no angle offset gets no tool offset either; a negative
                        // angle offset skips the clamping below, so the full toolOffset is used.
                        if (angleOffset == 0) { offset = 0; }
                        if (angleOffset >= 0)
                        {
                            if (offset > 0)
                            {
                                // The limit is built from outerRadius, innerRadius and angleOffset
                                // through KWP.RT, Sqrt and Acos and is then reduced by gashAngle.
                                // If the Acos argument falls outside [-1, 1], the limit is NaN,
                                // the comparison is false, and offset is left as it is.
                                double side = Math.Sqrt(KWP.RT(outerRadius) + KWP.RT(innerRadius) - 2 * innerRadius * outerRadius * Math.Cos(angleOffset));
                                double limit = angleOffset + Math.Acos((KWP.RT(innerRadius) + KWP.RT(side) - KWP.RT(outerRadius)) / (side * innerRadius * 2));
                                limit -= gashAngle;
                                if (offset > limit)
                                {
                                    offset = limit;
                                }
                            }
                            else if (offset < 0)
                            {
                                // For a negative offset the same kind of limit is computed from
                                // innerRadius reduced by TUL, and it bounds the magnitude of the
                                // offset.
                                double reducedRadius = innerRadius - hob.TUL;
                                double side = Math.Sqrt(KWP.RT(outerRadius) + KWP.RT(reducedRadius) - 2 * reducedRadius * outerRadius * Math.Cos(angleOffset));
                                double limit = Math.Acos((KWP.RT(outerRadius) + KWP.RT(side) - KWP.RT(reducedRadius)) / (side * outerRadius * 2));
                                limit -= gashAngle;
                                if (-offset > limit)
                                {
                                    // The clamp assigns the negated limit to offset, which
                                    // keeps its sign negative.
                                    offset = -limit;
                                }
                            }
                        }
                        // The section surface uses the tooth angle minus this tooth's angle
                        // offset, while the curves are still computed on baseSweep.
                        KGE offsetSweep = sweep.YT(angle - angleOffset);
                        var trailingCurves = IT(angleOffset, trailingProfile, baseSweep, angle, offset, gashAngle);
                        var leadingCurves = IT(angleOffset, leadingProfile, baseSweep, angle, offset, gashAngle);
                        var curves = new List<GSM>();
                        curves.AddRange(leadingCurves);
                        curves.AddRange(trailingCurves);
                        section.AT = new HHE(curves);
                        section.IT = offsetSweep;
                        // The leading curves come before the trailing ones in the combined
                        // outline.
                        section.RT = new UNM(new HHE(curves), offsetSweep);
                        section.CT = new HHE(trailingCurves);
                        section.KT = new HHE(leadingCurves);
                        section.XT = new HHE(IT(angleOffset, secondFilletProfile, baseSweep, angle, offset, gashAngle));
                        section.FT = new HHE(IT(angleOffset, firstFilletProfile, baseSweep, angle, offset, gashAngle));
                        section.PT = i;
                        // Unlike XT, the index here is built from sweep.IG rather than TCJT.
                        section.NT = t + (int)v * sweep.IG;
                        lock (sections) sections.Add(section);
                    }
                }
            }, true);
            var ordered = sections.OrderBy(a => a.NT).ThenBy(a => a.PT).ToList();
            return new CCD(hob, ordered);
        }

        /// <summary>
        /// Projects each curve of a profile by solving PT for a surface parameter at 10 sampled
        /// points. Curves that yield two or fewer solutions are dropped, so the returned list can
        /// be shorter than profile.UU.
        /// </summary>
        private List<GSM> IT(double angleOffset, GSM profile, KGE sweepInput, double toothAngle, double offset, double gashAngle)
        {
            // The tooth angle as a fraction of a turn times |NGUT|: with 12 teeth, tooth 1 has
            // lead |NGUT|/12.
            var lead = toothAngle / Math.PI / 2 * Math.Abs(QT.NGUT);
            var obj = new List<GSM>();
            // The search runs from +0.1 to -1.1 of one tooth pitch (2π/BAJT).
            var searchRange = new DoubleRange(((Math.PI * 2D) / QT.BAJT) * .1,
                           -((Math.PI * 2D) / QT.BAJT) * 1.1);
            // Each element of profile.UU is cast to ETE by the foreach, which throws if an element
            // has another type.
            foreach (ETE curve in profile.UU)
            {
                var values = curve.TRange.GriddedValues(10);
                var points = new List<QZP>();
                var surface = new UNM(curve, sweepInput);
                foreach (var point in values)
                {
                    // All angles and the offset are multiplied by the hand multiplier, so a left
                    // hand mirrors them; lead is not multiplied. The same PT call is passed as
                    // both delegates.
                    double ans = new OQN((y, args) => PT(surface, y, point, toothAngle * CT, angleOffset * CT, offset * CT, gashAngle * CT, lead),
                                         (y, args) => PT(surface, y, point, toothAngle * CT, angleOffset * CT, offset * CT, gashAngle * CT, lead),
                                         searchRange, 1e-10, 1e-10)
                    { DT = OQN.SearchType.TangentClose }.UT();
                    // A NaN result means no solution was found for this sample, so the point is
                    // skipped.
                    if (!double.IsNaN(ans))
                    {
                        var surfacePoint = surface.UT(ans, point, 0);
                        points.Add(new QZP(ref surfacePoint));
                    }
                }
                if (points.Count > 2)
                {
                    // Fits a curve through the solved points with 3 and centripetal
                    // parameterization; this is why at least three points are needed.
                    var interpolator = new KDE(points, 3, NurbsInterpolatorParameterMethod.Centripetal);
                    obj.Add(new OZM(interpolator.OT));
                }
            }
            return obj;
        }
        /// <summary>
        /// Maps the surface point at (u, v) through a fixed chain: JZP.JT with -toothAngle, IOA
        /// lowered by lead, JZP.JT with angleOffset, QOA reduced by m_radius, JZP.JT with -offset,
        /// and JZP.CT with -gashAngle. It returns |ROA| of the final point, which IT's solver works
        /// on.
        /// </summary>
        private double PT(UNM surface, double u, double v, double toothAngle, double angleOffset, double offset, double gashAngle, double lead)
        {
            var surfacePoint = surface.UT(u, v, 0);
            var start = new QZP(ref surfacePoint);
            var rotated = JZP.JT(ref start, -toothAngle);
            var lowered = new QZP(rotated.QOA, rotated.ROA, rotated.IOA - lead);
            var turned = JZP.JT(ref lowered, angleOffset);
            var shifted = new QZP(turned.QOA - m_radius, turned.ROA, turned.IOA);
            var offsetPoint = JZP.JT(ref shifted, -offset);
            var result = JZP.CT(ref offsetPoint, -gashAngle);
            return Math.Abs(result.ROA);
        }
        /// <summary>
        /// Moves the profile by wte, builds a surface over the sweep and keeps the first profile
        /// evaluated at z; AT always passes z = 0.
        /// </summary>
        static GSM NT(GSM profile, WTE wte, KGE sweep, double z)
        {
            var moved = ESM.P(profile.UU.Select(a => a.MP(wte)));
            var tm = new UNM(moved, sweep);
            var heightProfile = tm.MT(new[] { z }).ElementAt(0);
            return heightProfile;
        }
        /// <summary>
        /// Visualize the axial geometry.
        /// </summary>
        /// <param name="count">Height to sweep.</param>
        /// <returns>The point clouds of the sections.</returns>
        public FYP OT(int count)
        {
            // Covers one tooth pitch: with 12 teeth this is 0 to π/6.
            var range = new MU.DoubleRange(0, Math.PI * 2 / FT);

            FYP results = new FYP();
            // Always uses the plain XT sweep, even for a vertical hob, unlike VT.
            var axial = XT(count, QT);
            // Each section surface is sampled at 17 values over the pitch range, and each sampled
            // set is added to the result as its own FYP.
            foreach (var vertex in axial.RT.Select(v => NRM.GT(v.RT.MT(range.GriddedValues(17).ToArray()), 30, 0)))
            {
                results.KT(new FYP(vertex));
            }
            return results;
        }
        /// <summary>
        /// Sweeps the hob for its kind and returns the sections.
        /// </summary>
        /// <param name="count">Height to sweep.</param>
        /// <returns>The ordered sections.</returns>
        public List<PCD> VT(int count)
        {
            CCD swept;
            // All three conditions must hold; in any other case the plain sweep is used.
            if (m_isVertical && m_helixGeometry is object && m_offsetGeometry is object)
            {
                swept = AT(count, QT);
            }
            else
            {
                swept = XT(count, QT);
            }
            List<PCD> sections = swept.RT;
            return sections;
        }
    }
    /// <summary>
    /// A component describing a solid hob.
    /// </summary>
    [Description("Hob Tooth")]
    public class FCD : RackTooth
    {
        /// <summary>
        /// Involute range.
        /// </summary>
        private readonly MU.DoubleRange m_involuteRange;
        /// <summary>
        /// Source tooth geometry.
        /// </summary>
        private readonly VYD m_toothGeometry;
        /// <summary>
        /// Diametral pitch.
        /// </summary>
        private readonly double m_k;
        /// <summary>
        /// Number of points to sample.
        /// </summary>
        private readonly int m_numPoints = 17;
        /// <summary>
        /// Sweep resolution.
        /// </summary>
        private readonly int m_sweepResolution = 30;

        /// <summary>
        /// Axial geometry.
        /// </summary>
        private readonly GCD m_axialGeometry;
        /// <summary>
        /// Construct a theoretical hob tooth.
        /// </summary>
        /// <param name="axialGeometry">Axial geometry.</param>
        /// <param name="reverseHand">Multiply to account for hand.</param>
        /// <param name="diametralPitch">Diametral pitch.</param>
        /// <param name="dS">Working depth.</param>
        /// <param name="teethPerGear">Teeth per gear.</param>
        /// <param name="hobSizeRange">Size of the hob.</param>
        public FCD(GCD axialGeometry, bool reverseHand, double diametralPitch, double dS, int teethPerGear, MU.DoubleRange hobSizeRange) : base(reverseHand, dS, teethPerGear)
        {
            // With a diametral pitch of 4, for example, the span is π/2.
            var span = 2 * Math.PI / diametralPitch;
            // Only this constructor sets the axial geometry, and OT and UG dereference HG. For
            // teeth built by the other constructors, ZT is set instead.
            m_axialGeometry = axialGeometry;
            m_involuteRange = MU.DoubleRange.CreateRangeExplicit(0, span);
            m_k = diametralPitch;
            // The range passed in is copied before the outline is built from it.
            OG = UG(new MU.DoubleRange(hobSizeRange));
        }
        /// <summary>
        /// Construct a theoretical hob tooth.
        /// </summary>
        /// <param name="point">Control point.</param>
        public FCD(VYD point) : base(point)
        {
            // Here ST returns point.BAJT, so the span below is 2π/BAJT: with 12 this is π/6.
            m_k = point.BAJT;
            var span = 2 * Math.PI / ST;
            m_involuteRange = MU.DoubleRange.CreateRangeExplicit(0, span);
            m_toothGeometry = point;
            OG = QG();
        }
        /// <summary>
        /// Construct a theoretical hob tooth.
        /// </summary>
        /// <param name="point">Control point.</param>
        /// <param name="helixGeometry">Helix geometry.</param>
        public FCD(VYD point, CND helixGeometry) : base(point, helixGeometry)
        {
            // Same as the VYD-only constructor, but the helix geometry goes to the base
            // constructor.
            m_k = point.BAJT;
            var span = 2 * Math.PI / ST;
            m_involuteRange = MU.DoubleRange.CreateRangeExplicit(0, span);
            m_toothGeometry = point;
            OG = QG();
        }
        /// <summary>
        /// Involute range.
        /// </summary>
        public MU.DoubleRange BT => m_involuteRange;
        /// <summary>
        /// The source indication for this tooth.
        /// </summary>
        public VYD ZT => m_toothGeometry;
        /// <summary>
        /// Diametral Pitch of the hob.
        /// </summary>
        public double ST => m_k;
        /// <summary>
        /// Axial dimensions.
        /// </summary>
        public GCD HG => m_axialGeometry;
        /// <summary>
        /// Main subroutine for rotating the toolpath profile.
        /// </summary>
        /// <param name="angle">Tooth length in radians.</param>
        /// <param name="toothRange">Range of tooth length to produce points along.</param>
        /// <returns>Side profile.</returns>
        protected virtual List<UZP> OT(double angle, MU.DoubleRange toothRange)
        {
            // The angle argument is ignored, so every angle gets the same side profile.
            return HG.XT(toothRange);
        }
        /// <summary>
        /// Generates the tooth profile.
        /// </summary>
        /// <param name="toothRange">Range of tooth length to plot (inches)</param>
        /// <param name="isRHdir">If true the profile turns in the opposite direction.</param>
        /// <returns>A matrix of n profile points.</returns>
        public List<List<QZP>> TG(MU.DoubleRange toothRange, bool isRHdir = false)
        {
            // Asks for a single whole depth, so i is always 0 and the VG term in DG drops out.
            return DG(toothRange, 1, isRHdir);
        }
        /// <summary>
        /// Generates the tooth profile.
        /// </summary>
        /// <param name="toothRange">Range of tooth length to plot (inches)</param>
        /// <param name="numOfWholeDepths">Number of whole depths to generate the profiles for.</param>
        /// <param name="isRHdir">If true the profile turns in the opposite direction.</param>
        /// <returns>A matrix of n x whole depth profile points going in height for each profile.</returns>
        private List<List<QZP>> DG(MU.DoubleRange toothRange, int numOfWholeDepths, bool isRHdir)
        {
            List<List<QZP>> results = new List<List<QZP>>();
            // One curve is produced for each of the m_numPoints (17) gridded angles across the
            // involute range.
            var values = BT.GriddedValues(m_numPoints);
            foreach (var angle in values)
            {
                // Setting isRHdir flips both the polar angle and the angle-proportional Z term.
                double directionMultiply = isRHdir ? -1 : 1;
                List<QZP> curve = new List<QZP>();
                for (int i = 0; i < numOfWholeDepths; ++i)
                {
                    foreach (var v in OT(angle, toothRange))
                    {
                        // ROA is used as the radius at angle·ET, while QOA becomes the height
                        // before the shift below.
                        var X = v.ROA * Math.Cos(directionMultiply * angle * ET);
                        var Y = v.ROA * Math.Sin(directionMultiply * angle * ET);
                        // Z rises by NG/(2π) per radian of angle and by VG for each further whole
                        // depth, e.g. VG·2 for i = 2.
                        var Z = v.QOA + directionMultiply * NG / 2 / Math.PI * angle
                              + VG * i;
                        curve.Add(new QZP(X, Y, Z));
                    }
                }
                results.Add(curve);
            }
            return results;
        }
        /// <summary>
        /// Builds the outline of the axial section.
        /// </summary>
        /// <param name="toothRange">Range of tooth length to plot (inches)</param>
        /// <returns>The outline curves.</returns>
        private HHE UG(MU.DoubleRange toothRange)
        {
            // Each point list is computed twice, once for its start point and once for its end
            // point.
            var leadingStart = VUV.DG(HG.FT(toothRange));
            var leadingEnd = VUV.WT(HG.FT(toothRange));

            var trailingStart = VUV.DG(HG.CT(toothRange));
            var trailingEnd = VUV.WT(HG.CT(toothRange));

            // The three segments join leadingStart to leadingEnd, then to trailingEnd, then to
            // trailingStart, so the outline is left open between the two start points.
            var surf = new HHE(new GSM[]
            {
                QTE.MN(new UZP(leadingStart.QOA, leadingStart.ROA),
                       new UZP(leadingEnd.QOA, leadingEnd.ROA)),
                QTE.MN(new UZP(leadingEnd.QOA, leadingEnd.ROA),
                       new UZP(trailingEnd.QOA, trailingEnd.ROA)),
                QTE.MN(new UZP(trailingEnd.QOA, trailingEnd.ROA),
                       new UZP(trailingStart.QOA, trailingStart.ROA))
            });
            return surf;
        }
        /// <summary>
        /// Sweeps the verticle section geometry.
        /// </summary>
        /// <param name="toothRange">Range of tooth length to plot (inches)</param>
        /// <returns>A curve cloud.</returns>
        public FYP EG(MU.DoubleRange toothRange)
        {
            // Samples the result of TD at m_numPoints values across toothRange and passes them on
            // with the sweep resolution of 30.
            var vertex = NRM.GT(TD().MT(toothRange.GriddedValues(m_numPoints).ToArray()), m_sweepResolution, 0);
            return new FYP(vertex);
        }
        /// <summary>
        /// Location of the cutting tool.
        /// </summary>
        private Proflare JG(bool reverse)
        {
            // The default value is always replaced by one of the two branches below.
            Proflare noCut = new Proflare();
            if (JT)
            {
                // When JT is set, the tool location is read from the source geometry unchanged.
                noCut = ZT.FPV.MOV;
            }
            else
            {
                // Works on a copy, so the source geometry's JBO is not changed.
                VYD point = new VYD(ZT);
                // The reverse (leading) side adds EBET, and the other side adds JBET.
                point.JBO += reverse ? QT.EBET : QT.JBET;
                noCut = point.FPV.MOV;
            }
            return noCut;
        }
        /// <summary>
        /// Leading flank cutting tool. (reverse hand to visualize profile)
        /// </summary>
        protected override Proflare VT => JG(true);
        /// <summary>
        /// Trailing flank cutting tool. (reverse hand to visualize profile)
        /// </summary>
        protected override Proflare LT => JG(false);
    }
}
