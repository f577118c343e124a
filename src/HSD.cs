/*
 * Abstract base for tooth-wise evaluation of a cutting motion: subclasses supply the motion (QT),
 * the evaluation KT, the function FT and the limit range CT. Results are cached lazily by string
 * key in ET, so QT is read only when "CuttingMotion" is not yet stored. IT trims each tooth's
 * parameter range to where KT stays inside CT and memoises the result. MU, NT and the flank shape
 * all rely on those per-tooth ranges.
 */
using CALLEMEX.MathUtility;
using  System.Collections.Generic;
using  System.Linq;

namespace CALLEMEX
	{
	public abstract class HSD
		{
		#region Properties

		public abstract DoubleRange CT
			{
			get;
			}
		protected abstract CRD QT
			{
			get;
			}
		public abstract double RT
			{
			get;
			}
		public abstract bool XT
			{
			get;
			}
		public abstract double AT
			{
			get;
			}
		public ZZU HU
			{
			get {
				return this.rackProfile;
				}
			}
		public SBD TU
			{
			get {
				return this.workpiece;
				}
			}
		public XBD GU
			{
			get {
				return this.gear;
				}
			}
		/// <summary>
		/// Cached under a fixed key; when nothing is stored yet it defaults to a range of width
		/// System.Math.PI centred on zero.
		/// </summary>
		public  DoubleRange DU
			=>((MGV<string, object>)this.ET).LT<DoubleRange>("GearRotationAngleRangeLimit",()=> DoubleRange.CreateRangeExplicit(-System.Math.PI / 2, System.Math.PI / 2));
		private CRD CuttingMotion
			{
			get {
				// Built by CreateCuttingMotion on first access, which also sets MaxY from the rack
				// profile.
				return ((MGV<string, object>)this.ET).LT<CRD>("CuttingMotion", this.CreateCuttingMotion);
				}
			}
		public virtual Proflare PT
			{
			get {
				return ((MGV<string, object>)this.ET).LT<Proflare>("TransverseRightFlankShapeJustThisProcess", this.CreateFlankShape);
				}
			}
		public virtual List<GSM> NT
			{
			get {
				List<GSM> result = new List<GSM>( );
				// Walks two levels of nesting; teeth whose trimmed range has zero spread produce
				// nothing.
				foreach (ETE tooth in ((GSM)this.CuttingMotion.MT).UU.SelectMany<ETE, ETE>(z=>((GSM)z).UU))
					{
					if (this.IT(tooth).Spread > 0)
						{
						result.AddRange( KTE.AN( tooth, this.CuttingMotion.XT, null ) );
						}
					}
				return result;
				}
			}
		#endregion Properties

		#region Fields
		private readonly XBD gear;
		private readonly ZZU rackProfile;
		private readonly SBD workpiece;
		/// <summary>
		/// Holds IT results per tooth; it is never cleared, so KT and CT are assumed fixed after
		/// the first lookup.
		/// </summary>
		private readonly Dictionary<GSM,DoubleRange> toothRanges = new Dictionary<GSM, DoubleRange>( );
		protected HGV ET = new HGV();
		#endregion Fields

		#region Constructors
		protected HSD( XBD gear, ZZU rackProfile, SBD workpiece)
			{
			this.workpiece = workpiece;
			this.gear = gear;
			this.rackProfile = rackProfile;
			}
		#endregion Constructors

		#region Methods

		protected abstract double KT(double angle,int derivativeOrder,ETE tooth);
		
		protected abstract double FT(double angle,ETE tooth);
		protected virtual DoubleRange IT(ETE tooth)
			{
			if (this.toothRanges.TryGetValue( (GSM)tooth, out DoubleRange result ))
				{
				return result;
				}
			DoubleRange range = ((GSM)tooth).TRange;
			var minimum = this.KT( range.Min, 0, tooth );
			var maximum = this.KT( range.Max, 0, tooth );
			var limit = this.CT;
			// Both endpoint values lie below CT.Min or both lie above CT.Max, so nothing usable
			// remains; this degenerate result is not cached and is recomputed on each call.
			if (!(minimum>=limit.Min || maximum>=limit.Min) || 
				!(maximum<=limit.Max || minimum <= limit.Max))
				{
				return new DoubleRange( range.Min );
				}
				
			
			// On an LZD whose first basic curve is an arc with QF set, the shoulder search is
			// skipped, and only infinite values at both ends give a degenerate result.
			if (((GSM)tooth).FlattenedToBasicCurves.FirstOrDefault( ) is RSM arc && arc.QF && this is LZD)
				{
				if (double.IsInfinity( minimum ) && double.IsInfinity( maximum ))
					{
					return new DoubleRange(range.Min);
					}
				}
			else
				{
				var shoulder = this.FindShoulder( tooth );
				if (!double.IsNaN( shoulder ))
					{
					range = AOM.MT( shoulder, range, x => this.FT( x, tooth ) );
					}
				}
			// Solves KT(x) − CT.Min = 0 over the range; the root QOA is kept only when XBP.NG
			// accepts the residual ROA at tolerance 1E-3, otherwise it becomes NaN.
			IRN solver1 = new IRN( this.LimitDifference, range, 1E-12, 1E-9, new object[] { tooth, this.CT.Min } );
			solver1.FM = default(InterpolationMethods);
			var solution1 = ((FRN)solver1).CU( );
			var indexShoulder1 = XBP.NG( solution1.ROA, 1E-3 ) ? solution1.QOA : double.NaN;
			if (!double.IsNaN( indexShoulder1 ))
				{
				range = AOM.MT( indexShoulder1, range, x => this.LimitDifference( x, tooth, this.CT.Min ) );
				}
			IRN solver2 = new IRN( this.LimitDifference, range, 1E-12, 1E-9, new object[] { tooth, this.CT.Max } );
			solver2.FM = default(InterpolationMethods);
			var solution2 = ((FRN)solver2).CU( );
			var indexShoulder2 = XBP.NG( solution2.ROA, 1E-3 ) ? solution2.QOA : double.NaN;
			if (!double.IsNaN( indexShoulder2 ))
				{
				// The sign is negated so that trimming at the upper bound keeps the side below
				// CT.Max.
				range = AOM.MT( indexShoulder2, range, x => -this.LimitDifference( x, tooth, this.CT.Max ) );
				}
			// With no crossing found, the midpoint decides: for a range of [0, 2], KT(1) strictly
			// inside CT keeps [0, 2], and otherwise the result is [1, 1].
			if (double.IsNaN( indexShoulder1 ) && double.IsNaN( indexShoulder2 ))
				{
				result = limit.ContainsStrictly( this.KT( range.Middle, 0, tooth ) )
					? range
					: new DoubleRange( range.Middle,range.Middle);
				}
			else
				{
				result =  range;
				// When the trimming leaves an invalid range, it is rebuilt with its ends swapped.
				if (!result.IsValid)
					{
					result = DoubleRange.CreateRangeExplicit( range.Max,range.Min );
					}
				}
			return this.toothRanges[(GSM)tooth] = result;
			}
		protected double MU(double point, int derivativeOrder)
			{
			if (double.IsNaN(point))
				{
				return double.NaN;
				}
			// Resolves the tooth containing the point through two nested MU lookups.
			var tooth = ((GSM)((GSM)this.CuttingMotion.MT).MU(point)).HR.MU(point);
			var range= this.IT(tooth);
			if (XBP.NG(range.Spread,1E-9))
				{
				return 0;
				}
			// Outside the tooth's range the value is held at the clipped end, so any derivative
			// taken there is zero.
			var clipped = range.Clip( point, out var limited );
			if (limited && derivativeOrder > 0)
				{
				return 0;
				}
			var result= this.KT(clipped, derivativeOrder, tooth);
			return result;
			}

		private double FindShoulder(ETE tooth)
			{
			// Searches the tooth's full TRange for a root of FT; it returns NaN when the solver's
			// RM flag is false or the residual is rejected.
			IRN solver2 = new IRN( this.ToothFunction, ((GSM)tooth).TRange, 1E-9, 1E-9, new object[] { tooth } );
			solver2.FM = default(InterpolationMethods);
			var solution2 = ((FRN)solver2).CU( );
			if (!solver2.RM)
				{
				return double.NaN;
				}
			var indexShoulder = XBP.NG( solution2.ROA, 1E-3 ) ? solution2.QOA : double.NaN;
			return indexShoulder;
			}

		#region Iteration Lambdas
		private double ToothFunction(double angle,params object[] arguments)=> this.FT( angle, (ETE)arguments[0] );
		/// <summary>
		/// Receives the tooth and the bound in arguments, so a root marks where KT reaches that
		/// bound.
		/// </summary>
		private double LimitDifference(double angle,params object[] arguments) => this.KT(angle, 0,(ETE)arguments[0])-(double)arguments[1];
		
		private CRD CreateCuttingMotion()
			{
			CRD result= this.QT;
			// This changes the object returned by QT before it is cached.
			result.MT.MaxY = this.HU.RBO;
			return result;
			}
		#endregion
		private Proflare CreateFlankShape()
			{

			CRD crdObj = this.CuttingMotion;

			// Uses the memoised per-tooth ranges from IT.
			Proflare result = crdObj.ET(tooth=>this.IT(tooth));
			return result;
			}
		#endregion Methods
		}
	}
