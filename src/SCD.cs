/*
 * Reports helix (lead) deviation results for one gear flank, computed from measured points, gear
 * data and the lead and evaluation ranges. Each deviation value comes from a freshly built WID. It
 * is graded against ISO 1328-1 through gear.HQMT and against ANSI/AGMA 2015-1 through gear.NLUT.
 * Designed grades are read from gear.SJMT and gear.PLUT. The results are also gathered into
 * per-standard lists that pair each deviation with its designed and obtained grade. When the gear
 * or the points are missing, every computed result is marked invalid.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using static CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType;
namespace CALLEMEX
{
	[Description("Calculate Lead Deviation Accuracy")]
	public sealed class SCD : HDV
	{
		/// <summary>
		/// The constructor stores these inputs without copying or null checks, so their null state
		/// is only handled later by invalidReportableProperties.
		/// </summary>
		private readonly List<UZP> measuredPoints;
		private readonly DZU gear;
		private readonly string flankName;
		private readonly MathUtility.DoubleRange leadRange;
		private readonly MathUtility.DoubleRange evaluationRange;
		/// <summary>
		/// The same flag sets the flank label and is passed to WID, so both always describe the
		/// same flank.
		/// </summary>
		protected bool isLeftFlank;

		public SCD(List<UZP> points, DZU gearData, bool leftFlank, MathUtility.DoubleRange lead, MathUtility.DoubleRange evaluation)
		{
			measuredPoints = points;
			gear = gearData;
			leadRange = lead;
			evaluationRange = evaluation;
			isLeftFlank = leftFlank;
			if(leftFlank)
				flankName = "Left Flank";
			else
				flankName = "Right Flank";
		}

		[SFL("Flank Name")]
		public string CGV => flankName;

		/// <summary>
		/// Each read builds a new WID with no caching, so every deviation or grade property
		/// recomputes from the points. TOET, for example, triggers three separate WID computations.
		/// </summary>
		private WID Deviations => new WID(gear, measuredPoints, leadRange, evaluationRange, isLeftFlank);

		[SFL("Total Helix Deviation", "F<sub>&beta;</sub> ", LengthVeryShort)]
		public double PNET => Deviations.NT;

		[SFL("Helix Form Deviation", "f<sub>f&beta;</sub>", LengthVeryShort)]
		public double NNET => Deviations.PT;

		[SFL("Helix Slope Deviation", "f<sub>H&beta;</sub>", LengthVeryShort)]
		public double ONET => Deviations.IT;

		[SFL("Total Helix Deviation ISO 1328-1:1995(E) Quality Grade Obtained", Number)]
		public double VNET => gear.HQMT.YG(PNET);

		[SFL("Total Helix Deviation ANSI/AGMA 2015-1-A01 Quality Grade Obtained", Number)]
		public double LNET => gear.NLUT.YG(PNET);

		[SFL("Helix Form Deviation ISO 1328-1:1995(E) Quality Grade Obtained", Number)]
		public double WNET => gear.HQMT.HD(NNET);

		[SFL("Helix Form Deviation ANSI/AGMA 2015-1-A01 Quality Grade Obtained", Number)]
		public double YNET => gear.NLUT.HD(NNET);

		[SFL("Helix Slope Deviation ISO 1328-1:1995(E) Quality Grade Obtained", Number)]
		public double BNET => gear.HQMT.TD(ONET);

		[SFL("Helix Slope Deviation ANSI/AGMA 2015-1-A01 Quality Grade Obtained", Number)]
		public double ZNET => gear.NLUT.TD(ONET);

		[SFL("Helix Deviation ISO 1328-1:1995(E) Quality Grade Designed", Number)]
		public double SNET => gear.SJMT.JXL;

		[SFL("Helix Deviation ANSI/AGMA 2015-1-A01 Quality Grade Designed", Number)]
		public double HOET => gear.PLUT.JXL;

		[SFL("Achieved Lead ISO 1328-1:1995(E) Quality Grade", Number)]
		public double TOET => Math.Max(Math.Max(VNET, BNET), WNET);

		[SFL("Achieved Lead ANSI/AGMA 2015-1-A01 Quality Grade", Number)]
		public double GOET => Math.Max(Math.Max(LNET, ZNET), YNET);

		[NamedObjectList("Manufactured ISO 1328-1:1995(E) Quality Grades")]
		public IReadOnlyList<PND> DOET => new List<PND>()
		{
			new PND("Total Helix Deviation", new JRE("F<sub>&beta;</sub>"),PNET,SNET,VNET),
			new PND("Helix Form Deviation ", new JRE("f<sub>f&beta;</sub>"),NNET,SNET,WNET),
			new PND("Helix Slope Deviation", new JRE("f<sub>H&beta;</sub>"),ONET,SNET,BNET)
		};
		[NamedObjectList("Manufactured ANSI/AGMA 2015-1-A01 Quality Grades")]
		public IReadOnlyList<PND> UOET => new List<PND>()
		{
			new PND("Total Helix Deviation", new JRE("F<sub>&beta;</sub>"),PNET,HOET,LNET),
			new PND("Helix Form Deviation", new JRE("f<sub>f&beta;</sub>"),NNET,HOET,YNET),
			new PND("Helix Slope Deviation", new JRE("f<sub>H&beta;</sub>"),ONET,HOET,ZNET)
		};
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var property in base.invalidReportableProperties)
					yield return property;
				// If either input is null, all computed results are flagged as invalid and added
				// after the base class entries, while the flank name stays reportable.
				if (gear == null || measuredPoints == null)
				{
					yield return () => PNET;
					yield return () => NNET;
					yield return () => ONET;
					yield return () => BNET;
					yield return () => VNET;
					yield return () => WNET;
					yield return () => DOET;
					yield return () => ZNET;
					yield return () => YNET;
					yield return () => LNET;
					yield return () => UOET;
					yield return () => GOET;
					yield return () => TOET;
					yield return () => HOET;
					yield return () => SNET;
				}
			}
		}

		public override string Name => "Calculate Lead Deviation Accuracy";
	}
}
