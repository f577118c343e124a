using System;
using System.Linq;

using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// <see cref="KED"/>, Fillet End Distance object.
	/// </summary>
	/// <remarks>
	/// Distance calculation, bound to <see cref="BMD"/> radial distance.
	/// </remarks>
	public sealed class FED : KED
	{
		private readonly Gears.GearDesigns.Conical.Sections specification;
		private readonly double specificationValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="FED"/> class.
		/// </summary>
		/// <param name="parent">Parent base column.</param>
		/// <param name="flank">Active conical flank, turn in geometry.</param>
		/// <param name="distance">Distance value for surface.</param>
		public FED(BMD parent, Gears.GearDesigns.Conical.ActiveConicalFlank flank, double distance)
			: base(parent, flank)
		{
			this.specification = Gears.GearDesigns.Conical.Sections.Mean;
			this.specificationValue = distance;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FED"/> class.
		/// </summary>
		/// <param name="parent">Parent base column.</param>
		/// <param name="flank">Active conical flank, turn in geometry.</param>
		/// <param name="specification">Specification where to find distance.</param>
		public FED(BMD parent, Gears.GearDesigns.Conical.ActiveConicalFlank flank, Gears.GearDesigns.Conical.Sections specification)
			: base(parent, flank)
		{
			this.specification = specification;
		}

		/// <summary>
		/// Kinematic, not available for this element.
		/// </summary>
		public override HNU FU
		{
			get { throw new InvalidOperationException("Not implemented yet, seems not required for current code"); }
		}

		/// <summary>
		/// Execute the required calculations for inherited types.
		/// </summary>
		protected override void KU()
		{
			// The upper bound is the radial reach divided by the cosine of ARL; for an ConicalGearMeshDesign blank
			// it is reduced by ATFT before the lower bound is taken from it.
			double ubound = (this.OJ.NRL + this.OJ.DJL) / Math.Cos(this.OJ.ARL);
			AGMAGleasonConicalGearMeshDesign v = this.BE as AGMAGleasonConicalGearMeshDesign;
			if (v != null)
			{
				ubound -= v.PinionFaceWidthOffset;
			}
			// The search window spans the larger JRV of the two sides below the upper bound, so
			// whichever side reaches further is covered.
			double lbound = ubound - Math.Max(this.OJ.JRV, this.VJ.JRV);

			CRN function = new CRN(SectionDeviation);
			// The range is widened by ten percent on both sides so the two seeds at lbound and
			// ubound lie strictly inside it.
			DoubleRange range = new DoubleRange(lbound * 0.9, ubound * 1.1);
			YRN solver = new YRN(function, range, 0.00000001, 0.00000001);
			solver.QD(lbound);
			solver.QD(ubound);
			double distance = solver.FU();
			QZP point = this.PointAt(distance);
			this.GT = point;
		}

		/// <exclude/>
		private double SectionDeviation(double d, params object[] p)
		{
			// Each case returns an absolute value, so the solver drives a non-negative deviation
			// toward zero rather than looking for a sign change.
			QZP point = this.PointAt(d);
			double u = 0;
			switch (this.specification)
			{
				case Gears.GearDesigns.Conical.Sections.Inner:
					u = KWP.RT(this.VJ.UKCT.NE(this.VJ.RCCT(ref point)));
					break;

				case Gears.GearDesigns.Conical.Sections.Mean:
					// Only the Mean case reads specificationValue; the section-only constructor
					// leaves it at zero.
					u = KWP.RT(point.QOA - this.specificationValue);
					break;

				case Gears.GearDesigns.Conical.Sections.Outer:
					u = KWP.RT(this.VJ.MKCT.NE(this.VJ.RCCT(ref point)));
					break;
			}
			return u;
		}

		private QZP PointAt(double d)
		{
			// at acts as a sine in the next line, so it must stay within [-1, 1]; outside that
			// range Math.Sqrt returns NaN and the point becomes NaN.
			double at = (this.BE.LJL * Math.Sin(this.OJ.ARL)) / (d - this.OJ.NRL * Math.Cos(this.OJ.ARL));
			double zt = (Math.Sqrt(1 - (at * at)));
			double i = d * Math.Sin(this.OJ.ARL) * zt;
			double j = (-d * Math.Cos(this.OJ.ARL)) + this.OJ.NRL;
			double k = (d * Math.Sin(this.OJ.ARL) * at) - this.BE.LJL;
			QZP point = new QZP(i, j, k);
			// The point is rotated and then shifted by MEL in this order; swapping the two steps
			// would move the point to a different place.
			point = JZP.JT(ref point, (0.5 * Math.PI) - this.BE.DWET);
			point = point.VQUG(-this.BE.MEL);
			return point;
		}
	}


	/// <summary>
	/// Fillet distance class for X cutter.
	/// </summary>
	public sealed class XED : LED
	{
		private readonly Gears.GearDesigns.Conical.Sections specification;
		private readonly double radius;
		private readonly double meanDelta;

		/// <summary>
		/// Constructor for <see cref="XED"/>.
		/// </summary>
		public XED(BMD parent, HNU kinematic, Gears.GearDesigns.Conical.ActiveConicalFlank flank, Gears.GearDesigns.Conical.Sections specification, double radius)
			: base(parent, kinematic, flank)
		{
			this.specification = specification;
			this.radius = radius;
		}

		/// <summary>
		/// Constructor for <see cref="XED"/>.
		/// </summary>
		public XED(BMD parent, HNU kinematic, Gears.GearDesigns.Conical.ActiveConicalFlank flank, double distance, double radius)
			: base(parent, kinematic, flank)
		{
			this.specification = Gears.GearDesigns.Conical.Sections.Mean;
			this.meanDelta = distance;
			this.radius = radius;
		}

		/// <summary>
		/// Initializes the <see cref="CJD"/>
		/// </summary>
		protected override CJD OU()
		{
			var retVal = new CJD(this.NJ, this.RM);
			// RA is set to the radius exactly as given, with no scaling.
			retVal.RA = this.normalizedRadius;
			return retVal;
		}

		private double normalizedRadius { get => radius; }

		/// <summary>
		/// Specification type.
		/// </summary>
		public Gears.GearDesigns.Conical.Sections TQ { get => specification; }

		/// <summary>
		/// Execute the required calculations for inherited types.
		/// </summary>
		protected override void KU()
		{
			var solver = new YRN(new CRN(this.phi), this.RK, 0.0000001, 0.0000000001);
			// The solver starts from zero with UE set to 1; when it returns NaN the element is
			// passed to VE instead of keeping a bad value.
			solver.QD(0);
			solver.UE = 1;
			this.QK.YQ = solver.FU();
			if (double.IsNaN(this.QK.YQ))
			{
				VE();
			}
		}

		/// <summary>
		/// Hidden calculation function for definition.
		/// </summary>
		private double phi(double d, params object[] p)
		{
			// The cutter parameter is written before VU so the position that LE reads matches the
			// trial value d.
			this.QK.YQ = d;
			VU();
			double val = LE(OJ, specification, meanDelta);
			return val;
		}

		/// <summary>
		/// Actualize the <see cref="CJD"/> position related to current condition.
		/// </summary>
		protected override void VU()
		{
			this.QK.QA();
			Vector6D b = this.QK.KJ();
			QZP tmp = b.LinearPosition;
			EZP tmp2 = b.Angular;
			AM(ref tmp, ref tmp2);
		}
	}
}
