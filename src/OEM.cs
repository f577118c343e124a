/*
 * Models tooth profile modifications and the chart and point data for a profile relief tolerance
 * form. OEM keeps a list of KEM curves, each tied to a position YHAT, plus an optional JEM lead
 * correction. From the lead correction it derives one offset per modification and adds that offset
 * to every value it reports, interpolating through NEM.TG. WEM builds five YEM relief points from
 * roll distances and shifts their limits so the greatest lower limit is zero. It then draws those
 * points, the variation lines and the annotations into a chart, storing layout values in fields
 * that later drawing steps read. BEM holds a least roll distance and derives roll angle, radius
 * and diameter from it on every read.
 */
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{

    /// <summary>
    /// Keeps the profile modifications in one list. Any lead correction adds a per-modification
    /// offset to every value read through CorrectedValue and CorrectedMaximum.
    /// </summary>
    public sealed class OEM : NEM
    {
        #region Private Fields
        /// <summary>
        /// Null means no lead correction. In that case every offset is zero and KT can be true.
        /// </summary>
        private JEM leadCorrection;
        /// <summary>
        /// List indices line up with LeadCorrectionValues, because that list is built by
        /// enumerating this one in the same order.
        /// </summary>
        private List<KEM> profileModifications = new List<KEM>();
        #endregion Private Fields

        #region Public Constructors
        /// <summary>
        /// Pairs the first FG entries of IG (positions) with JG (curves) by index. A lead
        /// correction is added only when XG is nonzero, with PG.DG() as its position and QG.DG() as
        /// its values.
        /// </summary>
        public OEM(YJM P, XEM TT) : base(P)
        {
            for (int index = 0; index < TT.FG; index++)
            {
                AddProfileModification(TT.IG[index], TT.JG[index]);
            }

            if (TT.XG != 0)
            {
                SetLeadCorrection(TT.PG.DG(), TT.QG.DG());
            }

            DG();
        }

        /// <summary>
        /// Each STUG entry becomes a position whose curve combines the shared ZTUG grid with column
        /// RGUG(index). This path never sets a lead correction, so it is the reverse of CT. A table
        /// with 4 columns yields 4 modifications on one grid.
        /// </summary>
        public OEM(YJM P, TYP TT)
           : base(P)
        {
            for (int index = 0; index < TT.STUG.CYL; ++index)
            {
                AddProfileModification(TT.STUG[index], new CEN(TT.ZTUG, TT.RGUG(index)));
            }

            DG();
        }

        /// <summary>
        /// The base receives the owner, then JT reads the modification and lead correction elements
        /// from P.
        /// </summary>
        public OEM(XmlElement P, YJM TT)
           : base(TT)
        {
            JT(P);
        }
        #endregion Public Constructors

        #region Private Methods

        /// <summary>
        /// HG is cast to CCG, so a non-CCG HG throws InvalidCastException here. GT is called with
        /// the YHAT key after every single add.
        /// </summary>
        private void AddProfileModification(double position, CEN values)
        {
            profileModifications.Add(new KEM((CCG)HG, position, values));
            profileModifications.GT(new Func<KEM, double>((KEM modification) => modification.YHAT));
        }

        private void SetLeadCorrection(
                  double position,
                  CEN values)
        {
            leadCorrection = new JEM((CCG)HG, position, values);
        }

        /// <summary>
        /// Delegates to LT on ST, cast to MGV&lt;string, object&gt;, with the key
        /// "LeadCorrectionValues" and CalculateLeadCorrectionValues as the factory. The cast throws
        /// if ST is another type.
        /// </summary>
        private List<double> LeadCorrectionValues => ((MGV<string, object>)ST).LT<List<double>>("LeadCorrectionValues", new Func<List<double>>(CalculateLeadCorrectionValues));

        /// <summary>
        /// Always returns exactly one entry per modification. A new double array is zero-filled, so
        /// indexing by modification index works whether or not a lead correction exists.
        /// </summary>
        private List<double> CalculateLeadCorrectionValues()
        {
            if (leadCorrection == null)
            {
                return new List<double>(new double[profileModifications.Count]);
            }

            return profileModifications.Select(LeadCorrectionOffset).ToList();
        }

        /// <summary>
        /// The offset is the lead curve at this modification's position minus this modification's
        /// curve at the lead's position EHAT. If the lead gives 5 and the modification gives 2,
        /// every value of that modification is raised by 3.
        /// </summary>
        private double LeadCorrectionOffset(KEM modification)
        {
            double leadValue = leadCorrection.BTV(modification.YHAT);
            double profileValue = modification.BTV(leadCorrection.EHAT);
            return leadValue - profileValue;
        }

        /// <summary>
        /// Mirrors each position p to |1 - p|, so 0.2 becomes 0.8 and 1.0 becomes 0. This reverses
        /// the YHAT order, so GT is called again with the YHAT key. The null-conditional call
        /// leaves a missing lead correction untouched.
        /// </summary>
        private void Reorient()
        {
            foreach (KEM modification in profileModifications)
            {
                modification.BHAT(Math.Abs(1 - modification.YHAT));
            }

            profileModifications.GT<KEM, double>(new Func<KEM, double>((KEM modification) => modification.YHAT));

            leadCorrection?.CMAT(true);

            DG();
        }

        /// <summary>
        /// Compares this modification's ZTUG grid with the first modification's through KWP.UT with
        /// 1e-09. The index 0 read never runs on an empty list, because All returns true without
        /// calling the predicate.
        /// </summary>
        private bool HasSameGrid(KEM modification)
        {
            return KWP.UT(profileModifications[0].AMGT.ZTUG, modification.AMGT.ZTUG, 1e-09);
        }

        /// <summary>
        /// Called through Select's index overload, so the index matches the same modification's
        /// entry in LeadCorrectionValues.
        /// </summary>
        private double CorrectedMaximum(KEM modification, int index)
        {
            return modification.GEGT + LeadCorrectionValues[index];
        }

        private double ProfilePosition(int index)
        {
            return profileModifications[index].YHAT;
        }

        /// <summary>
        /// Value callback for NEM.TG in AT: the curve value at the position plus that
        /// modification's lead offset.
        /// </summary>
        private double CorrectedValue(int index, double position)
        {
            return profileModifications[index].BTV(position) + LeadCorrectionValues[index];
        }
        #endregion Private Methods

        #region Public Methods
        /// <summary>
        /// The returned FOV carries Reorient as its action, so the positions are mirrored only when
        /// it is invoked.
        /// </summary>
        public override FOV ET()
        {
            return new FOV(Reorient, "Click to re-orient...");
        }
        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// The base reads first. The list is replaced only when a ProfileModifications element
        /// exists; otherwise the field keeps its initial empty list. Cast&lt;XmlElement&gt; throws
        /// if a child node is not an element.
        /// </summary>
        protected sealed override void JT(XmlElement P)
        {
            base.JT(P);
            if (HRV.LT(P, "ProfileModifications", out XmlElement modificationsElement))
            {
                profileModifications = new List<KEM>();
                foreach (XmlElement element in modificationsElement.Cast<XmlElement>())
                {
                    profileModifications.Add(new KEM(element, (CCG)HG));
                }
            }

            if (HRV.LT(P, "LeadCorrection", out XmlElement leadElement))
            {
                // The lead curve is read from the LeadModification child of LeadCorrection, which
                // is the child that ZHV is given the LeadCorrection element to write into.
                leadCorrection = new JEM(leadElement["LeadModification"], (CCG)this.HG);
            }
        }
        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Calls IOO on every modification and on the lead correction before the base runs. Casting
        /// a null lead correction yields null, so the null-conditional skips it.
        /// </summary>
        public override void QT()
        {
            foreach (KEM modification in profileModifications)
            {
                ((DynamicReportablePropertyCached)modification).IOO();
            }

            ((DynamicReportablePropertyCached)leadCorrection)?.IOO();
            base.QT();
        }

        /// <summary>
        /// Fewer than two modifications always gives false. Otherwise the result is VUV.ST over the
        /// positions in list order.
        /// </summary>
        public override bool RT()
        {
            if (profileModifications.Count < 2)
            {
                return false;
            }

            return VUV.ST<double>(profileModifications.Select((KEM modification) => modification.YHAT));
        }
        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// True only with no lead correction and every modification on the first one's grid. An
        /// empty list gives true.
        /// </summary>
        public override bool KT
        {
            get
            {
                if (leadCorrection != null)
                {
                    return false;
                }

                return profileModifications.All(new Func<KEM, bool>(HasSameGrid));
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns null unless KT holds and at least one modification exists. Rows are grid points
        /// and columns are modifications, with cell (row, column) taken from KPUG(row) of that
        /// column's curve. A grid of 3 and 4 modifications gives a 3 by 4 table.
        /// </summary>
        public override TYP CT()
        {
            if (KT == false || profileModifications.Count == 0)
            {
                return null;
            }

            double[] gridValues = profileModifications[0].AMGT.ZTUG.ToArray();
            double[] positions = (from modification in profileModifications select modification.YHAT).ToArray();
            TYP table = new TYP(gridValues, positions);
            for (int row = 0; row < gridValues.Length; row++)
            {
                for (int column = 0; column < positions.Length; column++)
                {
                    table.set_FCV(row, column, profileModifications[column].AMGT.KPUG(row));
                }
            }

            return table;
        }
        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// The largest of GEGT plus lead offset over all modifications. Max throws
        /// InvalidOperationException when the list is empty.
        /// </summary>
        public override double FT => profileModifications.Select(new Func<KEM, int, double>(CorrectedMaximum)).Max(value => value);
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Writes each element only when there is something in it. JT's presence checks then read
        /// back exactly what was written.
        /// </summary>
        public override void XT(XmlElement P, string TT)
        {
            base.XT(P, TT);
            if (profileModifications.Count != 0)
            {
                XmlElement modificationsElement = HRV.WT(P, "ProfileModifications");
                foreach (KEM modification in profileModifications)
                {
                    modification.ZHV(modificationsElement);
                }
            }

            if (leadCorrection != null)
            {
                XmlElement leadElement = HRV.WT(P, "LeadCorrection");
                leadCorrection.ZHV(leadElement);
            }
        }

        /// <summary>
        /// NEM.TG receives TT before P, plus the last index Count - 1, which is -1 for an empty
        /// list.
        /// </summary>
        public override double AT(double P, double TT)
        {
            Func<int, double> positionOf = ProfilePosition;
            Func<int, double, double> valueAt = CorrectedValue;
            return NEM.TG(positionOf, valueAt, TT, P, this.profileModifications.Count - 1);
        }
        #endregion Public Methods
    }

    /// <summary>
    /// Base for chart items. It holds the owning JQM and a relief offset CTAT that drawing steps
    /// share.
    /// </summary>
    public abstract class VEM : HDV
    {
        #region Private Fields

        private JQM owner;

        private double variationOffset;
        #endregion Private Fields

        #region Protected Constructors

        /// <summary>
        /// Font size passed to the involute text and arrow labels in WEM.
        /// </summary>
        internal float YXE = 12;
        protected VEM(JQM P)
        {
            RTAT = P;
        }
        protected VEM()
        {
        }
        #endregion Protected Constructors

        #region Internal Properties

        internal JQM RTAT
        {
            get
            {
                return owner;
            }

            set
            {
                owner = value;
            }
        }
        /// <summary>
        /// These chain through RTAT, so an instance built with the parameterless constructor throws
        /// NullReferenceException until RTAT is assigned.
        /// </summary>
        internal DZU GXM => RTAT.MFW;
        internal PWU KTAT => GXM.QTGT;
        internal YJM BSE => RTAT.OEAT;
        /// <summary>
        /// Set by AddReliefSeries and read by the variation, outline and annotation steps, which
        /// must therefore run after it.
        /// </summary>
        internal double CTAT
        {
            get
            {
                return variationOffset;
            }

            set
            {
                variationOffset = value;
            }
        }

        internal abstract double KXL { get; }
        #endregion Internal Properties

        #region Internal Methods

        /// <summary>
        /// Hides both axes, their grid lines and the chart walls, leaving only the drawn series,
        /// lines and text.
        /// </summary>
        internal void FTAT(UtilityGUI.Charts.Chart2dDefinition P)
        {
            ((UtilityGUI.Charts.ChartNDDefinition)P).XAxis.HideGridLines = true;
            ((UtilityGUI.Charts.ChartNDDefinition)P).YAxis.HideGridLines = true;
            ((UtilityGUI.Charts.ChartNDDefinition)P).XAxis.Hide = true;
            ((UtilityGUI.Charts.ChartNDDefinition)P).YAxis.Hide = true;

            P.HideChartWalls = true;
        }

        #endregion Internal Methods
    }

    /// <summary>
    /// Draws the relief tolerance form: five relief points with upper and lower limits, an optional
    /// nominal curve, involute variation lines and labels.
    /// </summary>
    [Description("Profile Modification For Dallatia CAD")]
    public sealed class WEM : VEM
    {
        #region Private Fields

        /// <summary>
        /// When true, CreateToleranceChart also adds the nominal relief series.
        /// </summary>
        private bool showNominal;

        /// <summary>
        /// Overwritten every time ATAT computes a value.
        /// </summary>
        private double? involuteRange;

        /// <summary>
        /// Set by AddReliefLabels and read by AddOutlineLines, so the labels must be drawn first.
        /// </summary>
        private double lineGap;
        /// <summary>
        /// Set by ShiftReliefs. AddReliefSeries also subtracts it from the nominal relief so that
        /// curve matches the shifted limits.
        /// </summary>
        private double maximumLowerLimit;
        /// <summary>
        /// Set by AddReliefSeries. The annotation text and arrow label are positioned with it.
        /// </summary>
        private double reliefSpan;
        private readonly float labelSize = 10f;

        #endregion Private Fields

        public WEM(JQM P)
           : base(P)
        {
        }

        public WEM()
        {
        }

        #region Private Properties

        private OQM GearProfile
        {
            get
            {
                return BSE.OUGT;
            }
        }
        #endregion Private Properties

        #region Public Properties
        [Description("This is calculated according to the G-Design program.\r\nInvolute Range = sin(Roll Angle at EAP - Roll Angle at SAP) * Runout")]
        public double? ATAT
        {
            get
            {
                IReadOnlyList<YEM> points = ITAT;
                if (points.Count == 0)
                {
                    return null;
                }

                YEM eap = points.FirstOrDefault(point => point.Name == "EAP");
                if (eap == null)
                {
                    return null;
                }

                YEM sap = points.FirstOrDefault(point => point.Name == "SAP");
                if (sap == null)
                {
                    return null;
                }

                double runout = GXM.MZFT.UseMastasAccuracyGrades ? GXM.RRV.XT : GXM.MZFT.AccuracyGrades.XT;

                involuteRange = Math.Sin(eap.NSDT - sap.NSDT) * runout;
                return involuteRange;
            }
        }

        [Browsable(false)]
        public IReadOnlyList<YEM> ITAT
        {
            get
            {
                double sapRollDistance = GXM.PBFT();
                double eapRollDistance = GXM.NBFT();
                double highPoint = Math.Min(GearProfile.YQAT, GearProfile.HRAT);
                double range = eapRollDistance - sapRollDistance;
                double highPointFraction = (highPoint - sapRollDistance) / range;
                // When EAP equals SAP the fraction is infinite or NaN, and a NaN fails both
                // comparisons, so no clamp applies.
                if (highPointFraction < OverridableBase<double>.TGUG(GXM.MZFT.HighPointMin))
                {
                    highPoint = sapRollDistance + range * OverridableBase<double>.TGUG(GXM.MZFT.HighPointMin);
                }
                else if (highPointFraction > OverridableBase<double>.TGUG(GXM.MZFT.HighPointMax))
                {
                    highPoint = sapRollDistance + range * OverridableBase<double>.TGUG(GXM.MZFT.HighPointMax);
                }

                // Continuing the example, the tip reference is (20 + 19) / 2 = 19.5 and the mid
                // reference is (19 + 10) / 2 = 14.5.
                double tipReference = .5 * (GXM.NBFT() + highPoint);
                double midReference = .5 * (highPoint + sapRollDistance);
                Func<string, OHM> specificationFor = FindSpecification;
                bool specified = GXM.MZFT.SpecifyUpperAndLowerLimitsSeparately;
                // The order EAP, TRP, HP, MRP, SAP must match the labels list in AddReliefLabels
                // and the ToleranceDefinitions order used in the write-back below.
                List<YEM> points = new List<YEM> {
            new YEM(BSE, eapRollDistance, specificationFor("EAP"), specified),
            new YEM(BSE, tipReference, specificationFor("Tip Reference Point"), specified),
            new YEM(BSE, highPoint, specificationFor("High Point"), specified),
            new YEM(BSE, midReference, specificationFor("Mid Reference Point"), specified),
            new YEM(BSE, sapRollDistance, specificationFor("SAP"), specified)
            };

                // Without separate limits the points are shifted on every read. With separate
                // limits, the first read that finds an unflagged definition shifts the points,
                // writes the negated limits back by index and flags every definition. Later reads
                // use those stored limits unshifted and leave maximumLowerLimit at its last value.
                if (specified == false)
                {
                    ShiftReliefs(points);
                }
                else if (GXM.MZFT.ToleranceDefinitions.Any(specification => specification.XKXT == false))
                {
                    ShiftReliefs(points);
                    for (int index = 0; index < points.Count; ++index)
                    {
                        GXM.MZFT.ToleranceDefinitions[index].QKXT = -points[index].KGAT;
                        GXM.MZFT.ToleranceDefinitions[index].KKXT = -points[index].CGAT;
                        GXM.MZFT.ToleranceDefinitions[index].XKXT = true;
                    }
                }

                return points;
            }
        }

        /// <summary>
        /// Subtracts the greatest lower limit from both limits of every point, so the highest lower
        /// limit becomes 0. Lower limits -3, -1 and 2 give a max of 2 and become -5, -3 and 0, and
        /// each upper limit also drops by 2.
        /// </summary>
        private void ShiftReliefs(List<YEM> points)
        {
            maximumLowerLimit = points.Select(new Func<YEM, double>(point => point.CGAT)).Max();

            points.ForEach(ShiftLowerLimit);
            points.ForEach(ShiftUpperLimit);
        }

        #endregion Public Properties

        #region Internal Properties

        /// <summary>
        /// The involute variation is the width between the positive and negative variation lines at
        /// EAP.
        /// </summary>
        internal override double KXL
        {
            get
            {
                return OverridableBase<double>.TGUG(GXM.MZFT.InvoluteVariation);
            }
        }

        #endregion Internal Properties

        /// <summary>
        /// Builds a new chart on every read.
        /// </summary>
        [RWV]
        public UtilityGUI.Charts.Chart2dDefinition NTAT
        {
            get
            {
                return CreateToleranceChart();
            }
        }

        public bool OTAT
        {
            get
            {
                return showNominal;
            }
            set
            {
                showNominal = value;
                onPropertyChanged();
            }
        }

        #region Private Methods

        /// <summary>
        /// The X axis is relief and the Y axis is roll distance, so every point is added as
        /// (relief, roll distance). If TQM.EEAT returns false, only the titled axes are returned.
        /// AddReliefSeries must come before the later steps because it sets reliefSpan and CTAT,
        /// and AddReliefLabels sets lineGap.
        /// </summary>
        private UtilityGUI.Charts.Chart2dDefinition CreateToleranceChart()
        {
            string title = "Profile Tolerance Form With Variation";

            UtilityGUI.Charts.Chart2dDefinition chart = new UtilityGUI.Charts.Chart2dDefinition(title)
            {
                XAxis =
            {
               Title=("Relief"),
               Measurement=MastaAPIUtility.UnitsAndMeasurements.MeasurementType.LengthVeryShort,
            },
                YAxis =
            {
                Title=("Roll Distance"),
                Measurement=MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length,
            }
            };

            if (TQM.EEAT(RTAT.QTGT.MFW, chart) == false)
            {
                return chart;
            }

            YEM sap = ITAT.FirstOrDefault(point => point.Name == "SAP");
            YEM eap = ITAT.FirstOrDefault(point => point.Name == "EAP");
            YEM highPoint = ITAT.FirstOrDefault(point => point.Name == "High Point");

            AddReliefSeries(chart, sap, eap, highPoint);
            AddVariationSeries(chart, sap, eap);

            chart.Colours = new List<System.Drawing.Color>
            {
                System.Drawing.Color.Black
            };
            chart.LinePatterns = new List<Nevron.GraphicsCore.LinePattern>
            {
                Nevron.GraphicsCore.LinePattern.Solid
            };

            AddOutlineLines(chart, sap, eap);
            AddInvoluteAnnotations(chart, sap, eap);

            ((UtilityGUI.Charts.ChartNDDefinition)chart).ChartLegendDefinition.EWQG = false;

            chart.Header = RTAT.Name + " - " + title + " - " + BSE.CGV;

            return chart;
        }

        /// <summary>
        /// Samples the nominal relief at 200 gridded roll distances between the CXL of ITAT.DG()
        /// and ITAT.WT(). The limit series use one point per relief point.
        /// </summary>
        private void AddReliefSeries(
                  UtilityGUI.Charts.Chart2dDefinition chart,
                  YEM sap,
                  YEM eap,
                  YEM highPoint)
        {
            CEN nominal = new CEN
            {
                Name = "Nominal"
            };
            DoubleRange rollDistanceRange = new DoubleRange(ITAT.DG().CXL, ITAT.WT().CXL);
            foreach (double rollDistance in rollDistanceRange.GriddedValues(200, false))
            {
                double profileValue = GearProfile.NQAT(rollDistance);
                double relief = profileValue - GearProfile.OQAT(rollDistance) - maximumLowerLimit;
                double position = rollDistance;
                nominal.FGO(relief, position);
            }

            CEN upperLimit = new CEN()
            {
                Name = "Upper Limit"
            };
            CEN lowerLimit = new CEN()
            {
                Name = "Lower Limit"
            };

            foreach (YEM point in ITAT)
            {
                double position = point.CXL;
                upperLimit.FGO(point.KGAT, position);
                lowerLimit.FGO(point.CGAT, position);
            }

            // The span falls back to 30 when every limit is equal, which keeps the start and label
            // spacing away from zero.
            double minimum = Math.Min(upperLimit.HNUG.Min, lowerLimit.HNUG.Min);
            double maximum = Math.Max(upperLimit.HNUG.Max, lowerLimit.HNUG.Max);
            double span = maximum - minimum;

            if (span != 0)
            {
                reliefSpan = span;
            }
            else
            {
                reliefSpan = 30;
            }

            if (OTAT)
            {
                chart.AddSeriesData(nominal);
            }
            chart.AddSeriesData(upperLimit);
            chart.AddSeriesData(lowerLimit);

            // With a minimum of -5, a maximum of 0 and a span of 5, the start is -12.5. With KXL
            // 2, CTAT becomes 12.5 + 2 = 14.5, placing the variation lines to the right of the
            // limits.
            double start = minimum - (1.5 * reliefSpan);

            chart.XAxis.StartValue = start;
            double labelStep = .1 * Math.Abs(start - upperLimit.HNUG.Min);

            AddReliefLabels(chart, labelStep, start, sap, eap, highPoint);

            CTAT = (1 * Math.Abs(maximum - start)) + KXL;

            FTAT(chart);
        }

        /// <summary>
        /// With start -12.5 and step 1, lines begin at -10.5 and TRP's at -7.5. The label offset is
        /// 0.2 and lineGap is 0.6. Each line stops lineGap short of that point's upper limit.
        /// </summary>
        private void AddReliefLabels(UtilityGUI.Charts.Chart2dDefinition chart, double step, double start, YEM sap, YEM eap, YEM highPoint)
        {
            double lineStart = start + 2 * step;
            double trpLineStart = lineStart + 3 * step;

            float labelOffset = (float)(.2 * step);
            lineGap = 3 * labelOffset;

            List<string> labels = new List<string> { "EAP", "TRP", "HP", "MRP", "SAP" };
            if (labels.Count != ITAT.Count)
            {
                new ArgumentException("Number of labels must equal the number of relief points for Dallatia");
            }

            // The high point counts as near EAP when it lies within 6% of the SAP-to-EAP range
            // below EAP. SAP 10, EAP 20 and HP 19.6 give 0.04, which is under 0.06.
            bool highPointNearEap = ((eap.CXL - highPoint.CXL) / (eap.CXL - sap.CXL)) < 0.06;

            // Here EAP and HP get separate text shifted 3% of the range up and down, 0.3 in that
            // example. The EAP line is solid at width 1, and the others are dashed at width 0.25.
            if (highPointNearEap)
            {
                double textOffset = 0.03 * (eap.CXL - sap.CXL);
                for (int index = 0; index < this.ITAT.Count; index++)
                {
                    YEM point = ITAT[index];

                    float lineWidth = .25f;
                    Nevron.GraphicsCore.LinePattern pattern = Nevron.GraphicsCore.LinePattern.Dash;

                    if (labels[index] == "EAP")
                    {
                        lineWidth = 1f;
                        pattern = Nevron.GraphicsCore.LinePattern.Solid;
                        chart.AddConstLine(UtilityGUI.Charts.CALLEMEXAxis.YZ, point.CXL, System.Drawing.Color.Black, lineStart, point.KGAT - lineGap, pattern, lineWidth);
                        chart.AddText("EAP", lineStart + (3 * labelOffset), point.CXL + textOffset, Nevron.HorzAlign.Left, 6f);
                    }
                    else if (labels[index] == "HP")
                    {
                        chart.AddConstLine(UtilityGUI.Charts.CALLEMEXAxis.YZ, point.CXL, System.Drawing.Color.Black, lineStart, point.KGAT - lineGap, pattern, lineWidth);
                        chart.AddText("HP", lineStart + (3 * labelOffset), point.CXL - textOffset, Nevron.HorzAlign.Left, 6f);
                    }
                    else
                    {
                        if (labels[index] == "TRP")
                        {
                            chart.AddConstLine(UtilityGUI.Charts.CALLEMEXAxis.YZ, point.CXL, System.Drawing.Color.Black, lineStart, point.KGAT - lineGap, labels[index], labelOffset * 2, lineWidth, pattern, 1);
                        }
                        else
                        {
                            chart.AddConstLine(UtilityGUI.Charts.CALLEMEXAxis.YZ, point.CXL, System.Drawing.Color.Black, lineStart, point.KGAT - lineGap, labels[index], labelOffset, lineWidth, pattern, 1);
                        }
                    }
                }

                return;
            }

            // Normal layout: one labelled line per point, with TRP's line starting three steps
            // further along.
            for (int index = 0; index < ITAT.Count; ++index)
            {
                YEM point = ITAT[index];
                double pointLineStart = lineStart;
                if (labels[index] == "TRP")
                {
                    pointLineStart = trpLineStart;
                }

                float lineWidth = .25f;
                Nevron.GraphicsCore.LinePattern pattern = Nevron.GraphicsCore.LinePattern.Dash;

                if (labels[index] == "EAP")
                {
                    lineWidth = 1f;
                    pattern = Nevron.GraphicsCore.LinePattern.Solid;
                }

                chart.AddConstLine(UtilityGUI.Charts.CALLEMEXAxis.YZ, point.CXL, System.Drawing.Color.Black, pointLineStart, point.KGAT - lineGap, labels[index], labelOffset, labelSize, pattern, lineWidth);
            }
        }

        /// <summary>
        /// All three lines start at relief CTAT at SAP. At EAP they end at CTAT, CTAT + KXL and
        /// CTAT - KXL; with CTAT 14.5 and KXL 2 that is 14.5, 16.5 and 12.5.
        /// </summary>
        private void AddVariationSeries(
                  UtilityGUI.Charts.Chart2dDefinition chart,
                  YEM sap,
                  YEM eap)
        {
            CEN positive = new CEN();
            positive.FGO(new UZP(0 + CTAT, sap.CXL));
            positive.FGO(new UZP(KXL + CTAT, eap.CXL));
            positive.Name = "Positive Variation";

            CEN negative = new CEN();
            negative.FGO(new UZP(0 + CTAT, sap.CXL));
            negative.FGO(new UZP(-KXL + CTAT, eap.CXL));
            negative.Name = "Negative Variation";

            CEN none = new CEN();
            none.FGO(new UZP(0 + CTAT, sap.CXL));
            none.FGO(new UZP(0 + CTAT, eap.CXL));
            none.Name = "No Variation";

            chart.AddSeriesData(none);
            chart.AddSeriesData(positive);
            chart.AddSeriesData(negative);
        }

        private void AddOutlineLines(
                  UtilityGUI.Charts.Chart2dDefinition chart,
                  YEM sap,
                  YEM eap)
        {
            // A relief-0 line runs from SAP to 5% of the range past EAP. At EAP a line spans lower
            // to upper limit.
            double margin = .05 * (eap.CXL - sap.CXL);
            double lineStart = sap.CXL;
            double lineEnd = eap.CXL + margin;
            chart.AddConstLine(UtilityGUI.Charts.CALLEMEXAxis.XY, 0, System.Drawing.Color.Black, lineStart, lineEnd, Nevron.GraphicsCore.LinePattern.Solid, 1);

            lineStart = eap.CGAT;
            lineEnd = eap.KGAT;
            chart.AddConstLine(UtilityGUI.Charts.CALLEMEXAxis.YZ, eap.CXL, System.Drawing.Color.Black, lineStart, lineEnd, Nevron.GraphicsCore.LinePattern.Solid, 1);

            // Further lines at EAP and SAP are inset by lineGap multiples, so they stop short of
            // the labels and the variation lines.
            lineStart = eap.CGAT + lineGap;
            lineEnd = -KXL + CTAT - (2 * lineGap);
            chart.AddConstLine(UtilityGUI.Charts.CALLEMEXAxis.YZ, eap.CXL, System.Drawing.Color.Black, lineStart, lineEnd, Nevron.GraphicsCore.LinePattern.Solid, 1);

            lineStart = 0 + (2 * lineGap);
            lineEnd = CTAT - (2 * lineGap);
            chart.AddConstLine(UtilityGUI.Charts.CALLEMEXAxis.YZ, sap.CXL, System.Drawing.Color.Black, lineStart, lineEnd, Nevron.GraphicsCore.LinePattern.Solid, 1);
        }

        /// <summary>
        /// Text sits 7.5% of the range past EAP, half a relief span below EAP's upper limit. The
        /// arrow spans the CTAT to CTAT - KXL variation width, 0.01875 of the range past EAP, with
        /// a head a quarter of its span.
        /// </summary>
        private void AddInvoluteAnnotations(
                  UtilityGUI.Charts.Chart2dDefinition chart,
                  YEM sap,
                  YEM eap)
        {
            double textPosition = eap.CXL + (.075 * (eap.CXL - sap.CXL));
            double textRelief = eap.KGAT - (.5 * reliefSpan);
            chart.AddText("INVOLUTE" + Environment.NewLine + "PROFILE", textRelief, textPosition, Nevron.HorzAlign.Center, YXE);

            double labelRelief = 0.5 * reliefSpan;

            double arrowSpan = 0.75 * (textPosition - eap.CXL);
            double arrowPosition = textPosition - arrowSpan;
            double arrowHead = .25 * arrowSpan;

            UZP arrowStart = new UZP(CTAT, arrowPosition);
            UZP arrowEnd = new UZP(-KXL + CTAT, arrowPosition);
            double labelPosition = textPosition;

            chart.AddArrowedAndLabelledAnnotations(UtilityGUI.Charts.CALLEMEXAxis.XY, arrowStart, arrowEnd, arrowHead, "INVOLUTE" + Environment.NewLine + "VARIATION", true, labelPosition, labelRelief, YXE);
        }
        #endregion Private Methods

        #region Public Properties
        public override string Name
        {
            get
            {
                return "Profile Modification for Dallatia CAD";
            }
        }
        #endregion Public Properties

        /// <summary>
        /// Returns null when no definition has the name. The YEM constructor then throws on
        /// GT.Name.
        /// </summary>
        private OHM FindSpecification(string name)
        {
            return GXM.MZFT.ToleranceDefinitions.FirstOrDefault(specification => specification.Name == name);
        }

        private void ShiftLowerLimit(YEM point)
        {
            point.HGAT(point.CGAT + (-maximumLowerLimit));
        }

        private void ShiftUpperLimit(YEM point)
        {
            point.TGAT(point.KGAT + (-maximumLowerLimit));
        }
    }

    /// <summary>
    /// One relief point. Its FXL is NQAT minus OQAT at the roll distance, and its limits are the
    /// negated QKXT and KKXT of its specification.
    /// </summary>
    [Description("Profile Relief Specification For Dallatia")]
    public sealed class YEM : EJM
    {
        #region Private Fields

        private double rollAngle;
        #endregion Private Fields

        /// <summary>
        /// Writes into the specification: RKXT is set to DT, and CKXT and FKXT become -(FXL ∓ JKXT
        /// / 2). FXL 10 and JKXT 4 give -8 and -12.
        /// </summary>
        public YEM(YJM P, double TT, OHM GT, bool DT) : base (GT.Name,TT,P)
        {
            NSDT = P.RIV.MFW.RD(TT);
            FXL = P.OUGT.NQAT(TT) - P.OUGT.OQAT(TT);

            GT.RKXT = DT;

            GT.CKXT = -(FXL - (OverridableBase<double>.TGUG(GT.JKXT) / 2));
            GT.FKXT = -(FXL + (OverridableBase<double>.TGUG(GT.JKXT) / 2));

            KGAT = -GT.QKXT;
            CGAT = -GT.KKXT;
        }

        #region Public Properties

        [SFL("Roll Angle", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.RollAngle, new UVL[] { })]
        public double NSDT
        {
            get
            {
                return rollAngle;
            }
            private set
            {
                rollAngle = value;
            }
        }

        /// <summary>
        /// Text in the form "upper / lower", each value converted by SCV.SU.QXY and rounded to 2
        /// decimals.
        /// </summary>
        public string STAT
        {
            get
            {
                int decimals = 2;
                return Math.Round(SCV.SU.QXY(KGAT), decimals) + " / " + Math.Round(SCV.SU.QXY(CGAT), decimals);
            }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Used by ShiftLowerLimit, since CGAT is not otherwise set after construction.
        /// </summary>
        public void HGAT(double P)
        {
           CGAT = P;
        }

        public void TGAT(double P)
        {
          KGAT = P;
        }
        #endregion Public Methods
    }

    /// <summary>
    /// Alignment record for a gear. Only UT, QT and RT are stored, and every other value is derived
    /// from UT.
    /// </summary>
    [Description("Gear Alignment")]
    public sealed class BEM
    {
        #region Private Fields

        private readonly EYM gear;

        private double leastRollDistance;

        private double alignmentValue;

        private int firstToothIndex;
        #endregion Private Fields

        #region Public Constructors

        public BEM(EYM P)
        {
            gear = P;
        }
        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Setting this changes MT, ET and JT, which call CGM.AD with the current value on each
        /// read.
        /// </summary>
        [Description("The least roll distance of the teeth in contact.")]
        [SFL("Roll Distance", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
        public double UT
        {
            get
            {
                return leastRollDistance;
            }
            set
            {
                leastRollDistance = value;
            }
        }

        [SFL("Roll Angle", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.RollAngle, new UVL[] { })]
        [Description("Roll angle of the tooth at the least roll distance of the teeth in contact.")]
        public double MT
        {
            get
            {
                return CGM.AD(gear, UT, CylindricalGearProfileMeasurementType.RollAngle);
            }
        }

        [Description("Radius of the contact on the tooth at the least roll distance of the teeth in contact.")]
        [SFL("Radius", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
        public double ET
        {
            get
            {
                return CGM.AD(gear, UT, CylindricalGearProfileMeasurementType.Radius);
            }
        }

        [SFL("Diameter", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length, new UVL[] { })]
        [Description("Diameter of the contact on the tooth at the least roll distance of the teeth in contact.")]
        public double JT
        {
            get
            {
                return CGM.AD(gear, UT, CylindricalGearProfileMeasurementType.Diameter);
            }
        }

        public double QT
        {
            get
            {
                return alignmentValue;
            }
            set
            {
                alignmentValue = value;
            }
        }

        [Description("For external gears this is the tooth with the least roll distance. For internal gears this is the tooth with the greatest roll distance.")]
        public int RT
        {
            get
            {
                return firstToothIndex;
            }
            set
            {
                firstToothIndex = value;
            }
        }
        #endregion Public Properties

        #region Public Methods

        public override string ToString()
        {
            // UT is formatted through SCV.SD.TEQG with true, and RT is shown as the first tooth
            // index.
            return "Roll Distance = " + SCV.SD.TEQG(UT, true) + ", FirstToothIndex = " + RT;
        }
        #endregion Public Methods
    }
}
