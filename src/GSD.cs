/*
 * Form wheel grinding calculator whose centre distance adds a start-count correction to the base
 * distance and wheel offset, and which also reports UMQT as invalid.
 */
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using  System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.Utility.Property;
using System.Linq.Expressions;

namespace CALLEMEX
	{
	[DescriptionAttribute( "Form Wheel Grinding Simulation Calculator" )]
	public sealed class GSD : RSD
		{
		#region Properties
		[System.ComponentModel.Browsable( false )]
		[ExpandablePropertyAttribute("Profiled Grinding Wheel")]
		public ABD HUQT => (ABD)this.MQL;

		[SFL( "Centre Distance", MeasurementType.LINEAR )]
		[CategoryAttribute( "Manufacturing Parameters" ), DescriptionAttribute( "" )]
		public double HDUT => this.JUQT.ERET + this.HUQT.BNL.OXV + this.TUQT;

		private double TUQT { get	{
				// The reference gear is MKQT or DKQT, chosen by CGM.PG; the correction is zero
				// when both CGM.LT values agree.
				RSD primaryGear = CGM.PG( this.RIV ) ? this.JUQT.ZJET.MKQT : this.JUQT.ZJET.DKQT;
				var diffStarts = CGM.LT( (EYM)this.RIV, this.RIV.XNV ) - CGM.LT( (EYM)primaryGear.RIV, this.RIV.XNV );
				return diffStarts;
				} }
		#endregion Properties

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
			{
			get
				{
				foreach (var property in base.invalidReportableProperties)
					{
					yield return property;
					}
				yield return ( ) => this.UMQT;
				}
			}
		}
	}
