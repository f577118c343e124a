/*
 * Exposes a toleranced quantity as four Overridable<double> properties, Average, Minimum, Maximum
 * and Spread. Each property reads and writes the base indexer under its RelativeMeasurements key,
 * so the values are stored in the base class rather than in fields here. Nominal is unsupported,
 * and readOnlyProperties extends the base list with the four properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Linq.Expressions;

using CALLEMEX.Utility.Property;

using CALLEMEX.Gears;

namespace CALLEMEX
{
	[Description("Toleranced Value Specification")]
	public class TolerancedMetalValue<T> : QSU<T>
		where T : RSU<T>
	{
		protected const string Average = "Average (Mean)";
		protected const string MinimumName = "Minimum";
		protected const string MaximumName = "Maximum";
		protected const string Range = "Spread";

		protected const string RangeDescription = "The difference between the Maximum and Minimum values.";

		public TolerancedMetalValue(MEM<T> measurementSet) : base(measurementSet) { }

		/// <summary>
		/// Setting MeanAverage stores into the base indexer under RelativeMeasurements.Average; the
		/// other three properties work the same way with their own keys.
		/// </summary>
		public virtual Overridable<double> MeanAverage { get { return this[RelativeMeasurements.Average]; } set { this[RelativeMeasurements.Average] = value; } }

		public virtual Overridable<double> Minimum { get { return this[RelativeMeasurements.Minimum]; } set { this[RelativeMeasurements.Minimum] = value; } }

		public virtual Overridable<double> Maximum { get { return this[RelativeMeasurements.Maximum]; } set { this[RelativeMeasurements.Maximum] = value; } }

		[Description(RangeDescription)]
		public virtual Overridable<double> Spread { get { return this[RelativeMeasurements.Range]; } set { this[RelativeMeasurements.Range] = value; } }

		/// <summary>
		/// Reading Nominal always gives null and writing it always throws
		/// InvalidOperationException.
		/// </summary>
		public virtual Overridable<double> Nominal { get { return null; } set { throw new InvalidOperationException(); } }

		protected override IEnumerable<Expression<GXL>> readOnlyProperties
		{
			get
			{
				// Pairs each of the four properties with a value derived from
				// measuredRelativeValues for that property's own RelativeMeasurements key, after
				// the base class's entries.
				return base.readOnlyProperties
					.AT(measuredRelativeValues.JT(RelativeMeasurements.Minimum), () => Minimum)
					.AT(measuredRelativeValues.JT(RelativeMeasurements.Average), () => MeanAverage)
					.AT(measuredRelativeValues.JT(RelativeMeasurements.Maximum), () => Maximum)
					.AT(measuredRelativeValues.JT(RelativeMeasurements.Range), () => Spread);
			}
		}
	}
}
