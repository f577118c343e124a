/*
 * Builds contact-result surfaces for a gear of a gear set from a collection of mesh results, and
 * caches each stage in TT under string keys. Raw profile points (YT, supplied by the subclass's
 * RT) are gridded (OT through CT), then wrapped with measurement axes (NT for grids, WT for the
 * raw points). A static per-result-type table of contour options is shared by all instances and
 * updated from every surface handed out. BT and ZT render a surface off-screen. EG, KT and UG
 * build plotted meshes, kept by surface name in TG with their plot settings in DG, and rebuild one
 * when the contour options no longer match. IJG reads the points from each mesh result's contact
 * points, can merge tip surfaces into the grid and converts heights for the gear.
 */
using System;
using System.Linq;
using CALLEMEX.Geometry;
using CALLEMEX.MathUtility;
using System.Collections.Generic;
using CALLEMEX.UtilityGUI;
using CALLEMEX.UtilityGUI.Charts;
using System.Drawing;
using CALLEMEX.Gears.LTCA;

namespace CALLEMEX
{
    public abstract class CJG
    {
        private readonly IEnumerable<ATU> meshResults;
        private readonly CCU gearSet;
        private readonly int refinement;
        /// <summary>
        /// Plotted meshes by surface name; DG holds the plot settings each was built with, and EG
        /// compares those with the current contour options to decide on a rebuild.
        /// </summary>
        private Dictionary<string, HWM> meshes;
        private Dictionary<string, VVP> plotSettings;

        protected abstract FYP RT(JCU gear, ContactResultType resultType, Gears.ContactResultLocation location);

        protected abstract void KT(JCU gear, Gears.LTCA.ContactResultType resultType, GTU settings, bool includeTips, string surfaceName);

        /// <summary>
        /// Cache that NT, OT, WT and YT read through LT. Each key is a prefix plus the gear's name
        /// and the result type, and for gridded surfaces also the tips flag.
        /// </summary>
        protected HGV TT = new HGV();

        protected CJG(IEnumerable<ATU> meshResults, CCU gearSet, int refinement)
        {
            this.meshResults = meshResults;
            this.gearSet = gearSet;
            this.refinement = refinement;
            TG = new Dictionary<string, HWM>();
            DG = new Dictionary<string, VVP>();
        }

        /// <summary>
        /// Static, so every instance and every gear share one contour setup per result type; FT
        /// creates each entry on first request.
        /// </summary>
        private static readonly Dictionary<ContactResultType, ContourRangeOptions> contourOptions = new Dictionary<ContactResultType, ContourRangeOptions>();
        /// <summary>
        /// Returns the stored options for a result type, or creates them with that type's
        /// measurement and transparency off and stores them, so later calls get the stored entry.
        /// </summary>
        public static ContourRangeOptions FT(ContactResultType resultType)
        {
            if (!contourOptions.TryGetValue(resultType, out ContourRangeOptions value))
            {
                value = new ContourRangeOptions { MeasurementBase = ResultMeasurement(resultType), SupportsTransparency = false };
                contourOptions[resultType] = value;
            }
            return value;
        }

        /// <summary>
        /// Pushes a surface's value range into the automatic contour minimum and maximum for its
        /// result type; NT and WT call this on every surface they return.
        /// </summary>
        public static void XT(ContactResultType resultType, DoubleRange range)
        {
            var contourRangeOptions = FT(resultType);
            contourRangeOptions.SetMinimumValueForContourAuto(range.Min);
            contourRangeOptions.SetMaximumValueForContourAuto(range.Max);
        }

        // The quantities contact results are shown in, by the kind of number they are.
        private static readonly GFV Temperature = new GFV(CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Temperature, new KFV("°C", 1.0));
        private static readonly GFV Power = new GFV(CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Power, new KFV("W", 1.0));
        private static readonly GFV PressureTimesSlidingSpeed = new GFV(CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Pressure, new KFV("N/mm²·m/s", 1e6));

        /// <summary>
        /// The quantity a contact result is shown in: loads per unit length in N/mm, pressures in
        /// N/mm², the small lengths (half widths, deflections, films, gaps) in μm, speeds in m/s,
        /// probabilities in %, ratios without a unit.
        /// </summary>
        protected static GFV ResultMeasurement(ContactResultType resultType)
        {
            // Number types without a case here, such as plain ratios, fall to SCV.VU.
            switch (resultType.TonumberType())
            {
                case NumberType.ForcePerUnitLength: return SCV.BG;
                case NumberType.Pressure: return SCV.Pressure;
                case NumberType.Length: return SCV.SU;
                case NumberType.Speed: return SCV.YU;
                case NumberType.Probability: return SCV.MD;
                case NumberType.Temperature: return Temperature;
                case NumberType.Power: return Power;
                case NumberType.PressureTimesSlidingSpeed: return PressureTimesSlidingSpeed;
                default: return SCV.VU;
            }
        }

        /// <summary>
        /// Whether a contact result is a scuffing one, whose colour range runs the other way
        /// (as its colours do, ContactResultTypeExtensions.GetColours).
        /// </summary>
        protected static bool IsScuffing(ContactResultType resultType) =>
            !ContactResultTypeExtensions.AllNonScuffingTypes().Contains(resultType);

        protected IEnumerable<ATU> AT { get { return meshResults; } }
        protected CCU IT { get { return gearSet; } }
        protected int PT { get { return refinement; } }

        /// <summary>
        /// Returns the gridded surface for a gear and result type, wrapped with the first two
        /// entries of axes and the result's measurement, so axes needs at least two entries. It is
        /// cached apart from the plain grid from OT.
        /// </summary>
        public YOM NT(JCU gear, ContactResultType resultType, GFV[] axes, bool includeTips)
        {
            var yom = ((MGV<string, object>)this.TT).LT(
            "MeasuredGriddedSurface" + gear.Name + resultType + includeTips.ToString(),
            () =>
            {
                TYP typ = OT(gear, resultType, includeTips);
                if (typ == (TYP)null)
                    return (YOM)null;
                return new YOM(typ, axes[0], axes[1], ResultMeasurement(resultType));
            });
            // Runs on every call, not only when the surface is first built, so the shared contour
            // options and labels follow this surface even when it comes from the cache.
            XT(resultType, yom.FCIT);
            // PCIT is read after XT has fed in this surface's values, so it reflects them.
            yom.PCIT = FT(resultType).DenormalisedContourRange();
            SetSurfaceLabels(yom, gear, resultType);
            return yom;
        }

        /// <summary>
        /// The grid is cached under its own key, so NT and FG share one grid per gear, result type
        /// and tips flag.
        /// </summary>
        public TYP OT(JCU gear, ContactResultType resultType, bool includeTips) =>
            ((MGV<string, object>)this.TT).LT("ContactChartSurface" + gear.Name + resultType + includeTips.ToString(),
            () => this.CT(gear, resultType, includeTips));

        /// <summary>
        /// The base version ignores includeTips: it grids the YT points, passing YDM.LYY.SLXT and
        /// YDM.LYY.SLXT times the refinement PT to JOM.GT. For example, a refinement of 2 doubles
        /// the third argument.
        /// </summary>
        protected virtual TYP CT(JCU gear, ContactResultType resultType, bool includeTips)
        {
            FYP fyp = YT(gear, resultType);
            return JOM.GT(fyp, YDM.LYY.SLXT, YDM.LYY.SLXT * PT);
        }

        /// <summary>
        /// Like NT, but wraps the raw profile points from YT instead of a grid, so neither the tips
        /// flag nor the refinement applies.
        /// </summary>
        public YOM WT(JCU gear, ContactResultType resultType, GFV[] axes)
        {
            var yom = ((MGV<string, object>)this.TT).LT("MeasuredIrregularSurface" + gear.Name + resultType,
            () =>
            {
                return YT(gear, resultType) is FYP fyp ? new YOM(fyp, axes[0], axes[1], ResultMeasurement(resultType)) : (YOM)null;
            });
            XT(resultType, yom.FCIT);
            yom.PCIT = FT(resultType).DenormalisedContourRange();
            SetSurfaceLabels(yom, gear, resultType);
            return yom;
        }

        /// <summary>
        /// Raw profile-location points from the subclass's RT, cached; the base CT and WT both
        /// start from them.
        /// </summary>
        public FYP YT(JCU gear, ContactResultType resultType) =>
            ((MGV<string, object>)this.TT).LT("ContactChartIrregularSurface" + gear.Name + resultType,
            () => RT(gear, resultType, Gears.ContactResultLocation.Profile));

        /// <summary>
        /// Draws onto the chart control named "Contact Chart" and returns a renderer by that name.
        /// With hasSurface false only a message header is set and surface is never read, so it may
        /// be null, as ST returns then.
        /// </summary>
        public static OffScreenChartRenderer BT(YOM surface, bool hasSurface, bool isEffectiveFaceWidth, string header, string legendHeader, bool invertY, bool invertX, bool colourOption)
        {
            var mathChartWPFControl = OffScreenChartRenderer.MathChartControl("Contact Chart");
            var mathChart = mathChartWPFControl.Chart;
            ZTU.TT(mathChartWPFControl, isEffectiveFaceWidth, false, null, null);
            mathChart.Clear();

            if (hasSurface)
            {
                var contourColors = GuiSettings.Instance.ColourProvider.FullRange(colourOption);
                mathChartWPFControl.SetChartHeader(header);
                mathChartWPFControl.SetLegendHeader(legendHeader);
                mathChart.PlotMeshContourFlat(surface, contourColors);
                mathChart.SetAxisRulerInverted(CALLEMEXAxis.CHART_Y_RULER, invertY);
                mathChart.SetAxisRulerInverted(CALLEMEXAxis.CHART_X_RULER, invertX);
            }
            else
            {
                mathChartWPFControl.SetChartHeader("Mesh isn\'t loaded or isn\'t rotating");
            }
            return new OffScreenChartRenderer("Contact Chart");
        }

        /// <summary>
        /// The title defaults to the settings' name, the legend is the result name with its unit,
        /// and IsScuffing picks the colour option. The axis inversions come from the gear through
        /// AGL and XGL.
        /// </summary>
        public OffScreenChartRenderer ZT(JCU gear, ContactResultType resultType, GTU settings, bool includeTips, string title = null)
        {
            string chartTitle = title ?? settings.Name;
            string legend = resultType.NameWithUnitSymbol();
            YOM surface = ST(gear, resultType, settings, includeTips);
            // DZU gears get the effective-face-width layout, matching the labels SetSurfaceLabels
            // gives them.
            bool isEffectiveFaceWidth = (gear is DZU);

            return BT(surface, settings.JDGT, isEffectiveFaceWidth,
                        chartTitle, legend, gear.AGL(IT), gear.XGL(settings.XVV), IsScuffing(resultType));
        }

        /// <summary>
        /// Returns null when settings.JDGT is false. Otherwise FVV chooses the gridded form (NT,
        /// with tips as given) or the raw-point form (WT), both with axes from settings.NVV(gear).
        /// </summary>
        public YOM ST(JCU gear, ContactResultType resultType, GTU settings, bool includeTips)
        {
            YOM yom = null;
            if (settings.JDGT)
                yom = settings.FVV ? NT(gear, resultType, settings.NVV(gear), includeTips) : WT(gear, resultType, settings.NVV(gear));
            return yom;
        }

        private void SetSurfaceLabels(YOM surface, JCU gear, ContactResultType resultType)
        {
            // DZU gears are labelled by effective face width with the gear's name; all other gears
            // by positions along face width and tooth height.
            bool flag = gear is DZU;
            surface.UCIT = flag ? "Effective Face Width" : "H - along Face Width";
            surface.MCIT = flag ? string.Format("{0} {1}", (object)gear.Name, (object)YDM.LYY.GWXT) : "V - along Tooth Height";
            surface.TCIT = ZTU.GT();
            surface.GCIT = ZTU.DT(flag);
            // Reads as the gear set's name, " in ", a name taken from the gear, " - ", then the
            // result type's display text.
            surface.ECIT = IT.Name + " in " + gear.QTGT.LVRT.CHV + " - " + JMV.ZT<ContactResultType>(resultType);
            surface.DCIT = ResultMeasurement(resultType);
        }

        public Dictionary<string, HWM> TG { get => meshes; set => meshes = value; }
        public Dictionary<string, VVP> DG { get => plotSettings; set => plotSettings = value; }

        /// <summary>
        /// Builds a mesh through QVM inside the callback in semi-transparent blue (alpha 150 of
        /// 255), then records it and its settings under key. The dictionary indexer replaces any
        /// earlier entry, so an old mesh must be freed first, as EG does.
        /// </summary>
        protected void UG(List<List<QZP>> points, List<List<double>> values, VVP settings, string key)
        {
            HWM hwm = null;
            QVM.MU(ref hwm, new Action(() =>
            {
                QVM.AD();
                Color colour = Color.FromArgb(150, Color.Blue);
                QVM.OG(colour, true);
                QVM.LG(points, values, settings);
                QVM.OD();
            }));
            TG[key] = hwm;
            DG[key] = settings;
        }

        /// <summary>
        /// Builds the named mesh if none exists. If one does, it rebuilds only when the contour
        /// range or the below-minimum or above-maximum setting differs from what DG stored, freeing
        /// the old mesh with QVM.HU first.
        /// </summary>
        public void EG(JCU gear, ContactResultType resultType, GTU settings, bool includeTips, string surfaceName)
        {
            if (!(TG.ContainsKey(surfaceName)))
            {
                KT(gear, resultType, settings, includeTips, surfaceName);
            }
            else
            {
                VVP vvp = DG[surfaceName];
                ContourRangeOptions contourRangeOptions = FT(resultType);
                // For example, after XT widens the range for this result type, the stored ET no
                // longer equals ContourRange() and the mesh is drawn again.
                if (vvp.ET != contourRangeOptions.ContourRange() || vvp.JT != contourRangeOptions.ValuesBelowMinimumSetting || vvp.QT != contourRangeOptions.ValuesAboveMaximumSetting)
                {
                    HWM mesh = TG[surfaceName];
                    QVM.HU(ref mesh);
                    KT(gear, resultType, settings, includeTips, surfaceName);
                }
            }
        }

    }

    public sealed class IJG : CJG
    {
        /// <summary>
        /// When true, heights are left as stored rather than converted by CGM.PD for the gear.
        /// </summary>
        private readonly bool keepUntransformed;

        public IJG(IEnumerable<ATU> meshResults, CCU gearSet, int refinement = 1, bool keepUntransformed = false) : base(meshResults, gearSet, refinement)
        {
            this.keepUntransformed = keepUntransformed;
        }

        /// <summary>
        /// Grids all profile points with heights unconverted, because QG gets false here. It can
        /// merge the two tip surfaces on the same grid, then converts each STUG entry through
        /// CGM.PD unless keepUntransformed is set, so the gear must then be a DZU.
        /// </summary>
        protected override TYP CT(JCU gear, ContactResultType resultType, bool includeTips)
        {
            TYP typ = JOM.GT(QG(gear, resultType, Gears.ContactResultLocation.Profile, false), YDM.LYY.SLXT, YDM.LYY.SLXT * PT);
            // Tips are merged only when asked for and at least one contact point of some mesh
            // result has PT set.
            if (includeTips && HasTipPoints)
            {
                // Tip A is merged before tip B. Each tip grid is made on typ's own ranges and
                // counts, so Combine can index it cell by cell.
                typ = Combine(resultType, typ, CreateTipSurface(gear, resultType, Gears.ContactResultLocation.TipGearA, typ));
                typ = Combine(resultType, typ, CreateTipSurface(gear, resultType, Gears.ContactResultLocation.TipGearB, typ));
            }
            if (!keepUntransformed)
            {
                for (int i = 0; i != typ.STUG.CYL; ++i)
                    typ.STUG[i] = CGM.PD((DZU)gear, typ.STUG[i]);
            }
            return typ;
        }

        /// <summary>
        /// The surface P with the surface TT (on the same grid) merged into it point by point, as
        /// values from other points merge by the result's kind (ContactResultTypeExtensions.Default).
        /// </summary>
        private static TYP Combine(ContactResultType resultType, TYP P, TYP TT)
        {
            // Rows run over ZTUG and columns over STUG of P, so TT needs at least as many of each.
            // P is changed in place and also returned.
            for (int row = 0; row < P.ZTUG.Length; row++)
            {
                for (int column = 0; column < P.STUG.Length; column++)
                {
                    P[row, column] = resultType.Default(new Value(P[row, column]), new Value(TT[row, column])).Number;
                }
            }
            return P;
        }

        /// <summary>
        /// When the gear is ITGT at tip A, or PTGT at tip B, builds a grid the size and ranges of
        /// surface and fills only its edge column from the tip lines. Every other pair grids the
        /// tip points over surface's ranges and counts.
        /// </summary>
        private TYP CreateTipSurface(JCU gear, ContactResultType resultType, Gears.ContactResultLocation location, TYP surface)
        {
            var tipPoints = QG(gear, resultType, location, false);
            if (gear != IT.ITGT || location != Gears.ContactResultLocation.TipGearA)
            {
                if (gear != IT.PTGT || location != Gears.ContactResultLocation.TipGearB)
                    return JOM.GT(tipPoints, surface.ZTUG.Count(), KWP.MT(surface.ZTUG), surface.STUG.Count(), KWP.MT(surface.STUG));
            }
            TYP typ = new TYP(KWP.MT(surface.ZTUG), surface.ZTUG.Count(), KWP.MT(surface.STUG), surface.STUG.Count());
            tipPoints.RT.ForEach((line) =>
            {
                // Only lines with two or more points become a CEN curve; the span of its ZTUG
                // decides which rows it covers.
                if (line.Count > 1)
                {
                    CEN cen = new CEN(KWP.IT(line));
                    DoubleRange range = KWP.MT(cen.ZTUG);
                    // The edge column is the first when gear.AGY is set, otherwise the last.
                    var column = gear.AGY ? 0 : surface.STUG.Count() - 1;
                    for (int i = 0; i < surface.ZTUG.Count(); i++)
                    {
                        // A row qualifies when its coordinate lies in the line's span. The first
                        // or last row also qualifies when its neighbour does, so a line ending
                        // just inside the grid still reaches the edge row.
                        if (KWP.XT(typ.ZTUG[i], range.Min, range.Max, true) ||
                            (i == 0 && KWP.XT(typ.ZTUG[i + 1], range.Min, range.Max, true)) ||
                            (i == typ.ZTUG.Count() - 1 && KWP.XT(typ.ZTUG[i - 1], range.Min, range.Max, true)))
                        {
                            // The value is read off the curve at that row, held flat beyond its
                            // ends, then clamped to tipPoints.JT. For example, with JT from 0 to
                            // 50, a reading of 62 becomes 50.
                            double num = cen.XPUG(typ.ZTUG[i], ExtrapolationOptions.Flat);
                            if (num > tipPoints.JT.Max)
                            {
                                num = tipPoints.JT.Max;
                            }
                            else if (num < tipPoints.JT.Min)
                            {
                                num = tipPoints.JT.Min;
                            }
                            // Where several lines reach the same cell, the largest value is kept.
                            if (num > typ.get_FCV(i, column))
                            {
                                typ.set_FCV(i, column, num);
                            }
                        }
                    }
                }
            });
            return typ;
        }

        /// <summary>
        /// Returns null when there are no mesh results. Otherwise it builds one point set per mesh
        /// result, and a set is added to fyp only when VUV.TG accepts it.
        /// </summary>
        protected FYP QG(JCU gear, ContactResultType resultType, Gears.ContactResultLocation location, bool convertHeight)
        {
            if (AT == null)
                return null;
            FYP fyp = new FYP();
            foreach (ATU atu in AT)
            {
                List<QYU.NWU> contactPoints = ((PDU)atu).IHRT.DT;
                List<QZP> points = new List<QZP>();
                double[] results = atu.KVQT(resultType);
                int index = 0;
                contactPoints.ForEach((point) =>
                {
                    // For gear ITGT each contact point is read from its NT side; any other gear
                    // reads the OT side.
                    UZP uzp = (gear == IT.ITGT) ? point.NT : point.OT;
                    // Converts only when asked and keepUntransformed is false. RT asks, but CT's
                    // call does not, because CT converts the grid after gridding.
                    double height = (!keepUntransformed && convertHeight) ? CGM.PD((DZU)gear, uzp.ROA) : uzp.ROA;
                    // Calls with location value 0 keep points without PT, tip A keeps points with
                    // CT, and tip B keeps points with FT.
                    if (((location == 0) && !point.PT) ||
                        (location == Gears.ContactResultLocation.TipGearA && point.CT) ||
                        (location == Gears.ContactResultLocation.TipGearB && point.FT))
                    {
                        points.Add(new QZP(uzp.QOA, height, results[index]));
                    }
                    // Results are paired with contact points by position, so the index advances
                    // for every point, kept or not.
                    ++index;
                });
                if (VUV.TG<QZP>(points))
                    fyp.KT(points);
            }
            return fyp;
        }

        /// <summary>
        /// Raw points handed to the base class come with converted heights, so WT shows converted
        /// heights too.
        /// </summary>
        protected override FYP RT(JCU gear, ContactResultType resultType, Gears.ContactResultLocation location) => QG(gear, resultType, location, true);

        /// <summary>
        /// True when any contact point of any mesh result has PT; every mesh result must be a PDU
        /// for the cast.
        /// </summary>
        private bool HasTipPoints => AT.Cast<PDU>().Any((PDU item) => item.IHRT.DT.Any((QYU.NWU point) => point.PT));

        /// <summary>
        /// Chooses one FG entry through VUV.MT, keyed on ET or MT as PLG.LYY.WJUT selects. It
        /// returns that entry's JT and passes out its UT as position.
        /// </summary>
        public double KG(JCU gear, out double position, bool includeTips)
        {
            List<QYU.VWU> kg = FG(gear, includeTips);
            QYU.VWU source = PLG.LYY.WJUT ? VUV.MT<QYU.VWU, double>(kg, (QYU.VWU item) => item.ET) : VUV.MT<QYU.VWU, double>(kg, (QYU.VWU item) => item.MT);
            position = source.UT;
            return source.JT;
        }

        /// <summary>
        /// For each grid column it records the peak ForcePerUnitLength, the peak MaxPressure over
        /// the same cells, and the peak load divided by the mean load. For example, column loads 2,
        /// 4 and 6 give peak 6, mean 4 and ratio 1.5. Peaks start at 0, so negative values count as
        /// 0, and a column of zeros gives a NaN ratio.
        /// </summary>
        public List<QYU.VWU> FG(JCU gear, bool includeTips)
        {
            TYP typ1 = OT(gear, ContactResultType.ForcePerUnitLength, includeTips);
            TYP typ2 = OT(gear, ContactResultType.MaxPressure, includeTips);
            List<QYU.VWU> kg = new List<QYU.VWU>();
            for (int index2 = 0; index2 < typ1.STUG.CYL; ++index2)
            {
                double val1_1 = 0.0;
                double num1 = 0.0;
                double val1_2 = 0.0;
                for (int index1 = 0; index1 < typ1.ZTUG.CYL; ++index1)
                {
                    double fcv = (double) typ1.get_FCV(index1, index2);
                    val1_1 = Math.Max(val1_1, fcv);
                    val1_2 = Math.Max(val1_2, (double) typ2.get_FCV(index1, index2));
                    num1 += fcv;
                }
                double num2 = num1 / (double) typ1.ZTUG.CYL;
                // Position is the column index over the column count, so it runs from 0 up to but
                // not including 1.
                double t = (double) index2 / (double) typ1.STUG.CYL;
                kg.Add(new QYU.VWU(t, val1_1, val1_2, val1_1 / num2));
            }
            return kg;
        }

        protected override void KT(JCU gear, ContactResultType resultType, GTU settings, bool includeTips, string surfaceName)
        {
            // The gridded path always asks NT for tips, whatever includeTips holds.
            YOM yom = settings.FVV ? NT(gear, resultType, settings.NVV(gear), true) : WT(gear, resultType, settings.NVV(gear));
            List<List<QZP>> points = new List<List<QZP>>();
            List<List<double>> values = new List<List<double>>();
            for (int index1 = 0; index1 < yom.QCIT; ++index1)
            {
                List<QZP> row = new List<QZP>();
                List<double> rowValues = new List<double>();
                for (int index2 = 0; index2 < yom.RCIT; ++index2)
                {
                    // Each cell contributes its value and a point from XG, built row by row so
                    // points and values line up.
                    rowValues.Add(yom.JCIT[index1, index2].MT);
                    row.Add(XG(gear, yom, index1, index2));
                }
                points.Add(row);
                values.Add(rowValues);
            }
            // Both ends of the surface's NCIT range are passed through its measurement DCIT.RXY.
            var doubleRange = new DoubleRange(yom.DCIT.RXY(yom.NCIT.Min), yom.DCIT.RXY(yom.NCIT.Max));
            // Stores the current below-minimum and above-maximum choices so that EG can later
            // detect a change to them.
            var plotSettings = new VVP(doubleRange, resultType.GetColours(false)) { JT = FT(resultType).ValuesBelowMinimumSetting, QT = FT(resultType).ValuesAboveMaximumSetting };
            UG(points, values, plotSettings, surfaceName);
        }

        /// <summary>
        /// Turns a cell's UT and DT into a point through the gear's LZFT and AZFT, using the flanks
        /// of the first mesh result. It needs at least one mesh result and a DZU gear.
        /// </summary>
        protected QZP XG(JCU gear, YOM surface, int row, int column)
        {
            var cylindricalFlanks = ((PDU)AT.First()).EUGT.OBQT;
            return ((DZU)gear).AZFT((QYU)IT, ((DZU)gear).LZFT(surface.JCIT[row, column].UT), surface.JCIT[row, column].DT, cylindricalFlanks);
        }
    }
}
