/*
 * Computes stresses, permissible stresses and safety factors for one gear from values read through
 * FUV and PKGT, with labels and units supplied by the SFL attributes. Each property recomputes on
 * every read, so nothing is cached and the order of reads does not matter. Overridable inputs are
 * cast to OverridableBase<double> and passed through its static TGUG to get the double used in a
 * formula. The safety factors divide permissible stress by calculated stress, and QMV and RMV
 * recombine those same terms.
 */
using System.Collections.Generic;

using System.Linq.Expressions;

using System.ComponentModel;

using System;

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

using CALLEMEX.Utility.Property;



namespace CALLEMEX
{
	[ Description("AGMA Spiral Bevel Gear Single Flank Rating"    ) ]
	public sealed class TIG : EIG
	{
		public TIG( QIG setRating, GIG gearRating ) : base( setRating , gearRating ){ }

		/// <summary>
		/// Hides the base property with a GIG-typed view; the getter throws InvalidCastException if
		/// the base holds an object of another type.
		/// </summary>
		public new GIG FUV { get { return ( GIG )base.FUV; } set { base.FUV = value; } }

		[ SFL( "Calculated Bending Stress"    , "S<sub>t</sub>"    , MeasurementType.Bending    ) ]
		public override sealed double MMV
		{
			get
			{
				// LWGT comes from this class's base; because every term is a double, a zero
				// divisor gives infinity or NaN instead of an exception.
				double stress  = 	2       *
								PKGT.WAGT.TZO          *
								OverridableBase<double>.TGUG( ( OverridableBase<double> )FUV.ZYGT )  *
								OverridableBase<double>.TGUG( ( OverridableBase<double> )FUV.PUV  )  *
								OverridableBase<double>.TGUG( ( OverridableBase<double> )FUV.HLGT )  *
								FUV.ZUTT                   /
								(	PKGT	.HYGT          *
									PKGT.WAGT.MYO         *
									PKGT.GBO              *
									PKGT.ZBDT             *
									LWGT                     ) ;
				return stress ;
			}
		}

		[ SFL( "Stress Cycle Factor (Contact)"    , "Z<sub>NT</sub>"    , MeasurementType.RatioOrAngle    ) ]
		public  double ULGT   { get {  return SDV.BWGT( IKGT.OKGT ) ; } }
		[ SFL( "Stress Cycle Factor (Bending)"    , "Y<sub>NT</sub>"    , MeasurementType.RatioOrAngle    ) ]
		public  double MLGT   { get {  return SDV.ZWGT( IKGT.OKGT ) ; } }

		[ SFL( "Permissible Bending Stress"    , "S<sub>wt</sub>"    , MeasurementType.Bending    ) ]
		public double PJV   { get { return	BBO									  *
											MLGT                         /
											(  OverridableBase<double>.TGUG( ( OverridableBase<double> )PKGT.SBDT )  *
											   OverridableBase<double>.TGUG( ( OverridableBase<double> )FUV.UBGT  )  ) ;

										   } }

		[ SFL( "Calculated Contact Stress"    , "S<sub>c</sub>"    , MeasurementType.Bending    ) ]
		public override sealed double EMV
		{
			get
			{
				// Delegates to ELGT so the same contact formula can be evaluated for any torque
				// value, here the one read from FUV.ZKGT.IKGT.
				return ELGT( FUV.ZKGT.IKGT.TZO ) ;
			}
		}

		protected double ELGT( double torque )
		{
				// MYO appears twice in the divisor, so it enters squared under the root: doubling
				// it halves the result before FUV.SYGT scales it.
				double stress  = 	FUV.SYGT					   *
								Math.Sqrt(  2                  *
											torque             *
											OverridableBase<double>.TGUG( ( OverridableBase<double> )FUV.BYGT  )  *
											OverridableBase<double>.TGUG( ( OverridableBase<double> )FUV.PUV   )  *
											FUV.ZUTT                   *
											OverridableBase<double>.TGUG( ( OverridableBase<double> )PKGT.TLGT )  *
											OverridableBase<double>.TGUG( ( OverridableBase<double> )FUV.JLGT  )  /
											(		PKGT		.HYGT          *
													PKGT.WAGT.MYO         *
													PKGT.WAGT.MYO         *
													FUV.VYGT                 
											)
										 )                             ;	return stress ;
		}

		[ SFL( "Permissible Contact Stress"    , "S<sub>wc</sub>"    , MeasurementType.Bending    ) ]
		public  double IJV   { get { return	NBO									  *
											ULGT                         *
											JMV						     /
											(  OverridableBase<double>.TGUG( ( OverridableBase<double> )FUV.UBGT  )  *
											   OverridableBase<double>.TGUG( ( OverridableBase<double> )PKGT.HZDT )  ) ;

										   } }

		[ SFL( "Hardness Ratio Factor"    , "Z<sub>W</sub>"    , MeasurementType.RatioOrAngle    ) ]
		public override double JMV   { get { return PKGT.JMV ; } }

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				var baseProperties = base.invalidReportableProperties ;

				foreach(var property in baseProperties)
				{
					yield return property ;
				}

				// Appends SWGT, read through an EIG cast, after every property the base reports.
				yield return ( ) => ( ( EIG )this ).SWGT ;
			}
		}

		/// <summary>
		/// IJV contains NBO*ULGT*JMV, so this reduces to EMV times IJV's two TGUG divisors over
		/// JMV: EMV 600, divisors 1.2 and 1.0, JMV 1.0 gives 720; a zero NBO or ULGT gives NaN.
		/// </summary>
		public override double QMV   { get {   double factor = EMV * NBO * ULGT / IJV ; return factor ; } }
		/// <summary>
		/// Likewise reduces to MMV times PJV's two TGUG divisors, since PJV contains BBO*MLGT.
		/// </summary>
		public override double RMV   { get {   double factor = MMV * BBO * MLGT / PJV ; return factor ; } }

		[ SFL( "Contact Safety Factor for Fatigue"    , "S<sub>H</sub>"    , MeasurementType.Efficiency    ) ]
		public override double KMV { get { return Math.Abs(  IJV / EMV ) ; } }
		[ SFL( "Bending Safety Factor for Fatigue"    , "S<sub>F</sub>"    , MeasurementType.Efficiency    ) ]
		public override double CMV { get { return  Math.Abs( PJV / MMV ) ; } }
	}
}
