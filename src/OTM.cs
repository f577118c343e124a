/*
 * Computes micro-geometry deviations for a cylindrical gear by summing two sources chosen by a
 * definition type: the UGM base result and a contribution read from a JQM design micro geometry.
 * The base part is skipped for Modified and the design part for Manufacturing, so Design includes
 * both.
 */
using System;

namespace CALLEMEX
{
	public sealed class OTM : UGM
	{
		/// <summary>
		/// Fixed at construction; picks which of the two contributions BFL and ZFL add.
		/// </summary>
		private readonly CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving.MicroGeometryDefinitionType definitionType;
		private readonly JQM designMicroGeometry;

		/// <summary>
		/// Takes the design micro geometry from gear.IKL, so both sums apply.
		/// </summary>
		public OTM(JLU gear)
			: base((KGM)gear.IKL.MFW)
		{
			definitionType = CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving.MicroGeometryDefinitionType.Design;
			designMicroGeometry = gear.IKL;
		}

		public OTM(JQM microGeometry, DRD leftFlank, DRD rightFlank)
			: base(leftFlank, rightFlank, true)
		{
			// Both flanks must share one definition type, because a single field governs both.
			if (leftFlank.QUET != rightFlank.QUET)
			{
				throw new ArgumentException("The left flank micro geometry is defined differently to the right flank micro geometry.");
			}
			definitionType = leftFlank.QUET;
			designMicroGeometry = microGeometry;
		}

		public override double BFL(double facePosition, bool useFirstFlank)
		{
			double num = 0;
			if (definitionType != CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving.MicroGeometryDefinitionType.Modified)
			{
				num += base.BFL(facePosition, useFirstFlank);
			}
			if (definitionType != CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving.MicroGeometryDefinitionType.Manufacturing && designMicroGeometry != null)
			{
				// Face positions outside ±JRV/2 are clamped, then shifted by JRV/2 so lookups run
				// from 0 to JRV; with JRV = 20, an input of 15 clips to 10 and reads at 20.
				CALLEMEX.MathUtility.DoubleRange doubleRange = new CALLEMEX.MathUtility.DoubleRange((0 - BME.JRV) / 2, BME.JRV / 2);
				facePosition = doubleRange.Clip(facePosition);
				YJM flank = (useFirstFlank ? designMicroGeometry.OEAT : designMicroGeometry.LEAT);
				num += flank.VUGT.HMAT(facePosition + BME.JRV / 2);
			}
			return num;
		}

		public override double ZFL(double facePosition, double profilePosition, YHE context, bool useFirstFlank)
		{
			double result = 0;
			if (definitionType != CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving.MicroGeometryDefinitionType.Modified)
			{
				result = base.ZFL(facePosition, profilePosition, context, useFirstFlank);
			}
			if (definitionType != CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving.MicroGeometryDefinitionType.Manufacturing && designMicroGeometry != null)
			{
				CALLEMEX.MathUtility.DoubleRange doubleRange = new CALLEMEX.MathUtility.DoubleRange((0 - BME.JRV) / 2, BME.JRV / 2);
				facePosition = doubleRange.Clip(facePosition);
				CALLEMEX.MathUtility.DoubleRange doubleRange2 = new CALLEMEX.MathUtility.DoubleRange(((JYM)BME).QWO / 2, BME.HWO / 2);
				profilePosition = doubleRange2.Clip(profilePosition);
				YJM flank = (useFirstFlank ? designMicroGeometry.OEAT : designMicroGeometry.LEAT);
				double num = flank.VUGT.HMAT(facePosition + BME.JRV / 2);
				double num2 = designMicroGeometry.TZQT(useFirstFlank, facePosition + BME.JRV / 2, CGM.ED((EYM)BME, 2 * profilePosition));
				// Subtracting the VUGT value at the same face point adds only the part of TZQT
				// that goes beyond it.
				double num3 = num2 - num;
				result += num3;
			}
			return result;
		}
	}
}
