using System;
using CALLEMEX;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// Base class of all types of tolerances for cylindrical gears.
	/// </summary>
	/// <publicationLevel>Advanced</publicationLevel>
	public abstract class PKD
	{
		/// <summary>
		/// The tolerance types 
		/// </summary>
		private readonly ToleranceTypes _toleranceType;

		/// <summary>
		/// The gear the tolerance is compared to
		/// </summary>
		private readonly DZU _gear;

		#region Additional properties

		/// <summary>
		/// The theoretical values.
		/// </summary>
		private readonly double[] _theodPitch;
		/// <summary>
		/// The measured values.
		/// </summary>
		private readonly double[] _measuredPitch;
		/// <summary>
		/// The deviation values.
		/// </summary>
		private readonly double[] _deviation;

		/// <summary>
		/// Gets the deviation values.
		/// </summary>
		public double[] FG => this._deviation;

		/// <summary>
		/// Gets the theoretical values.
		/// </summary>
		public double[] XG => this._theodPitch;

		/// <summary>
		/// Gets the measured values.
		/// </summary>
		public double[] AG => this._measuredPitch;

		/// <summary>
		/// The theoretical value of largest magnitude.
		/// </summary>
		private double _theodMax = double.NaN;

		/// <summary>
		/// The measured value of largest magnitude.
		/// </summary>
		private double _measuredMax = double.NaN;

		/// <summary>
		/// The deviation of largest magnitude.
		/// </summary>
		private double _deviationMax = double.NaN;

		/// <summary>
		/// Gets the deviation of largest magnitude.
		/// </summary>
		protected double IG => this._deviationMax;

		/// <summary>
		/// Gets the theoretical value of largest magnitude.
		/// </summary>
		protected double PG => this._theodMax;

		/// <summary>
		/// Gets the measured value of largest magnitude.
		/// </summary>
		protected double NG => this._measuredMax;

		/// <summary>
		/// The average theoretical value.
		/// </summary>
		private double _theodAvg = double.NaN;

		/// <summary>
		/// The average measured value.
		/// </summary>
		private double _measuredAvg = double.NaN;

		/// <summary>
		/// The average deviation.
		/// </summary>
		private double _deviationAvg = double.NaN;

		/// <summary>
		/// Gets the average deviation.
		/// </summary>
		public double OG => this._deviationAvg;

		/// <summary>
		/// Gets the average theoretical value.
		/// </summary>
		public double VG => this._theodAvg;

		/// <summary>
		/// Gets the average measured value.
		/// </summary>
		public double LG => this._measuredAvg;

		/// <summary>
		/// The largest spread over consecutive differences.
		/// </summary>
		private double _pitchTheod = double.NaN;

		/// <summary>
		/// The spread of the values.
		/// </summary>
		private double _pitchMeasured = double.NaN;

		/// <summary>
		/// The difference of largest magnitude between consecutive values.
		/// </summary>
		private double _pitchDev = double.NaN;

		/// <summary>
		/// Gets the difference of largest magnitude between consecutive values.
		/// </summary>
		public double WG => this._pitchDev;

		/// <summary>
		/// Gets the largest spread over consecutive differences.
		/// </summary>
		public double YG => this._pitchTheod;

		/// <summary>
		/// Gets the spread of the values.
		/// </summary>
		public double BG => this._pitchMeasured;

		#endregion

		/// <summary>
		/// Returns the grade derived from the deviations.
		/// </summary>
		/// <value>The grade.</value>
		public abstract int YT { get; }

		/// <summary>
		/// Returns the grade derived from the theoretical values.
		/// </summary>
		public abstract int BT { get; }

		/// <summary>
		/// Returns the grade derived from the measured values.
		/// </summary>
		public abstract int ZT { get; }

		/// <summary>
		/// Initializes a new instance of the ToleranceBase class.
		/// </summary>
		/// <param name="gear">The gear.</param>
		/// <param name="tollerancetype">The type of the tollerance.</param>
		protected PKD(DZU gear, ToleranceTypes tollerancetype)
		{
			this._gear = gear;
			this._toleranceType = tollerancetype;
		}

		/// <summary>
		/// Builds a note standard tolerance
		/// </summary>
		/// <param name="gear">The gear</param>
		/// <param name="testtolerances">The array of MeasurementValues</param>
		protected PKD(DZU gear, double[] testtolerances) : this(gear, ToleranceTypes.Pitch)
		{
			// Differences wrap around, so the last entry compares the final value with the first.
			double[] deviations = QG(testtolerances);
			this._pitchDev = RG(deviations);
			this._pitchTheod = KG(deviations);
			// Spread of the raw values, independent of the differences.
			this._pitchMeasured = new DoubleRange(testtolerances).Spread;
		}

		/// <summary>
		/// Constructor for the standard tolerances
		/// </summary>
		/// <param name="gear">The gear</param>
		/// <param name="tolerances">the toolerances</param>
		/// <param name="toleranceType">the Type of the toleranes</param>
		protected PKD(DZU gear, YKD[] tolerances, ToleranceTypes toleranceType) : this(gear, toleranceType)
		{
			this._deviation = new double[tolerances.Length];
			this._theodPitch = new double[tolerances.Length];
			this._measuredPitch = new double[tolerances.Length];
			// Seeding from the first entry means an empty array throws here rather than giving
			// NaN.
			this._deviationMax = tolerances[0].DG;
			this._theodMax = tolerances[0].EG;
			this._measuredMax = tolerances[0].UG;
			this._deviationAvg = 0.0;
			this._theodAvg = 0.0;
			this._measuredAvg = 0.0;

			for (var index = 0; index < tolerances.Length; index++)
			{
				this._deviation[index] = tolerances[index].DG;
				this._theodPitch[index] = tolerances[index].EG;
				this._measuredPitch[index] = tolerances[index].UG;
				this._deviationAvg += _deviation[index];
				this._theodAvg += _theodPitch[index];
				this._measuredAvg += _measuredPitch[index];
				// Strict comparison keeps the first entry of largest magnitude, with its sign.
				if (Math.Abs(this._deviationMax) < Math.Abs(_deviation[index]))
				{
					this._deviationMax = _deviation[index];
				}
				if (Math.Abs(this._theodMax) < Math.Abs(_theodPitch[index]))
				{
					this._theodMax = _theodPitch[index];
				}
				if (Math.Abs(this._measuredMax) < Math.Abs(_measuredPitch[index]))
				{
					this._measuredMax = _measuredPitch[index];
				}
			}
			// Averages are signed, so positive and negative deviations can cancel.
			this._deviationAvg /= tolerances.Length;
			this._theodAvg /= tolerances.Length;
			this._measuredAvg /= tolerances.Length;
		}

		/// <summary>
		/// Returns the gear matching the tolernce.
		/// </summary>
		protected DZU EG => this._gear;

		/// <summary>
		/// Gets the tollerance type
		/// </summary>
		protected ToleranceTypes JG => this._toleranceType;

		#region helper methods for the constructor.

		/// <summary>
		/// Builds the differences between consecutive values, closing with the difference between the last and the first value.
		/// </summary>
		/// <param name="values">The array of MeasurementValues</param>
		protected double[] QG(double[] values)
		{
			var result = new double[values.Length];
			// Needs at least one value; an empty array fails at the closing write.
			for (var index = 0; index < result.Length - 1; index++)
			{
				result[index] = values[index + 1] - values[index];
			}
			// Compares the last value with the first; e.g. 1, 3, 4 gives 2, 1, -3.
			result[result.Length - 1] = values[0] - values[result.Length - 1];
			return result;
		}

		/// <summary>
		/// Returns the first maximum value of an array
		/// </summary>
		/// <param name="input">The array</param>
		protected double RG(Double[] input)
		{
			// Starting at 0 means an empty or all-zero input returns 0.
			var result = 0.0;
			foreach (double value in input)
			{
				if (Math.Abs(value) > Math.Abs(result))
				{
					result = value;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the maximum spread value of an array
		/// </summary>
		/// <param name="input">The array</param>
		protected double KG(Double[] input)
		{
			var result = 0.0;

			// With fewer than two values per window, the result falls back to the largest single
			// difference, which the caller must set first.
			if (this.EG.HQMT.GD < 2)
			{
				result = this.WG;
			}
			else
			{
				for (var index = 0; index < input.Length; index++)
				{
					// Each window covers the set count of consecutive differences, wrapping at the
					// end; e.g. window 3 at index 4 of 5 takes 4, 0, 1.
					var values = new double[this.EG.HQMT.GD];
					for(var index2 = 0; index2 < values.Length; index2++)
					{
						var currentIndex = index + index2;
						// A loop, not a single subtraction, so windows longer than the input still
						// wrap correctly.
						while (currentIndex >= input.Length)
						{
							currentIndex -= input.Length;
						}

						values[index2] = input[currentIndex];
					}
					var span = new DoubleRange(values).Spread;
					if (Math.Abs(span) > Math.Abs(result))
					{
						result = span;
					}
				}
			}
			return result;
		}

		#endregion
		/// <summary>
		/// Returns a string description that will be the name this object.
		/// </summary>
		public override string ToString()
		{
			return @"Grade " + YT;
		}
	}
}
