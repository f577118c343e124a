using System;
using CALLEMEX;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// Provides an object that contains the permissible variation for certain quality measurements
	/// </summary>
	/// <publicationLevel>Advanced</publicationLevel>
	public sealed class IKD : PKD
	{
		private readonly int _totalOrRadialTolerance;
		private readonly int _totalToleranceRmax;
		private readonly int _toothToothTolerance;
		private readonly int _pitchTolerance;
		private readonly int _lead;
		private readonly int _profile;
		private readonly int _helixAngleTolerance;

		/// <summary>
		/// Builds a HelicalGearTolerance for non standard Dgs.
		/// </summary>
		/// <param name="gear">The gear</param>
		/// <param name="testTolerances">The array of MeasurementValues</param>
		public IKD(DZU gear, double[] testTolerances) : base(gear, testTolerances)
		{
			// Only the pitch-type fields are set here; the total, Rmax and tooth-to-tooth grades
			// stay 0. The spread of the values, the total cumulative pitch deviation, is graded
			// against GU, as NKD grades it against the total pitch tolerance. Magnitudes are graded,
			// as in the other form: a pitch 8 um short grades as one 8 um long.
			_pitchTolerance = gear.NLUT.VG(Math.Abs(WG));
			_lead = gear.NLUT.LG(Math.Abs(YG));
			_profile = gear.NLUT.JU(DG);
			_helixAngleTolerance = gear.NLUT.QU(BG);
		}

		/// <summary>
		/// Builds a HelicalGearTolerance for non standard Dgs.
		/// </summary>
		/// <param name="gear">The gear</param>
		/// <param name="testTolerances">The Measurementvalues</param>
		/// <param name="toleranceTypeUsed">The ToleranceTypes used</param>
		public IKD(DZU gear, YKD[] testTolerances, ToleranceTypes toleranceTypeUsed) : base(gear, testTolerances, toleranceTypeUsed)
		{
			// Only profile and lead types are graded (pitch has the double[] form); any other type
			// throws after the base has already computed the statistics.
			if (JG == ToleranceTypes.Profile)
			{
				// Magnitudes are graded, so a deviation of -8 grades the same as +8.
				this._totalOrRadialTolerance = EG.NLUT.OG(Math.Abs(IG));
				this._totalToleranceRmax = EG.NLUT.ZG(Math.Abs(PG));
				this._toothToothTolerance = EG.NLUT.BG(Math.Abs(NG));
			}
			else if (JG == ToleranceTypes.Lead)
			{
				this._totalOrRadialTolerance = EG.NLUT.YG(Math.Abs(IG));
				this._totalToleranceRmax = EG.NLUT.TD(Math.Abs(PG));
				this._toothToothTolerance = EG.NLUT.HD(Math.Abs(NG));
			}
			else
			{
				throw new InvalidOperationException("Wrong type of tolerances. ");
			}
		}

		/// <summary>
		/// Gets the total tolerance
		/// </summary>
		public override int YT => this._totalOrRadialTolerance;

		/// <summary>
		/// Gets the total tolerance rmax
		/// </summary>
		public override int BT => this._totalToleranceRmax;

		/// <summary>
		/// Gets the tooth to tooth tolerance
		/// </summary>
		public override int ZT => this._toothToothTolerance;

		/// <summary>
		/// Gets the largest of the grades.
		/// </summary>
		public int ST
		{
			get
			{
				// Pitch grading takes the worst of the four separate grades, ignoring the three
				// base grades.
				if (JG == ToleranceTypes.Pitch)
				{
					int grade = HG;
					grade = Math.Max(grade, TG);
					grade = Math.Max(grade, DG);
					grade = Math.Max(grade, UG);
					return grade;
				}
				return Math.Max(YT, Math.Max(BT, ZT));
			}
		}

		/// <summary>
		/// Gets the single pitch tolerance
		/// </summary>
		public int HG => this._pitchTolerance;

		/// <summary>
		/// Gets the lead tolerance
		/// </summary>
		public int TG => this._lead;

		/// <summary>
		/// Gets the profile tolerance.
		/// </summary>
		public int DG => this._profile;

		/// <summary>
		/// Gets the helix angle deviation tolerance
		/// </summary>
		public int UG => this._helixAngleTolerance;
	}
}
