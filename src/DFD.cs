/*
 * Computes a gear flank's profile deviations from measured points and grades them against ISO
 * 1328-1:1995(E) and ANSI/AGMA 2015-1-A01. The points, gear, flank flag and two ranges come from
 * the constructor and stay fixed. Each deviation read converts the points with the gear, builds a
 * WID and returns one of its results (NT, PT or IT). Obtained grades pass those deviations to
 * lookups on the gear, and designed grades are read straight from the gear. Report properties are
 * marked invalid when the gear or the points are missing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;

// ReSharper disable once CheckNamespace

namespace CALLEMEX
{
	[Description("Calculate Profile Deviation Accuracy")]
	public sealed class DFD : HDV
	{
		/// <summary>
		/// Kept as passed in, and never changed here; ProfileDeviation builds a new converted list
		/// from it on every read.
		/// </summary>
		private readonly List<UZP> measuredPoints;
		private readonly DZU gear;
		private readonly string flankName;
		private readonly DoubleRange primaryRange;
		private readonly DoubleRange secondaryRange;
		/// <summary>
		/// Chooses the flank name in the constructor and is passed on to each WID that is built.
		/// </summary>
		protected bool isLeftFlank;

		public DFD(List<UZP> points, DZU gear,bool isLeftFlank, DoubleRange primaryRange, DoubleRange secondaryRange)
		{
			measuredPoints = points;
			this.gear = gear;
			this.primaryRange = primaryRange;
			this.secondaryRange = secondaryRange;
			this.isLeftFlank = isLeftFlank;

			if (isLeftFlank)
				flankName = "Left Flank";
			else
				flankName = "Right Flank";
		}

		[SFL("Flank Name")]
		public string CGV=> flankName;

		/// <summary>
		/// Nothing is cached, so VOET, AHMT and LOET each build their own WID from freshly
		/// converted points, both ranges and the flank flag.
		/// </summary>
		WID ProfileDeviation
		{
			get
			{
				List<UZP> points = measuredPoints.Select(ConvertPoint).ToList();
				return new WID(gear, points, primaryRange, secondaryRange, isLeftFlank);
			}
		}
		[SFL("Total Profile Deviation",  "F<sub>&alpha;</sub> ", MeasurementType.kAngle)]
		public double VOET => ProfileDeviation.NT;

		[SFL("Profile Form Deviation",  "f<sub>f&alpha;</sub>", MeasurementType.kAngle)]
		public double AHMT => ProfileDeviation.PT;

		[SFL("Profile Slope Deviation",  "f<sub>H&alpha;</sub>", MeasurementType.kAngle)]
		public double LOET => ProfileDeviation.IT;

		/// <summary>
		/// Designed grades come from the gear alone and do not depend on the measured points.
		/// </summary>
		[SFL("Profile Deviation ISO 1328-1:1995(E) Quality Grade Designed", MeasurementType.kNA)]
		public double WOET => gear.SJMT.EXL;

		[SFL("Profile Deviation ANSI/AGMA 2015-1-A01 Quality Grade Designed", MeasurementType.kNA)]
		public double YOET => gear.PLUT.EXL;

		/// <summary>
		/// Each obtained grade passes one deviation to a lookup on gear.HQMT (ISO) or gear.NLUT
		/// (AGMA): OG takes the total, BG the form and ZG the slope deviation.
		/// </summary>
		[SFL("Total Profile Deviation ISO 1328-1:1995(E) Quality Grade Obtained", MeasurementType.kNA)]
		public double BOET => gear.HQMT.OG(VOET);

		[SFL("Profile Form Deviation ISO 1328-1:1995(E) Quality Grade Obtained", MeasurementType.kNA)]
		public double ZOET => gear.HQMT.BG(AHMT);

		[SFL("Profile Slope Deviation ISO 1328-1:1995(E) Quality Grade Obtained", MeasurementType.kNA)]
		public double SOET => gear.HQMT.ZG(LOET);
		
		[SFL("Total Profile Deviation ANSI/AGMA 2015-1-A01 Quality Grade Obtained", MeasurementType.kNA)]
		public double HVET => gear.NLUT.OG(VOET);

		[SFL("Profile Form Deviation ANSI/AGMA 2015-1-A01 Quality Grade Obtained", MeasurementType.kNA)]
		public double TVET => gear.NLUT.BG(AHMT);

		[SFL("Profile Slope Deviation ANSI/AGMA 2015-1-A01 Quality Grade Obtained", MeasurementType.kNA)]
		public double GVET => gear.NLUT.ZG(LOET);

		/// <summary>
		/// Takes the largest of the three obtained ISO grades; for example, total 5, form 7 and
		/// slope 6 give 7. Each of the three reads builds a WID of its own.
		/// </summary>
		[SFL("Achieved Profile ISO 1328-1:1995(E) Quality Grade", MeasurementType.kNA)]
		public double DVET=> Math.Max(Math.Max(ZOET, SOET), BOET);

		[SFL("Achieved Profile ANSI/AGMA 2015-1-A01 Quality Grade", MeasurementType.kNA)]
		public double UVET=> Math.Max(Math.Max(TVET, GVET), HVET);

		/// <summary>
		/// Each row holds a name, a symbol, the measured deviation, the designed grade and the
		/// obtained grade; all three rows share the designed grade WOET.
		/// </summary>
		[NamedObjectList("Manufactured ISO 1328-1:1995(E) Quality Grades")]
		public IReadOnlyList<PND> DOET
		{
			get
			{
				return new List<PND>
				{
					new PND("Total Profile Deviation", new JRE("F<sub>&alpha;</sub>"),  VOET, WOET, BOET),
					new PND("Profile Form Deviation", new JRE("f<sub>f&alpha;</sub>"),  AHMT, WOET, ZOET),
					new PND("Profile Slope Deviation", new JRE(" f<sub>H&alpha;</sub> "), LOET, WOET, SOET)
				};
			}
		}
		
		/// <summary>
		/// Same layout as DOET, but it uses the AGMA designed grade YOET and the AGMA obtained
		/// grades.
		/// </summary>
		[NamedObjectList("Manufactured ANSI/AGMA 2015-1-A01 Quality Grades")]
		public IReadOnlyList<PND> UOET
		{
			get
			{
				return new List<PND>
				{
					new PND("Total Profile Deviation", new JRE("F<sub>&alpha;</sub>"),  VOET, YOET, HVET),
					new PND("Profile Form Deviation ", new JRE("f<sub>f&alpha;</sub>"), AHMT, YOET, TVET),
					new PND("Profile Slope Deviation", new JRE(" f<sub>H&alpha;</sub> "), LOET, YOET, GVET)
				};
			}
		}

		[SuppressMessage("ReSharper", "ExpressionComparedToObject.0")]
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				Expression<GXL> e;
				// The base class's invalid expressions always come first, so this list only adds
				// to them.
				foreach (var inheritedExpression in base.invalidReportableProperties)
					yield return inheritedExpression;

				e = () => (object)VOET;
				// With both gear and points set, no property of this class is invalid and the list
				// ends. If either is null, every value below would read it, so every one is
				// yielded as invalid.
				if (gear != null && measuredPoints != null) yield break;
				yield return e;

				e = () => (object)AHMT;
				yield return e;

				e = () => (object)LOET;
				yield return e;

				e = () => (object)BOET;
				yield return e;

				e = () => (object)ZOET;
				yield return e;

				e = () => (object)SOET;
				yield return e;

				e = () => DOET;
				yield return e;

				e = () => (object)HVET;
				yield return e;

				e = () => (object)TVET;
				yield return e;

				e = () => (object)GVET;
				yield return e;

				e = () => UOET;
				yield return e;

				e = () => (object)DVET;
				yield return e;

				e = () => (object)UVET;
				yield return e;

				e = () => (object)YOET;
				yield return e;

				e = () => (object)WOET;
				yield return e;
			}
		}

		public override string Name => "Calculate Profile Deviation Accuracy";

		/// <summary>
		/// Only QOA passes through CGM.CD with the gear; ROA is copied unchanged into the new
		/// point.
		/// </summary>
		private UZP ConvertPoint(UZP point)
		{
			return new UZP(CGM.CD(gear,point.QOA), point.ROA);
		}
	}
}
