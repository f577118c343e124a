using System;
using System.Runtime.CompilerServices;

using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// AED, Code to support End distance conventional 
	/// cutter calculation.
	/// </summary>
	/// <seealso cref="LED"/>
	public sealed class AED : LED
	{
		private readonly Gears.GearDesigns.Conical.Sections specification;
		private readonly double meanDelta;
		private readonly double radius;

		/// <summary>
		/// Initializes a new instance of the <see cref="AED"/> class.
		/// </summary>
		public AED(BMD parent, HNU kinematic, Gears.GearDesigns.Conical.ActiveConicalFlank flank, Gears.GearDesigns.Conical.Sections specification, double radius)
			: base(parent, kinematic, flank)
		{
			// The Mean section needs a distance, so it is only reachable through the other
			// constructor.
			if(specification == Gears.GearDesigns.Conical.Sections.Mean)
			{
				throw new InvalidOperationException("Cannot be mean");
			}

			this.specification = specification;
			this.radius = radius;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="AED"/> class.
		/// </summary>
		public AED(BMD parent, HNU kinematic, Gears.GearDesigns.Conical.ActiveConicalFlank flank, double distance, double radius)
			: base(parent, kinematic, flank)
		{
			this.specification = Gears.GearDesigns.Conical.Sections.Mean;
			this.meanDelta = distance;
			this.radius = radius;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CJD"/> class.
		/// </summary>
		/// <returns>Point calculated.</returns>
		protected override CJD OU()
		{
			CJD retVal = new CJD(this.NJ, this.RM);
			retVal.RA = this.IJ.QXCT(this.RM, this.FU);
			return retVal;
		}

		/// <summary>
		/// Code calculating value.
		/// </summary>
		protected override void KU()
		{
			// The solve runs only while YQ is still NaN; a value set beforehand is kept as it is.
			if (double.IsNaN(this.QK.YQ))
			{
				var solver2 = new YRN(new CRN(this.Deviation), this.RK, 0.0000001, 0.0000000001);
				solver2.QD(0);
				this.QK.YQ = solver2.FU();
			}
		}


		private double Deviation(double d, params object[] p)
		{
			this.QK.YQ = d;
			// QA runs before VU so the cutter state is refreshed for the new parameter before it
			// is positioned.
			this.QK.QA();
			VU();
			double val = LE(OJ, specification, meanDelta);
			return val;
		}

		/// <summary>
		/// Actualizes the cutter position.
		/// </summary>
		protected override void VU()
		{
			this.PJ.TU(this.QK, radius, this.FU);
			Vector6D b = this.QK.KJ();
			QZP tmp = b.LinearPosition;
			EZP tmp2 = b.Angular;
			AM(ref tmp, ref tmp2);
		}
	}
}
