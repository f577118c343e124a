#region Using directives

using System.ComponentModel;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

#endregion

namespace CALLEMEX
{
	/// <summary>
	/// Flank deviations of a conical flank design.
	/// </summary>
	[Description("Conical Flank Deviations Data")]
	public sealed class JGD
	{
		private readonly double[,] _deviations;
		private readonly KNM[,] _grid;
		private readonly TDD _unit;
		private readonly RNU _gear;
		private readonly ActiveConicalFlank _flank;

		/// <summary>
		/// Both arrays must have the same shape. Index 0 runs along the face width and index 1
		/// along the profile.
		/// </summary>
		public JGD(RNU gear, ActiveConicalFlank flank, KNM[,] grid, double[,] deviations, TDD unit)
		{
			if ((grid.GetLength(0) != deviations.GetLength(0)) || (grid.GetLength(1) != deviations.GetLength(1)))
			{
				throw new System.InvalidOperationException("flank grid and deviations are not of compatible size");
			}
			_grid = grid;
			_gear = gear;
			_unit = unit;
			_flank = flank;
			_deviations = deviations;
		}

		/// <summary>
		/// The deviations on the flank.
		/// </summary>
		public double[,] PostFlankGrid
		{
			get { return _deviations; }
		}

		/// <summary>
		/// The points on the flank defining the grid.
		/// </summary>
		public KNM[,] FlankGrid
		{
			get { return _grid; }
		}

		public TDD Unit
		{
			get { return _unit; }
		}

		/// <summary>
		/// The gear for which the deviations were measured.
		/// </summary>
		public RNU Gear
		{
			get { return _gear; }
		}

		/// <summary>
		/// The flank for which the deviations were measured.
		/// </summary>
		public ActiveConicalFlank Flank
		{
			get { return _flank; }
		}

		/// <summary>
		/// The amount of grid points in direction of the face width.
		/// </summary>
		public int FaceWidthGridSize
		{
			get { return this.PostFlankGrid.GetLength(0); }
		}

		/// <summary>
		/// The amount of grid points in direction of the profile.
		/// </summary>
		public int ProfileGridSize
		{
			get { return this.PostFlankGrid.GetLength(1); }
		}

		/// <summary>
		/// The total amount of grid points.
		/// </summary>
		public int GridSize
		{
			get { return this.FaceWidthGridSize * this.ProfileGridSize; }
		}

		private double Deviation(int faceWidthIndex, int profileIndex)
		{
			return PostFlankGrid[faceWidthIndex, profileIndex];
		}
		private int FaceWidthPoints
		{
			get { return PostFlankGrid.GetLength(0); }
		}
		private int ProfilePoints
		{
			get { return PostFlankGrid.GetLength(1); }
		}
		[SFL("Average Pressure Angle Deviation", MeasurementType.AngularDisplacement, UseRounding = false)]
		public double AveragePressureAngleDeviation
		{
			get
			{
				var sum = 0d;
				// middleIndex is 1-based. For 5 points it is 3 (array index 2). For 4 points it is
				// 2 (array index 1), the lower of the two middle points.
				var middleIndex = (FaceWidthPoints + 1) / 2;
				// Loop over profile grid
				for (var j = 0; j < ProfilePoints; j++)
				{
					var sum2 = 0d;
					// Loop over face width grid
					for (var i = 0; i < FaceWidthPoints; i++)
					{
						// The middle row is the reference, so it is skipped. With a single face
						// width point nothing is added and the result is 0.
						if (i != middleIndex - 1)
						{
							var point = FlankGrid[i, j].UM;
							var middlePoint = FlankGrid[middleIndex - 1, j].UM;
							// This is the ROA distance from the middle row along the same profile
							// column. Two points with equal ROA make it zero.
							var denominator = Gear.RCCT(ref point).ROA - Gear.RCCT(ref middlePoint).ROA;
							// The slope is divided by (FaceWidthPoints - 1), so over i this gives
							// the mean slope of the points other than the middle. Dividing by
							// ProfilePoints below averages those slopes over the profile columns.
							sum2 += (Deviation(i, j) - Deviation(middleIndex - 1, j)) / denominator / (FaceWidthPoints - 1);
						}
					}
					sum += sum2 / ProfilePoints;
				}
				// The average slope is returned with its sign negated.
				return -sum;
			}
		}
		[SFL("Average Spiral Angle Deviation", MeasurementType.AngularDisplacement, UseRounding = false)]
		public double AverageSpiralAngleDeviation
		{
			get
			{
				var sum = 0d;
				var middleIndex = (ProfilePoints + 1) / 2;
				// The sign flips with the flank category reported by YQCT, so both flanks follow
				// one sign convention.
				var multiplier = (int)Gear.YQCT(this.Flank) == 0 ? 1 : -1;
				// Loop over face width grid
				for (var i = 0; i < FaceWidthPoints; i++)
				{
					var sum2 = 0d;
					// Loop over profile grid
					for (var j = 0; j < ProfilePoints; j++)
					{
						if (j != middleIndex - 1)
						{
							var point = FlankGrid[i, j].UM;
							var middlePoint = FlankGrid[i, middleIndex - 1].UM;
							// Here the spread is measured in QOA along the profile, relative to
							// the middle profile column of the same row.
							var denominator = Gear.RCCT(ref point).QOA - Gear.RCCT(ref middlePoint).QOA;
							sum2 += (Deviation(i, j) - Deviation(i, middleIndex - 1)) / denominator / (ProfilePoints - 1);
						}
					}
					sum += sum2 / FaceWidthPoints;
				}
				return multiplier * sum;
			}
		}
		[SFL("Average Crowning Deviation", MeasurementType.Linear, UseRounding = false)]
		public double AverageCrowningDeviation
		{
			get
			{
				var sum = 0d;
				var middleIndex = (ProfilePoints + 1) / 2;
				// Loop over face width grid
				for (var j = 0; j < FaceWidthPoints; j++)
				{
					// Each row adds (middle minus mean of the two ends) divided by
					// FaceWidthPoints. Example: ends 1 and 1 with middle 3 give 2 for each row, so
					// the average is 2.
					sum += (2 * Deviation(j, middleIndex - 1) - (Deviation(j, 0) + Deviation(j, ProfilePoints - 1))) / (2 * FaceWidthPoints);
				}
				return sum;
			}
		}
		[SFL("Average Profile Curvature Deviation", MeasurementType.Linear, UseRounding = false)]
		public double AverageProfileCurvatureDeviation
		{
			get
			{
				var sum = 0d;
				var middleIndex = (FaceWidthPoints + 1) / 2;
				// Loop over profile grid
				for (var j = 0; j < ProfilePoints; j++)
				{
					// Same form as crowning, but the middle and the ends are taken along the face
					// width for each profile column.
					sum += (2 * Deviation(middleIndex - 1, j) - (Deviation(0, j) + Deviation(FaceWidthPoints - 1, j))) / (2 * ProfilePoints);
				}
				return sum;
			}
		}
		[SFL("Bias Deviation", MeasurementType.AngularDisplacement, UseRounding = false)]
		public double BiasDeviation
		{
			get
			{
				var sum = 0d;
				var middleIndex = (FaceWidthPoints + 1) / 2;
				// Loop over face width grid
				for (var j = 0; j < FaceWidthPoints; j++)
				{
					if (j != middleIndex - 1)
					{
						// First pass: the average face width slope in the first profile column
						// (index 0).
						var point = FlankGrid[j, 0].UM;
						var middlePoint = FlankGrid[middleIndex - 1, 0].UM;
						var denominator = Gear.RCCT(ref point).ROA - Gear.RCCT(ref middlePoint).ROA;
						sum += (Deviation(j, 0) - Deviation(middleIndex - 1, 0)) / denominator / (FaceWidthPoints - 1);
					}
				}
				// Loop over face width grid
				for (var j = 0; j < FaceWidthPoints; j++)
				{
					if (j != middleIndex - 1)
					{
						// Second pass: the same slope in the last profile column, subtracted. The
						// result is the first-column slope minus the last-column slope.
						var point = FlankGrid[j, ProfilePoints - 1].UM;
						var middlePoint = FlankGrid[middleIndex - 1, ProfilePoints - 1].UM;
						var denominator = Gear.RCCT(ref point).ROA - Gear.RCCT(ref middlePoint).ROA;
						sum -= (Deviation(j, ProfilePoints - 1) - Deviation(middleIndex - 1, ProfilePoints - 1)) / denominator / (FaceWidthPoints - 1);
					}
				}
				return sum;
			}
		}
	}
}
