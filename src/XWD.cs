/*
 * Holds two numbers, GT and DT; the constructor sets both, and each property can be read or
 * changed afterwards without any check.
 */
namespace CALLEMEX
{
	/// <summary>
	/// A pair of values.
	/// </summary>
	public sealed class XWD
	{
		#region Fields

		private double first;
		private double second;

		#endregion
		#region Constructors

		public XWD( double P, double TT )
		{
			GT = P; DT = TT;
		}

		#endregion

		#region Properties

		public double GT
		{
			get => first;
			set => first = value;
		}

		public double DT
		{
			get => second;
			set => second = value;
		}

		#endregion
	}
}
