/*
 * Sets up a hobbing-process simulation that marks a shaft instead of a gear flank. It holds a
 * shaft diameter plus counts of profile bands and transverse planes. WAV and YAV pass on half the
 * diameter as a radius. BAV runs HIV, CVET, GIV and then GLET in that order. The per-flank point
 * calculation is not supported, and the per-flank result is an empty FYP. The shaft mark chart
 * wraps SHU data and is reported as invalid until RIV and SHU are both set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;

// ReSharper disable once CheckNamespace
namespace CALLEMEX
{
	[Description("Hobbing Process Mark On Shaft")]
	public sealed class MFD : MPD
	{
		/// <summary>
		/// A value of zero or less means unset. The EVET getter then replaces it with YAET.BNL.YDL
		/// and keeps that value.
		/// </summary>
		private double shaftDiameter;
		/// <summary>
		/// Starts at 15 bands and 5 planes until the JVET or QVET setters change them.
		/// </summary>
		private int numberOfProfileBands = 15;
		private int numberOfTransversePlanes = 5;

		public MFD(TND parent) : base(parent)
		{
		}

		[SFL("Shaft Diameter", MeasurementType.kLength)]
		public double EVET
		{
			get
			{
				if (shaftDiameter <= 0)
					shaftDiameter = YAET.BNL.YDL;
				return shaftDiameter;
			}
			set
			{
				// A zero or negative diameter throws before any state changes, so CIV and the
				// notification do not run.
				if (value <= 0)
					throw new ArgumentException("Shaft Diameter must bigger than " + ((GFV)SCV.SD).TEQG(0));

				shaftDiameter = value;

				// CIV runs before the change is announced, so listeners see the state as CIV
				// leaves it.
				CIV();

				onPropertyChanged();
			}
		}

		[SFL("Number of Profile Bands")]
		public int JVET
		{
			get => numberOfProfileBands;
			set
			{
				// There is no range check: any int, including zero or a negative one, is stored,
				// and then ZVET runs.
				numberOfProfileBands = value;
				ZVET();
				onPropertyChanged();
			}
		}

		[SFL("Number of Transverse Plane")]
		public int QVET
		{
			get => numberOfTransversePlanes;
			set
			{
				numberOfTransversePlanes = value;
				ZVET();
				onPropertyChanged();
			}
		}

		[SFL("Shaft Mark Chart")]
		[RWV]
		public UtilityGUI.Charts.Chart3dDefinition RVET
		{
			get
			{
				// A new chart definition is built on every read, and its data is taken from
				// SHU.CT<FYP>().
				UtilityGUI.Charts.Chart3dDefinition def = CreateShaftMarkChartDefinition();
				def.Data = SHU.CT<FYP>();
				return def;
			}
		}


		public override FYP WAV(TaskProgress progress)
		{
			// The radius is half the diameter, so a 40 diameter gives 20.
			return BVET(progress, EVET / 2, JVET, QVET);
		}

		protected override double YAV(TaskProgress progress)
		{
			return YVET(progress, EVET / 2);
		}

		public override void BAV(TaskProgress progress)
		{
			HIV();
			CVET();
			GIV();
			GLET(progress);
		}

		private UtilityGUI.Charts.Chart3dDefinition CreateShaftMarkChartDefinition()
		{
			UtilityGUI.Charts.Chart3dDefinition def =
				new UtilityGUI.Charts.Chart3dDefinition("Shaft Mark Chart");
			def.ChartLegendDefinition.EWQG = true;
			def.RainbowColours = true;
			def.XAxis.Title = "Face Width";
			def.XAxis.Measurement = MeasurementType.kLength;
			def.YAxis.Title = "X";
			def.YAxis.Measurement = MeasurementType.kLength;

			def.ZAxis.Title = "Y";
			def.ZAxis.Measurement = MeasurementType.kLength;

			return def;
		}

		/// <summary>
		/// Shaft marking has no per-flank point list, so this throws; SAV returns an empty FYP
		/// instead.
		/// </summary>
		protected override List<UZP> ZAV(bool leftFlank, TaskProgress progress)
		{
			throw new NotSupportedException();
		}

		protected override FYP SAV(bool leftFlank, TaskProgress progress)
		{
			return new FYP();
		}
		
		public override string Name
		{
			get { return "Hobbing Process Simulation Mark On Shaft"; }
		}

		[SuppressMessage("ReSharper", "ExpressionComparedToObject.0")]
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var inheritedExpression in base.invalidReportableProperties)
					yield return inheritedExpression;

				Expression<GXL> e = () => RVET;
				// RVET counts as invalid unless RIV and SHU are both non-null.
				if (RIV != null && SHU != null) yield break;
				yield return e;
			}
		}

	}
}
