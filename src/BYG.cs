/*
 * Rates one flank of a cylindrical gear mesh to ISO 6336:2019 on top of LBG. It derives the
 * dynamic-load factor B_k from combined tip and root relief, scales XKV by YJMT, picks a
 * micro-geometry factor from the helical modification option, and divides AKV's base result by
 * KWP.KT of the angle's cosine.
 */
using System.ComponentModel;
using static System.Math;
using static CALLEMEX.VUV;

#nullable enable

namespace CALLEMEX
{
	using Gears.Rating.Cylindrical.ISO6336;
	using MastaAPIUtility.UnitsAndMeasurements;

	[Description( "ISO 6336 2019 Mesh Single Flank Rating" )]
	public sealed class BYG : LBG
	{
		public BYG(XBG P) : base(P) { }

		protected override JFG HDV(QXG P) => new YYG((FBG)P, this);

		[SFL("Rating Standard Name")]
		public override string TDV => "ISO 6336:2019";

		[Description( "Non-dimensional parameter taking into account the effect of tip and root reliefs on the dynamic load." )]
		[SFL( "Micro-Geometry Factor for the Dynamic Load", "B<sub>k</sub>", MeasurementType.Number)]
		public override double FKV
		{
			get
			{
				// Takes the smaller cross sum: HTUT 10, TTUT 4 against HTUT 6, TTUT 8 gives
				// min(18, 10) = 10; a non-positive result falls back to FHMT.
				double c = Min(ZKGT.HTUT + SKGT.TTUT, SKGT.HTUT + ZKGT.TTUT);
				if (c <= 0) c = FHMT;

				// Grades 0–5 scale relief by HUDT/XKV; 6–12 give 1; others throw.
				return ZKGT.IKGT.SJMT.EXL switch
				{
					>= 0 and < 6 => Abs(1 - HUDT * c / XKV),
					>= 6 and <= 12 => 1,
					_ => throw new System.InvalidOperationException("ISO quality grade out of range")
				};
			}
		}

		protected override double XKV => YJMT * base.XKV;

		[SFL("Micro Geometry Factor", "f<sub>ZCa</sub>", MeasurementType.Number)]
		public double ZBUT => AJMT == 0 ? double.NaN : PKGT.IEMT switch
		{
			HelicalGearMicroGeometryOption.SuitableModification => 1,
			HelicalGearMicroGeometryOption.ExperiencedBasedModification => 1.07,
			HelicalGearMicroGeometryOption.NoModification => 1.2,
			_ => throw JMV.EG(PKGT.IEMT)
		};

		protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties => base.invalidReportableProperties.AT( AJMT == 0, new System.Linq.Expressions.Expression<GXL>[] { () => ZBUT } );

		protected override double AKV(double P, double TT) => base.AKV(P, TT) / KWP.KT(Cos(TT));

	}
}
