/*
 * Keeps FE results for one transmission-error load case in two grids indexed [half step, step],
 * one of solutions and one of Vector6D values. SetResult fills both grids. TransmissionErrorsFor
 * and TEResultsFlankFor reduce the vectors to scalar grids for a chosen result type, optionally
 * mapping them through boundary-condition matrices first, and route the work through memoizer.LT
 * under a string key. Flank views split the step axis into two overlapping halves.
 * DisplayOpenGLResults pairs the solution grid with a scalar grid, rotates the GL view by the load
 * case's pitch angle and passes both to ContourPlotRenderer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX.MastaAPI.GearAnalyses.FE
{
	public sealed class LoadTransmissionErrorResults
	{
		private readonly ICylindricalGear_FE forSetting;

		private readonly SimulationConditions gearLoadSettings;

		private readonly LoadCaseSettings loadCaseSettings;

		/// <summary>
		/// Indexed like [HalfStepNumber, stepNumber]
		/// </summary>
		private QuasiPermanentSolution[,] displacementsFlankA;

		private readonly int localTransErrorLCId;

		/// <summary>
		/// Indexed like [HalfStepNumber, stepNumber]
		/// </summary>
		private Vector6D[,] angularPosAndforce;

		private QuasiPermanentSolution[,] displacementsFlankB;

		/// <summary>
		/// Indexed like [HalfStepNumber, stepNumber]
		/// </summary>
		public QuasiPermanentSolution[,] TransmissionErrors
		{
			get
			{
				return this.displacementsFlankA;
			}
			set
			{
				this.displacementsFlankA = value;
			}
		}

		/// <summary>
		/// Indexed like [HalfStepNumber, stepNumber]
		/// </summary>
		public Vector6D[,] TransErrorVector
		{
			get
			{
				return this.angularPosAndforce;
			}
			set
			{
				this.angularPosAndforce = value;
			}
		}

		public int NumberOfHalfSteps
		{
			get
			{
				// Rows are one more than HalfPitchResultsCount; for example, a count of 4 gives 5
				// half-step rows.
				return this.forSetting.HalfPitchResultsCount + 1;
			}
		}

		public int NumberOfSteps
		{
			get
			{
				return this.forSetting.RootInteractionPoints;
			}
		}

		private readonly HGV memoizer = new HGV();

		/// <summary>
		/// An intermediate result containing the FE's results.
		/// 
		/// Indexed as [HalfStepsIndex, stepIndex].
		/// </summary>
		public LoadTransmissionErrorResults(int localTransErrorLCId, ICylindricalGear_FE forSetting, SimulationConditions gearLoadSettings, LoadCaseSettings loadCaseSettings)
		{
			this.localTransErrorLCId = localTransErrorLCId;
			this.forSetting = forSetting;
			this.gearLoadSettings = gearLoadSettings;
			this.loadCaseSettings = loadCaseSettings;
			// The grid sizes are fixed here, but NumberOfHalfSteps and NumberOfSteps reread
			// forSetting on every call. All the loops below assume those counts still match the
			// arrays.
			TransmissionErrors = new QuasiPermanentSolution[NumberOfHalfSteps, NumberOfSteps];
			TransErrorVector = new Vector6D[NumberOfHalfSteps, NumberOfSteps];
		}

		private int RotationOfGearWhenAppliedCorrectly()
		{
			// An id past the last load case falls back to the last load case, so an out-of-range
			// id still yields a pitch count.
			if (localTransErrorLCId < loadCaseSettings.NumberOfLoadCases)
			{
				return loadCaseSettings.LoadCases[localTransErrorLCId].PitchesFor(gearLoadSettings);
			}

			return loadCaseSettings.LoadCases[loadCaseSettings.NumberOfLoadCases - 1].PitchesFor(gearLoadSettings);
		}

		public void SetResult(int halfStepNumber, int stepNumber, in QuasiPermanentSolution solution, Vector6D transErrorVector)
		{
			// Indices outside the grids built in the constructor throw IndexOutOfRangeException.
			TransmissionErrors[halfStepNumber, stepNumber] = solution;
			TransErrorVector[halfStepNumber, stepNumber] = transErrorVector;
		}

		/// <summary>
		/// Indexed like [HalfStepNumber, stepNumber]
		/// </summary>
		public QuasiPermanentSolution[,] FlankATransmissionErrors
		{
			get
			{
				if (displacementsFlankB == null)
				{
					// The first read takes a shallow copy of TransmissionErrors and keeps it.
					// Results set after that read do not appear in this property.
					displacementsFlankB = (QuasiPermanentSolution[,])TransmissionErrors.Clone();
				}
				return displacementsFlankB;
			}
		}

		/// <summary>
		/// Indexed like [HalfStepNumber, stepNumber on the flank]
		/// </summary>
		public QuasiPermanentSolution[,] TransmissionErrorsOn(GearFlanks gearFlank)
		{
			if (gearFlank == GearFlanks.Worst)
			{
				// Only FlankB takes the upper half of the steps; any value other than Worst and
				// FlankB reads the lower half.
				throw new UnexpectedEnumValueException<GearFlanks>(gearFlank);
			}

			// Each flank gets (NumberOfSteps + 1) / 2 steps. With 7 steps, FlankA uses steps 0 to
			// 3 and FlankB uses 3 to 6, so step 3 appears in both. With 6 steps, FlankA uses 0 to
			// 2 and FlankB 2 to 4, and step 5 is in neither.
			QuasiPermanentSolution[,] results = new QuasiPermanentSolution[NumberOfHalfSteps, (NumberOfSteps + 1) / 2];
			for (int halfStepNumber = 0; halfStepNumber != NumberOfHalfSteps; ++halfStepNumber)
			{
				for (int flankStep = 0; flankStep != (NumberOfSteps + 1) / 2; ++flankStep)
				{
					int stepNumber = gearFlank == GearFlanks.FlankB ? (NumberOfSteps + 1) / 2 - 1 + flankStep : flankStep;
					results[halfStepNumber, flankStep] = FlankATransmissionErrors[halfStepNumber, stepNumber];
				}
			}
			return results;
		}

		public double EvaluateResult(Vector6D transErrorVector, StressResultsType resultType)
		{
			switch (resultType)
			{
				case StressResultsType.MaxPrincipalStress:
					// Entries 0, 1 and 2 of PrincipalStresses serve the max, mid and min cases.
					return transErrorVector.PrincipalStresses()[0];
				case StressResultsType.MidPrincipalStress:
					return transErrorVector.PrincipalStresses()[1];
				case StressResultsType.MinPrincipalStress:
					return transErrorVector.PrincipalStresses()[2];
				case StressResultsType.X:
					return transErrorVector.X;
				case StressResultsType.Y:
					return transErrorVector.Y;
				case StressResultsType.Z:
					return transErrorVector.Z;
				case StressResultsType.ThetaX:
					return transErrorVector.ThetaX;
				case StressResultsType.ThetaY:
					return transErrorVector.ThetaY;
				case StressResultsType.ThetaZ:
					return transErrorVector.ThetaZ;
				case StressResultsType.DisplacementMagnitude:
					return transErrorVector.DisplacementMagnitude(false);
				case StressResultsType.VonMisesStress:
					return transErrorVector.VonMisesStress;
				case StressResultsType.KStiffness:
					return transErrorVector.ContactStiffness();
				default:
					throw new UnexpectedEnumValueException<StressResultsType>(resultType);
			}
		}

		/// <summary>
		/// Gets results for entire gear tooth including both Flank.
		/// 
		/// results[h, s] where h = halfstepnumber, s = stepnumber.
		/// </summary>
		/// <param name="resultType"></param>
		/// <param name="displayStressDisplacements"> 
		/// if false, it will show the displacemetn of the node.
		/// if true, it will convert the displacement to stress.
		/// </param>
		/// <returns></returns>
		public double[,] TransmissionErrorsFor(StressResultsType resultType, bool displayStressDisplacements = true)
		{
			// The key joins the result type and the flag, for example
			// "StressesForVonMisesStressTrue", so each combination passes a distinct key to
			// memoizer.LT.
			return this.memoizer.LT<double[,]>("StressesFor" + resultType + displayStressDisplacements, delegate()
			        	{
				return TEResultsFor(resultType, displayStressDisplacements);
			});
		}

		private double[,] TEResultsFor(StressResultsType resultType, bool displayStressDisplacements)
		{
			double[,] results = new double[NumberOfHalfSteps, NumberOfSteps];

			BoundaryConditionsAsMatrices bcMatrix = null;
			if (displayStressDisplacements)
			{
				// The boundary-condition matrices are built once per call and reused for every
				// cell. The load case's pitch count sets the gear rotation they are built for.
				bcMatrix = gearLoadSettings.GetBoundaryConditionsAsMatrices(loadCaseSettings.FEFaceLoadingResults, loadCaseSettings.FEFaceLoadingPosition, this.RotationOfGearWhenAppliedCorrectly());
			}

			for (int halfStepNumber = 0; halfStepNumber != NumberOfHalfSteps; ++halfStepNumber)
			{
				for (int stepNumber = 0; stepNumber != NumberOfSteps; ++stepNumber)
				{
					// Cells that SetResult never filled stay null and leave 0 in the result grid.
					if (TransErrorVector[halfStepNumber, stepNumber] != null)
					{
						Vector6D transErrorVector = TransErrorVector[halfStepNumber, stepNumber];

						if (displayStressDisplacements)
						{
							transErrorVector = transErrorVector.CreateTransErrorResults(bcMatrix);
						}

						double newValue = EvaluateResult(transErrorVector, resultType);
						results[halfStepNumber, stepNumber] = newValue;
					}
				}
			}
			return results;
		}

		private double[,] TEResultsFor(GearFlanks gearFlank, StressResultsType resultType, bool displayStressDisplacements)
		{
			if (gearFlank == GearFlanks.Worst)
			{
				throw new UnexpectedEnumValueException<GearFlanks>(gearFlank);
			}

			// This uses the same split as TransmissionErrorsOn, so FlankB starts at the shared
			// middle step.
			int stepsOnFlank = (NumberOfSteps + 1) / 2;
			double[,] results = new double[NumberOfHalfSteps, stepsOnFlank];

			BoundaryConditionsAsMatrices bcMatrix = null;
			if (displayStressDisplacements)
			{
				bcMatrix = gearLoadSettings.GetBoundaryConditionsAsMatrices(loadCaseSettings.FEFaceLoadingResults, loadCaseSettings.FEFaceLoadingPosition, this.RotationOfGearWhenAppliedCorrectly());
			}

			for (int halfStepNumber = 0; halfStepNumber != NumberOfHalfSteps; ++halfStepNumber)
			{
				for (int flankStep = 0; flankStep != stepsOnFlank; ++flankStep)
				{
					int stepNumber = gearFlank == GearFlanks.FlankB ? stepsOnFlank - 1 + flankStep : flankStep;
					Vector6D transErrorVector = TransErrorVector[halfStepNumber, stepNumber];

					if (displayStressDisplacements)
					{
						transErrorVector = transErrorVector.CreateTransErrorResults(bcMatrix);
					}

					results[halfStepNumber, flankStep] = EvaluateResult(transErrorVector, resultType);
				}
			}

			return results;
		}

		/// <summary>
		/// results[h, s] where h = halfstepnumber, s = stepnumber on the flank.
		/// </summary>
		/// <param name="gearFlank"></param>
		/// <param name="resultType"></param>
		/// <param name="displayStressDisplacements">
		/// if false, it will show the displacemetn of the node.
		/// if true, it will convert the displacement to stress.
		/// </param>
		/// <returns></returns>
		public double[,] TEResultsFlankFor(GearFlanks gearFlank, StressResultsType resultType, bool displayStressDisplacements = true)
		{
			// The flank is part of the key, so the two flank grids and the full-tooth grid never
			// share a key.
			return this.memoizer.LT<double[,]>(String.Format("StressesOn{0}For{1}{2}", gearFlank, resultType, displayStressDisplacements), delegate()
			        	{
				return TEResultsFor(gearFlank, resultType, displayStressDisplacements);
			});
		}

		public void DisplayOpenGLResults(GLColorPlotResultsDisplay glForm, StressResultsType resultType)
		{
			List<List<QuasiPermanentSolution>> lis3 = new List<List<QuasiPermanentSolution>>();
			List<List <double>> values = new List<List<double>>();

			// This uses the default flag of true, so the plotted values are stress-converted.
			double[,] point = TransmissionErrorsFor(resultType);
			// The bounds come from the FlankATransmissionErrors copy, which has the same
			// [NumberOfHalfSteps, NumberOfSteps] shape as point.
			for (int halfStepNumber = 0; halfStepNumber < this.FlankATransmissionErrors.GetLength(0); ++halfStepNumber)
			{
				List<QuasiPermanentSolution> list = new List<QuasiPermanentSolution>();
				List<double> listWithResultVals = new List<double>();
				for (int stepNumber = 0; stepNumber < this.FlankATransmissionErrors.GetLength(1); ++stepNumber)
				{
					list.Add(this.FlankATransmissionErrors[halfStepNumber, stepNumber]);
					listWithResultVals.Add(point[halfStepNumber, stepNumber]);
				}
				lis3.Add(list);
				values.Add(listWithResultVals);
			}

			// The rotation is pitch count times angular pitch in degrees. For example, 2 pitches
			// at 0.2 rad (about 11.46°) give about 22.92°, applied about the z axis below.
			double numberOfDeg = this.RotationOfGearWhenAppliedCorrectly() * UnitConversions.ToDegrees(this.gearLoadSettings.Geometry.AngularPitch);
			using (new ContourPlotRenderer.OpenGLPushAttrib())
			{
				GL.Rotate(numberOfDeg, 0, 0, 1);
				ContourPlotRenderer.ResetPlot();
				Color backColor = Color.FromArgb(150, Color.Blue);
				ContourPlotRenderer.SetPreferedBackColorAndRepaint(backColor, true);
				ContourPlotRenderer.SetDataForContourPlot(lis3, values, glForm);
				ContourPlotRenderer.ShowLegendAndRepaint();
			}
		}

		public override string ToString()
		{

			return String.Format("Local ID: {0}; FE model: {1}; Gear Analysis: {2}", this.localTransErrorLCId, forSetting.Name, gearLoadSettings.Name);
		}
	}
}
