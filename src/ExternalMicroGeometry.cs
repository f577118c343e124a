/*
 * Reads a line-based micro geometry measurement stream into profile and lead curves, builds a
 * lead-with-variation chart for CAD output, and declares a base for analyses of external micro
 * geometry. The file reader does all its parsing in its constructor. Header lines set the file
 * type, units and expected counts. Block lines switch a small state machine, and data lines are
 * converted to positions and deviations using the scalers from the latest header. After reading,
 * the curves are checked and their assessment spans are padded. The chart class computes its data,
 * offsets and axis limits in one ordered pass, with fields shared between its helper methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using Nevron;
using Nevron.GraphicsCore;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.UtilityGUI.Charts;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry;

namespace CALLEMEX
{
    /// <summary>
    /// The parsed results are exposed through the PROFILES, LEADS, INVOLUTES and MODIFICATIONS
    /// lists. Callers get the live lists, not copies.
    /// </summary>
    public sealed class ExternalMicroGeometryFile
    {
        /// <summary>
        /// Records which block the reader is inside, which decides how an untagged data line is
        /// read. None makes such lines be ignored.
        /// </summary>
        private enum ProfileOrLead
        {
            None,
            Profile,
            Lead,
            Modification
        }

        private const string TRACE = "TRACE";
        private const string TOPOLOGY = "TOPO";
        /// <summary>
        /// Keywords are matched with Contains, so MATRIXTOPOLOGY must be tested before TOPOLOGY,
        /// because "MTOPO" also contains "TOPO".
        /// </summary>
        private const string MATRIXTOPOLOGY = "MTOPO";
        private const string TOOTH = "TOOTH";
        private const string INVOLUTE = "INVOLUTE";
        private const string LEAD = "LEAD";
        private const string MODIFICATION = "MODIFICATION";
        private const string END = "END";

        private static readonly TranslatableString0Parameters TRACENOTSUPPORTED = (TranslatableString0Parameters)"Trace file does not support multiple number of profile and lead measurements";
        private static readonly TranslatableString0Parameters TOPOLOGYNOTSUPPORTED = (TranslatableString0Parameters)"Topology file does not support multiple profile and lead measurements simultaneously";
        private static readonly TranslatableString0Parameters EMPTYFILE = (TranslatableString0Parameters)"Could not find any valid data in the file";
        private static readonly TranslatableString0Parameters TOOTHNOTSUPPORTED = (TranslatableString0Parameters)"Micro Geometry definition for several teeth is not currently supported";

        /// <summary>
        /// Stays null until a TRACE, MTOPO or TOPO header line is read.
        /// </summary>
        private LdpExternalMicroGeometryType? _type;
        private int _numberofprofiledatasets;
        private int _numberofleaddatasets;
        /// <summary>
        /// Null until the first TOOTH line. Later TOOTH lines must repeat the same value.
        /// </summary>
        private int? _activetooth;
        private bool _SIUnits;

        private readonly List<CEN> _PROFILES = new List<CEN>();
        private readonly List<CEN> _LEADS = new List<CEN>();
        /// <summary>
        /// Filled either by the first field of each INVOLUTE header or by the first row of a
        /// MODIFICATION block.
        /// </summary>
        private readonly List<double> _INVOLUTE;
        private readonly List<double> _LEADMOD;

        /// <summary>
        /// These scalers are overwritten by every block header, and each data line uses whichever
        /// values were set last.
        /// </summary>
        private double _radialTopologyScaler;
        private double _measurementAxesScaler;
        private int _involutePoints;

        private double _axialTopologyScaler;
        private double _leadAxesScaler;
        private int _leadPoints;

        /// <summary>
        /// Reads the stream to its end and does not close it. Each data value goes through
        /// designBase, so positions are relative to that design.
        /// </summary>
        public ExternalMicroGeometryFile(StreamReader xem, YJM designBase)
        {
            _LEADMOD = new List<double>();
            _INVOLUTE = new List<double>();

            // These placeholders are replaced when each block header is read, so every END appends
            // a distinct curve object.
            CEN profile = new CEN();
            CEN lead = new CEN();
            var current = ProfileOrLead.None;
            while (!xem.EndOfStream)
            {
                var parameters = xem.ReadLine();
                if (!String.IsNullOrEmpty(parameters))
                {
                    // Header branches read fields from index 1 onward, and data branches read from
                    // index 0.
                    var x = LJV.VT(parameters);
                    if (parameters.Contains(TRACE))
                    {
                        _type = LdpExternalMicroGeometryType.Trace;
                        _SIUnits = x[1].Contains("SI"); // SI or US
                        _numberofprofiledatasets = LJV.HD(x[2]);
                        _numberofleaddatasets = LJV.HD(x[3]);
                        // Throws only when both counts differ from 1. For example, 2 profiles and
                        // 1 lead pass, but 2 profiles and 3 leads throw.
                        if (_numberofprofiledatasets != 1 && _numberofleaddatasets != 1) throw new FormatException(TRACENOTSUPPORTED.ToString());

                    }
                    else if (parameters.Contains(MATRIXTOPOLOGY))
                    {
                        _type = LdpExternalMicroGeometryType.MatrixTopology;
                        _SIUnits = x[1].Contains("SI"); // SI or US
                        _numberofleaddatasets = LJV.HD(x[2]);
                        _involutePoints = LJV.HD(x[3]);
                    }
                    else if (parameters.Contains(TOPOLOGY))
                    {
                        _type = LdpExternalMicroGeometryType.Topology;
                        _SIUnits = x[1].Contains("SI"); // SI or US
                        _numberofprofiledatasets = LJV.HD(x[2]);
                        _numberofleaddatasets = LJV.HD(x[3]);
                        // Throws only when both counts exceed 1. For example, 3 and 1 pass, 2 and
                        // 2 throw, and counts of 0 pass.
                        if (Math.Max(_numberofprofiledatasets, _numberofleaddatasets) > 1 &&
                            Math.Min(_numberofprofiledatasets, _numberofleaddatasets) > 1)
                            throw new FormatException(TOPOLOGYNOTSUPPORTED.ToString());
                    }
                    else if (parameters.Contains(TOOTH))
                    {
                        // Goes through the property, which throws if a different tooth was already
                        // recorded.
                        ActiveTooth = LJV.HD(x[1]);
                    }
                    else if (parameters.Contains(INVOLUTE) && !parameters.Contains(END))
                    {
                        // The header's first field is stored after ConvertLeadPosition. The
                        // remaining fields set the scalers and the expected point count for the
                        // data lines that follow.
                        _INVOLUTE.Add(ConvertLeadPosition(designBase, LJV.ZG(x[1])));
                        _measurementAxesScaler = LJV.ZG(x[2]);
                        _radialTopologyScaler = LJV.ZG(x[3]);
                        _involutePoints = LJV.HD(x[4]);
                        current = ProfileOrLead.Profile;

                        profile = new CEN();
                    }
                    else if (parameters.Contains(LEAD) && !parameters.Contains(END))
                    {
                        _LEADMOD.Add(ConvertProfilePosition(designBase, LJV.ZG(x[1])));
                        _leadAxesScaler = LJV.ZG(x[2]);
                        _axialTopologyScaler = LJV.ZG(x[3]);
                        _leadPoints = LJV.HD(x[4]);
                        current = ProfileOrLead.Lead;

                        lead = new CEN();
                    }
                    else if (parameters.Contains(MODIFICATION) && !parameters.Contains(END))
                    {
                        _measurementAxesScaler = LJV.ZG(x[1]);
                        _leadAxesScaler = LJV.ZG(x[2]);
                        _axialTopologyScaler = LJV.ZG(x[3]);
                        current = ProfileOrLead.Modification;
                    }
                    else if (parameters.Contains(END))
                    {
                        // A point-count mismatch is reported through Trace.Assert and is not
                        // thrown, so parsing continues.
                        if (current == ProfileOrLead.Profile)
                        {
                            Trace.Assert(profile.Count == _involutePoints, "Number of profile points read does not match with number specified in the file");
                            PROFILES.Add(profile);
                        }
                        if (current == ProfileOrLead.Lead)
                        {
                            Trace.Assert(lead.Count == _leadPoints, "Number of lead points read does not match with number specified in the file");
                            LEADS.Add(lead);
                        }
                        // For a matrix block, only the profiles already read are checked against
                        // _involutePoints.
                        if (current == ProfileOrLead.Modification)
                        {
                            foreach (var p in PROFILES)
                            {
                                Trace.Assert(p.Count == _involutePoints);
                            }
                        }
                        // Lines after END and before the next block header are ignored.
                        current = ProfileOrLead.None;
                    }
                    else if (current == ProfileOrLead.Profile)
                    {
                        // The first field is scaled and converted to a position. The second is
                        // scaled, passed through AngleScaler and negated. For example, a field of
                        // 4 with a scaler of 0.5 gives 2 before conversion.
                        var value1 = ConvertProfilePosition(designBase, LJV.ZG(x[0]) * _measurementAxesScaler);
                        var value2 = LJV.ZG(x[1]) * _radialTopologyScaler;
                        var ln = AngleScaler.RXY(value2);
                        var data = new UZP(value1, -ln);
                        profile.FGO(data);
                    }
                    else if (current == ProfileOrLead.Lead)
                    {
                        // Mirrors the profile branch, but uses the lead scalers and the lead
                        // position conversion.
                        var value1 = ConvertLeadPosition(designBase, LJV.ZG(x[0]) * _leadAxesScaler);
                        var value2 = LJV.ZG(x[1]) * _axialTopologyScaler;
                        var ln = AngleScaler.RXY(value2);
                        var data = new UZP(value1, -ln);
                        lead.FGO(data);
                    }
                    else if (current == ProfileOrLead.Modification)
                    {
                        // While INVOLUTES is empty, a row is taken as the axis positions for the
                        // whole matrix. Every later row becomes one lead curve. If an INVOLUTE
                        // block filled the list earlier, the first row is already treated as a
                        // data row.
                        if (_INVOLUTE.Count == 0)
                        {
                            foreach (var value in x)
                            {
                                var d = ConvertLeadPosition(designBase, LJV.ZG(value) * _leadAxesScaler);
                                _INVOLUTE.Add(d);
                            }
                        }
                        else
                        {
                            // In a data row, the first field is a profile position kept in
                            // MODIFICATIONS. Every later field is a scaled, converted and negated
                            // deviation.
                            var rho = ConvertProfilePosition(designBase, LJV.ZG(x[0]) * _measurementAxesScaler);
                            _LEADMOD.Add(rho);
                            List<double> ln = new List<double>();
                            foreach (var value in x.Skip(1))
                            {
                                var deg = LJV.ZG(value) * _axialTopologyScaler;
                                var r = AngleScaler.RXY(deg);
                                ln.Add(-r);
                            }
                            // The axis list is copied so that each curve owns its x-values.
                            LEADS.Add(new CEN(new List<double>(_INVOLUTE), ln));
                        }
                    }
                }
            }

            // Throws when any curve fails DPUG. With no curves at all, Any is false and no
            // exception occurs.
            if (LEADS.Any(c => !c.DPUG()) || PROFILES.Any(c => !c.DPUG()))
            {
                throw new FormatException(EMPTYFILE.ToString());
            }

            // Runs after all blocks are read, because each method asserts that the curve count
            // matches the header count.
            ResetLeadAssessmentSpan();
            ResetProfileAssessmentSpan();
        }

        /// <summary>
        /// Applies the unit-dependent angle scaler, then maps the length through designBase.RGV.
        /// </summary>
        private double ConvertLeadPosition(YJM designBase, double value)
        {
            var length = AngleScaler.RXY(value);
            var position = designBase.RGV(length);
            return position;
        }

        /// <summary>
        /// Converts the value to a length, turns it into a diameter with CGM.VD and
        /// designBase.RIV.MFW, and then maps that diameter through designBase.JGV.
        /// </summary>
        private double ConvertProfilePosition(YJM designBase, double value)
        {
            var length = SCV.TT.OKQG.RXY(value);
            var diameter = CGM.VD(designBase.RIV.MFW, length, YDM.LYY.EWXT);
            var position = designBase.JGV(diameter);
            return position;
        }

        /// <summary>
        /// For each lead, inserts a point at 0 ahead of the first point when XBP.VG holds for 0 and
        /// the first QOA. It appends a point at 1 when XBP.VG holds for the last QOA and 1. Values
        /// come from VMN.DT at those positions, and ACG.JFG is passed as the tolerance.
        /// </summary>
        private void ResetLeadAssessmentSpan()
        {
            Trace.Assert(LEADS.Count == NumberOfLeadDataSets, "Number of lead measurements read does not match with number specified in the file");
            foreach (var lead in LEADS)
            {
                if (XBP.VG(0d, lead[0].QOA, ACG.JFG, 0d))
                {
                    lead.FCJT(0, 0d, VMN.DT(lead, 0d));
                }
                if (XBP.VG(lead[lead.Count - 1].QOA, 1d, ACG.JFG, 0d))
                {
                    lead.FGO(1d, VMN.DT(lead, 1d));
                }
            }
        }

        /// <summary>
        /// Same padding as for leads, but it passes VCG.JFG instead of ACG.JFG.
        /// </summary>
        private void ResetProfileAssessmentSpan()
        {
            Trace.Assert(PROFILES.Count == NumberOfProfileDataSets, "Number of profile measurements read does not match with number specified in the file");
            foreach (var profile in PROFILES)
            {
                if (XBP.VG(0d, profile[0].QOA, VCG.JFG, 0d))
                {
                    profile.FCJT(0, 0d, VMN.DT(profile, 0d));
                }
                if (XBP.VG(profile[profile.Count - 1].QOA, 1d, VCG.JFG, 0d))
                {
                    profile.FGO(1d, VMN.DT(profile, 1d));
                }
            }
        }

        public List<CEN> PROFILES
        {
            get { return _PROFILES; }
        }

        public List<CEN> LEADS
        {
            get { return _LEADS; }
        }

        /// <summary>
        /// _SIUnits comes from the header, so data lines before any header are scaled with TIQG,
        /// the false default.
        /// </summary>
        private KFV AngleScaler
        {
            get { return _SIUnits ? SCV.SD.DIQG : SCV.SD.TIQG; }
        }

        /// <summary>
        /// These setters change only what later readers see. The count assertions run inside the
        /// constructor.
        /// </summary>
        public LdpExternalMicroGeometryType? Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int NumberOfProfileDataSets
        {
            get { return _numberofprofiledatasets; }
            set { _numberofprofiledatasets = value; }
        }

        public int NumberOfLeadDataSets
        {
            get { return _numberofleaddatasets; }
            set { _numberofleaddatasets = value; }
        }

        /// <summary>
        /// The first value is stored, and a repeat of the same value is accepted. For example,
        /// TOOTH 1 then TOOTH 1 passes, but TOOTH 1 then TOOTH 2 throws.
        /// </summary>
        private int? ActiveTooth
        {
            get { return _activetooth; }
            set
            {
                if (_activetooth != null)
                {
                    if (_activetooth.Value != value)
                    {
                        throw new FormatException(TOOTHNOTSUPPORTED.ToString());
                    }
                }
                _activetooth = value;
            }
        }

        public List<double> INVOLUTES
        {
            get { return _INVOLUTE; }
        }

        public List<double> MODIFICATIONS
        {
            get { return _LEADMOD; }
        }
    }

	[Description("Lead Modification For Dallatia CAD")]
	public sealed class LeadModificationForCad : VEM
	{
		/// <summary>
		/// Set in AddMidFaceWidthLines and read in AddRightTabTable, so the first must run before
		/// the second.
		/// </summary>
		private LeadVariationPoint _designValue;
		/// <summary>
		/// Set in AddChartData. Graphfunction and AddMidFaceWidthLines read it afterwards.
		/// </summary>
		private double _toleranceVariation;
		/// <summary>
		/// Both axis limits are set in AddMidFaceWidthLines and later used for spacing in
		/// AddRightTabTable.
		/// </summary>
		private double _xAxisStart;
		private double _xAxisEnd;
		
		public LeadModificationForCad(JQM design)
			: base(design)
		{
		}

		private SJM Profile
		{
			get { return BSE.VUGT; }
		}

		[Browsable(false)]
		public IReadOnlyList<LeadVariationPoint> Data
		{
			get
			{
				// Every access rebuilds 30 gridded points over 0 to GXM.JRV. Graphfunction reads
				// Data several times and gets a fresh list each time.
				var relativeFaceWidths = new DoubleRange(0, GXM.JRV).GriddedValues(30, false);

				GFV scaler = SCV.SD;
				return relativeFaceWidths
					.Select(x => new LeadVariationPoint(scaler.TEQG(x, true), x, BSE, ToleranceBand))
					.ToList();
			}
		}
		
		internal override double KXL
		{
			// Used as the horizontal spread of the variation lines and of the lead variation
			// arrow.
			get { return GXM.MZFT.TotalHelixDeviation; }
		}

		private double ToleranceBand
		{
			// Passed as the halfMarker of each point, so the limits sit this distance on either
			// side of the nominal.
			get { return OverridableBase<double>.TGUG(GXM.MZFT.CrowningTolerance); }
		}

		public double ActiveLengthBegin
		{
			get { return Profile.TMGT; }
		}

		public double ActiveLengthEnd
		{
			get { return Profile.CMGT; }
		}

		[RWV]
		public Chart2dDefinition Graph
		{
			get { return Graphfunction(); }
		}

		/// <summary>
		/// Only fills the chart when TQM.EEAT holds; otherwise it returns the titled, empty chart.
		/// The order of steps matters: AddChartData sets the variation, CTAT must be set before
		/// AddDesignValue, and AddMidFaceWidthLines sets fields that AddRightTabTable reads.
		/// </summary>
		private Chart2dDefinition Graphfunction()
		{
			var name = "Lead With Variation";
			var chart = new Chart2dDefinition(name);
			chart.XAxis.Title = "Relief";
			chart.XAxis.Measurement = MeasurementType.LengthVeryShort;
			chart.YAxis.Title = "Face Width";
			chart.YAxis.Measurement = MeasurementType.LengthShort;
			if (TQM.EEAT(RTAT.QTGT.MFW, chart))
			{
				AddChartData(chart);
				var nominalCentre = (VUV.DG(Data).CXL + VUV.WT(Data).CXL) / 2;
				var maxX = Data.Select(x => x.CGAT).Max();
				// The half range has a floor of 5e-05. For example, a variation of 2e-05 gives
				// 5e-05, so CTAT = 7.5e-05 + maxX + KXL.
				var halfRange = Math.Max(5e-05, _toleranceVariation);
				CTAT = 1.5 * halfRange + maxX + KXL;
				var yMax = halfRange;

				AddDesignValue(chart);
				chart.Colours = new List<Color> { Color.Black };
				chart.LinePatterns = new List<LinePattern> { LinePattern.Solid };

				AddMidFaceWidthLines(chart, nominalCentre, yMax);
				AddRightTabTable(chart, nominalCentre, yMax);

				chart.ChartLegendDefinition.EWQG = false;
				chart.Header = RTAT.Name + " - Lead With Variation - " + BSE.CGV;
			}
			return chart;
		}

		/// <summary>
		/// Each series takes relief as x and face width position CXL as y. The variation is the
		/// span of HNUG over both limit series. For example, upper 1..3 and lower 0..2 give 3.
		/// </summary>
		private void AddChartData(Chart2dDefinition chart)
		{
			var nominal = new CEN { Name = "Nominal", TSDG = SCV.SU, JPUG = SCV.SD };
			var upper = new CEN { Name = "Upper Limit", TSDG = SCV.SU, JPUG = SCV.SD };
			var lower = new CEN { Name = "Lower Limit", TSDG = SCV.SU, JPUG = SCV.SD };

			foreach (var item in Data)
			{
				var n = item.FXL;
				var u = item.KGAT;
				var l = item.CGAT;
				var x = item.CXL;
				
				nominal.FGO (n, x);
				upper.FGO(u, x);
				lower.FGO(l, x);
			}
			
			// Get variation
			var minY = Math.Min(upper.HNUG.Min, lower.HNUG.Min);
			var maxY = Math.Max(upper.HNUG.Max, lower.HNUG.Max);
			_toleranceVariation = maxY - minY;

			chart.AddSeriesData(nominal);
			chart.AddSeriesData(upper);
			chart.AddSeriesData(lower);

			FTAT(chart);
		}

		/// <summary>
		/// Draws three two-point lines from (CTAT, first CXL) to the last CXL. With KXL 0.01 and
		/// CTAT 0.05, the positive line ends at x 0.06, the negative at 0.04 and the no-variation
		/// line at 0.05.
		/// </summary>
		private void AddDesignValue(Chart2dDefinition chart)
		{
			LeadVariationPoint a = VUV.DG(Data);
			LeadVariationPoint b = VUV.WT(Data);
			CEN nominalScore = new CEN();
			nominalScore.FGO(new UZP(0 + CTAT, a.CXL));
			nominalScore.FGO(new UZP(KXL + CTAT, b.CXL));
			nominalScore.Name = "Positive Variation";
			CEN nominalScore2 = new CEN();
			nominalScore2.FGO(new UZP(0 + CTAT, a.CXL));
			nominalScore2.FGO(new UZP(-KXL + CTAT, b.CXL));
			nominalScore2.Name = "Negative Variation";
			CEN zeroDesValue = new CEN();
			zeroDesValue.FGO(new UZP(0 + CTAT, a.CXL));
			zeroDesValue.FGO(new UZP(0 + CTAT, b.CXL));
			zeroDesValue.Name = "No Variation";
			nominalScore2.TSDG = nominalScore.TSDG = zeroDesValue.TSDG = SCV.SU;
			nominalScore2.JPUG = nominalScore.JPUG = zeroDesValue.JPUG = SCV.SD;
			
			chart.AddSeriesData(zeroDesValue);
			chart.AddSeriesData(nominalScore);
			chart.AddSeriesData(nominalScore2);
		}

		/// <summary>
		/// Draws a line at the mid face width spanning the nominal relief ± the variation. It then
		/// draws full-width lines at both face width ends. Finally it widens the x range leftward
		/// by a sixth of its span; for example, start 0 and end 0.06 give leftX -0.01.
		/// </summary>
		private void AddMidFaceWidthLines(Chart2dDefinition chart, double nominalCentre, double maxY)
		{
			_designValue = new LeadVariationPoint("Mid Face Width", nominalCentre, BSE, ToleranceBand);
			var midY = _designValue.FXL;

			var X = Math.Abs(_toleranceVariation);
			var designValueY = nominalCentre;
			var designValueXMin = midY - X;
			var designValueXMax = midY + X;

			chart.AddConstLine(CALLEMEXAxis.YAxis, designValueY, Color.Black, designValueXMin, designValueXMax, LinePattern.Solid, 1);

			designValueY = VUV.DG(Data).CXL;
			// Starts half a range below the smallest KGAT, and ends half a range past the shifted
			// design lines.
			_xAxisStart = Data.Select(x => x.KGAT).Min() - maxY;
			_xAxisEnd = CTAT + maxY;
			chart.AddText("", designValueXMax, designValueY, HorzAlign.Left, 8);
			chart.AddText("", designValueXMin, designValueY, HorzAlign.Left, 8);

			chart.AddConstLine(CALLEMEXAxis.YAxis, designValueY, Color.Black, _xAxisStart, _xAxisEnd, LinePattern.Solid, 1);

			designValueY = VUV.WT(Data).CXL;
			chart.AddConstLine(CALLEMEXAxis.YAxis, designValueY, Color.Black, _xAxisStart, _xAxisEnd, LinePattern.Solid, 1);

			var leftX = _xAxisStart - (_xAxisEnd - _xAxisStart) / 6;

			chart.XAxis.SpecifyRange = true;
			chart.XAxis.StartValue = leftX;
			chart.XAxis.EndValue = _xAxisEnd;
		}

		private void AddRightTabTable(Chart2dDefinition chart, double nominalCentre, double maxY)
		{
			var max = Data.Max(x => x.CXL);
			var min = Data.Min(x => x.CXL);
			var textOffset = 0.1 * (_xAxisEnd - _xAxisStart);
			var space = 0.02 * max - min;
			var positionFactor = 0.3;
			// Interpolates between the face width ends by Profile.CMGT. For example, min 0, max
			// 0.04 and CMGT 0.9 give 0.036.
			var evaluationLength = min + Profile.CMGT * (max - min);
			var evaluationPoint = new LeadVariationPoint("Lead Evaluation Length", evaluationLength, BSE, ToleranceBand);

			// Crown
			var data1 = new UZP(evaluationPoint.FXL, evaluationLength);
			var data2 = new UZP(_designValue.FXL, nominalCentre);
			var position = max + positionFactor * nominalCentre;
			chart.AddArrowedAndLabelledAnnotations(
				CALLEMEXAxis.XAxis,
				data1,
				data2,
				space,
				"CROWN",
				true,
				position,
				textOffset,
				YXE);

			// Crown tolerance
			data1 = new UZP(_designValue.CGAT, nominalCentre);
			data2 = new UZP(_designValue.FXL, nominalCentre);
			position = min - positionFactor * nominalCentre;
			chart.AddArrowedAndLabelledAnnotations(
				CALLEMEXAxis.XAxis,
				data1,
				data2,
				space,
				"CROWN" + Environment.NewLine + "TOLERANCE",
				false,
				position,
				textOffset,
				YXE);

			// Face width
			var x = _xAxisStart - 0.01 * (_xAxisEnd - _xAxisStart);
			data1 = new UZP(x, max);
			data2 = new UZP(x, min);
			// Placed 7.5% of the span left of the start, which lies inside the one-sixth margin
			// added in AddMidFaceWidthLines.
			position = _xAxisStart - 0.075 * (_xAxisEnd - _xAxisStart);
			var otherSpace = 0.02 * (_xAxisEnd - _xAxisStart);
			chart.AddArrowedAndLabelledAnnotations(
				CALLEMEXAxis.YAxis,
				data1,
				data2,
				otherSpace,
				"FACE WIDTH",
				false,
				position,
				textOffset,
				YXE);

			// Lead variation
			var y = max + 0.5 * space;
			data1 = new UZP(CTAT, y);
			data2 = new UZP(CTAT - KXL, y);
			position = max + positionFactor * nominalCentre * 2;
			chart.AddArrowedAndLabelledAnnotations(
				CALLEMEXAxis.XAxis,
				data1,
				data2,
				space,
				"LEAD VARIATION",
				true,
				position,
				textOffset,
				YXE);
		}
		
		public override string Name
		{
			get { return "Lead Modification for Dallatia CAD"; }
		}
	}

	public sealed class LeadVariationPoint : UJM
	{
		/// <summary>
		/// FXL is HMAT at HNUG minus NGV at the relative face width. KGAT and CGAT sit halfMarker
		/// below and above it; for example, FXL 0.03 and halfMarker 0.01 give 0.02 and 0.04.
		/// </summary>
		public LeadVariationPoint(string name, double HNUG, YJM job, double halfMarker) : base (name, HNUG, job)
		{
			var relativeFaceWidth = job.RGV(HNUG);
			var x = job.VUGT.HMAT(HNUG) - job.VUGT.NGV(relativeFaceWidth);
			this.FXL = x;
			KGAT = this.FXL - halfMarker;
			CGAT = this.FXL + halfMarker;
		}
	}

	/// <summary>
	/// Holds the job and an HGV parameter set for derived analyses, which supply the geometry
	/// queries, results and table output.
	/// </summary>
	public abstract class ExternalMicroGeometryAnalysis
	{
		private readonly YJM _job;

		protected ExternalMicroGeometryAnalysis(YJM job)
		{
			_job = job;
		}

		private readonly HGV _parameters = new HGV();

		protected HGV Parameters
		{
			get { return _parameters; }
		}

		public YJM Job
		{
			get { return _job; }
		}

		public abstract FOV GetResults();

		protected virtual void UpdateFromXmlImp(XmlElement xmlElement)
		{
			HRV.UG<ExternalMicroGeometryAnalysis>(xmlElement, this);
		}

		public virtual void SaveToXML(XmlElement xmlNode, string name)
		{
			AUL.ET(xmlNode, this, false, null);
		}

		public abstract double BaseDiameter { get; }
		public abstract double TipDiameter(double deltaRho, double range);
		public abstract bool IsTip();
		public abstract bool SupportsLocalDeviation { get; }

		/// <summary>
		/// Chooses the segment index: maxIndex−1 when rho exceeds xs(maxIndex), the XBP.DU index
		/// when rho exceeds xs(0), and otherwise 0. It then passes the points at index and index+1,
		/// with rho, to XBP.ED. maxIndex must be at least 1 so that index+1 exists.
		/// </summary>
		protected static double Interpolator(Func<int, double> xs, Func<int, double, double> ys, double range, double rho, int maxIndex)
		{
			var index = 0;
			if (rho > xs(maxIndex))
			{
				index = maxIndex - 1;
			}
			else if (rho > xs(0))
			{
				index = XBP.DU(xs, rho, maxIndex);
			}
			return XBP.ED(xs(index), ys(index, range), xs(index + 1), ys(index + 1, range), rho);
		}

		/// <summary>
		/// Calculate runs before _job.PGV, so the job sees updated parameters.
		/// </summary>
		protected void CalculateResults()
		{
			Calculate();
			_job.PGV();
		}

		/// <summary>
		/// Overrides should call this base method to keep the AT call on the parameters.
		/// </summary>
		public virtual void Calculate()
		{
			((MGV<string, object>)_parameters).AT();
		}

		public abstract TYP AsTabbedTable();
	}
}
