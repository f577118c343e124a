/*
 * Duty cycle flank rating that narrows the base rating type to RLG and adds entries to the base
 * set of reportable properties flagged as invalid.
 */
namespace CALLEMEX
{
	using System;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using CALLEMEX.Gears;
	using CALLEMEX.Materials;

	/// <summary>
	/// Represents a design of a Duty Cycle Cylindrical Gear Flanks Evaluation.
	/// </summary>
	[System.ComponentModel.Description("Cylindrical Gear Flank Duty Cycle Rating")]
	public sealed class GVG : MFG
	{
		public GVG(RLG P, GearFlanks TT) : base(P, TT)
		{
		}

		/// <summary>
		/// Hides the base property with a cast, which throws InvalidCastException if the stored
		/// rating is not an RLG.
		/// </summary>
		public new RLG BRGT
		{
			get
			{
				return (RLG)base.BRGT;
			}
		}
		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (Expression<GXL> property in base.invalidReportableProperties)
				{
					yield return property;
				}
				// Each entry is a parameterless lambda that reads a getter on this instance, boxed
				// to Object; JKGT is added only when VHUT is set.
				yield return Expression.Lambda<GXL>
					(
						Expression.Convert
						(
							Expression.Property(Expression.Constant(this), typeof(MFG).GetMethod("get_EKGT")),
							typeof(Object)
						)
					);
				if (BRGT.MFW.VHUT)
				{
					yield return Expression.Lambda<GXL>(Expression.Convert(Expression.Property(Expression.Constant(this), typeof(MFG).GetMethod("get_JKGT")), typeof(Object)));
				}
			}
		}
	}
}
