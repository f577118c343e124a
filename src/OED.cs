using System;
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	/// <summary>
	/// Generated point, solved over the two cutter parameters.
	/// </summary>
	public class OED : QED, KNM
	{
		/// <summary>
		/// Working distance.
		/// </summary>
		protected double XG;
		/// <summary>
		/// Mean distance.
		/// </summary>
		protected double AG;
		private DoubleRange range;
		private readonly KDD parent;
		private bool fixedParameters = false;
		private readonly double lowerLimit = double.NaN;
		private double firstParameter = double.NaN;
		private double secondParameter = double.NaN;

		#region Constructor block
		/// <summary>
		/// Initializes a new instance of the <see cref="OED"/> class.
		/// </summary>
		public OED(KDD parent, double working, double mean) : base(parent.ZRGT)
		{
			this.parent = parent;
			this.XG = working;
			this.AG = mean;
			this.KR = this.JR;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="parent">Parent</param>
		/// <param name="working">Working distance.</param>
		/// <param name="mean">Mean distance.</param>
		/// <param name="limit">Lower limit of the second parameter.</param>
		public OED(KDD parent, double working, double mean, double limit) : this(parent, working, mean)
		{
			if (!double.IsNaN(limit) && limit > 0)
			{
				this.lowerLimit = limit;
			}
		}
		#endregion

		/// <summary>
		/// Set fixed <see cref="YQ"/> and <see cref="RR"/> values.
		/// </summary>
		/// <param name="first">First value</param>
		/// <param name="second">Second value.</param>
		public void TR(double first, double second)
		{
			this.GR = true;
			this.firstParameter = first;
			this.secondParameter = second;
		}

		#region Target properties block
		/// <summary>
		/// Use the fixed parameters instead of solving.
		/// </summary>
		public bool GR
		{
			get
			{
				return this.fixedParameters;
			}

			set
			{
				this.fixedParameters = value;
			}
		}

		/// <summary>
		/// Parent data.
		/// </summary>
		public KDD VQ
		{
			get
			{
				return this.parent;
			}
		}

		/// <summary>
		/// Tooth data of the parent.
		/// </summary>
		public TMD LQ
		{
			get
			{
				return this.VQ.NPMT;
			}
		}

		/// <summary>
		/// Generated point for the working and mean distance.
		/// </summary>
		public IED UR
		{
			get
			{
				string key = "GeneratedPoint";
				IED point;
				if (!this.P.FT<IED>(key, out point))
				{
					PM();
					CED generated = new CED(this.parent.NPMT, this.AG, this.XG);
					generated.PM();
					this.P[key] = generated;
					point = generated;
				}
				return point;
			}
		}

		/// <summary>
		/// Generated point for the working and mean distance with given extra values.
		/// </summary>
		public IED ER(double first, double second, double third)
		{
			// The cache key is built from the default ToString of each value, so two values that
			// print the same text share one cached point.
			string key = "GeneratedPointWith" + first.ToString() + " " + second.ToString() + " " + third.ToString();
			IED point;
			if (!this.P.FT<IED>(key, out point))
			{
				PM();
				CED generated = new CED(this.parent.NPMT, this.AG, this.XG, first, second, third);
				generated.PM();
				this.P[key] = generated;
				point = generated;
			}
			return point;
		}

		/// <summary>
		/// Gear data of the parent.
		/// </summary>
		public RNU OJ
		{
			get
			{
				return this.VQ.GAGT;
			}
		}

		/// <summary>
		/// Boundary range of the second parameter.
		/// </summary>
		public DoubleRange JR
		{
			get
			{
				return this.VQ.BVMT;
			}
		}

		/// <summary>
		/// Boundary range of the first parameter.
		/// </summary>
		public DoubleRange QR
		{
			get
			{
				return this.VQ.ZVMT;
			}
		}

		/// <summary>
		/// First cutter parameter.
		/// </summary>
		public double YQ
		{
			get
			{
				PM();
				return this.firstParameter;
			}

			set
			{
				this.firstParameter = value;
			}
		}

		/// <summary>
		/// Second cutter parameter.
		/// </summary>
		public double RR
		{
			get
			{
				PM();
				return this.secondParameter;
			}

			set
			{
				this.secondParameter = value;
			}
		}

		/// <summary>
		/// Working range of the second parameter.
		/// </summary>
		public DoubleRange KR
		{
			get
			{
				return this.range;
			}

			set
			{
				this.range = value;
			}
		}
		#endregion

		/// <summary>
		/// Modification of find solution.
		/// </summary>
		protected override void KU()
		{
			QZP position;
			EZP normal;
			if (this.GR)
			{
				WR();
			}
			else
			{
				CR();
				position = this.UM;
				bool failed = JZP.CD(ref position);
				if (!failed)
				{
					normal = this.EM;
					failed = JZP.CD(ref normal);
				}
				if (failed)
				{
					PR();
				}
			}

			position = this.UM;
			if (!JZP.CD(ref position))
			{
				normal = this.EM;
				if (!JZP.CD(ref normal))
				{
					position = this.UM;
					this.UM = JZP.CT(ref position, this.VQ.HOMT);
					normal = this.EM;
					this.EM = normal.WJUG(this.VQ.HOMT);
				}
			}
		}

		/// <summary>
		/// Solves both parameters at once.
		/// </summary>
		protected void CR()
		{
			if (!double.IsNaN(this.lowerLimit))
			{
				// A positive lower limit narrows the second parameter to the range from the limit
				// up to the maximum of JR.
				this.KR = new DoubleRange(this.lowerLimit, this.JR.Max);
			}
			NRN solver = new NRN(new BRN(this.Residuals), new GBP(this.QR, this.KR), 0.00000001, 0.0000000001, 0.0000000001);
			GRN result = solver.PG();
			if (result == null)
			{
				VE();
			}
		}

		private double FirstResidual
		{
			get
			{
				// Both residuals rotate the axial and radial errors by the ZSMT and BSMT pair, so
				// the two tooth directions are solved together rather than as raw axes.
				double axial = (this.UM.QOA - this.AG) * this.LQ.ZSMT;
				QZP location = this.UM;
				return axial + (JZP.BT(ref location) - this.XG) * this.LQ.BSMT;
			}
		}

		private double SecondResidual
		{
			get
			{
				double axial = -(this.UM.QOA - this.AG) * this.LQ.BSMT;
				QZP location = this.UM;
				return axial + (JZP.BT(ref location) - this.XG) * this.LQ.ZSMT;
			}
		}

		/// <exclude />
		private GRN Residuals(double first, double second, params object[] p)
		{
			this.YQ = first;
			this.RR = second;
			WR();
			double firstResidual = this.FirstResidual;
			double secondResidual = this.SecondResidual;
			return new GRN(first, second, firstResidual, secondResidual);
		}

		private bool IsSolved()
		{
			// Reading YQ calls PM, and a NaN first parameter always counts as unsolved.
			return !double.IsNaN(this.YQ) && XBP.NG(KWP.RT(this.FirstResidual), 0.000000001) && XBP.NG(KWP.RT(this.SecondResidual), 0.000000001);
		}

		/// <summary>
		/// Solves the parameters one after the other.
		/// </summary>
		protected void PR()
		{
			if (!double.IsNaN(this.lowerLimit))
			{
				this.KR = new DoubleRange(this.lowerLimit, this.JR.Max);
			}
			YRN solver = new YRN(new CRN(this.FirstObjective), this.QR, 0.00000001, 0.000000000000001);
			solver.QD(0);
			this.YQ = solver.FU();
			bool solved = IsSolved();
			if (!solved && !double.IsNaN(this.lowerLimit))
			{
				// When the upper part of the range gives no solution, the part from zero to the
				// limit is tried next.
				this.KR = new DoubleRange(0, this.lowerLimit);
				solver = new YRN(new CRN(this.FirstObjective), this.QR, 0.0000000001, 0.000000000000001);
				solver.QD(0);
				this.YQ = solver.FU();
				solved = IsSolved();
			}
			if (!solved)
			{
				VE();
			}
		}

		private double FirstObjective(double d, params object[] p)
		{
			this.YQ = d;
			SolveSecond();
			if (double.IsNaN(this.RR))
			{
				return double.NaN;
			}
			// Squared residuals give minimum objectives that are never negative, so a NaN from the
			// inner solve is passed outward unchanged.
			double val = this.FirstResidual * this.FirstResidual;
			return val;
		}

		private void SolveSecond()
		{
			YRN solver = new YRN(new CRN(this.SecondObjective), new DoubleRange(this.KR), 0.00000001, 0.000000000000001);
			// The previous second parameter is tried as a seed first, so a nearby solution is
			// found again.
			if (!double.IsNaN(this.RR))
			{
				solver.QD(this.secondParameter);
			}
			if (this.parent is UUD)
			{
				// For a UUD parent the seed is BNMT divided by the cosine of JBMT; other parents
				// use the middle of KR.
				solver.QD(this.VQ.BNMT / Math.Cos(((UUD)this.VQ).JBMT));
			}
			else
			{
				solver.QD(this.KR.Middle);
			}
			this.RR = solver.FU();
			if (double.IsNaN(this.RR))
			{
				VE();
			}
		}

		private double SecondObjective(double d, params object[] p)
		{
			this.RR = d;
			WR();
			double val = this.SecondResidual * this.SecondResidual;
			return val;
		}

		/// <summary>
		/// Kinematic.
		/// </summary>
		public override HNU FU
		{
			get
			{
				return this.VQ.MQL;
			}
		}

		/// <summary>
		/// Hidden actualization.
		/// </summary>
		protected void WR()
		{
			// The first parameter is always negated for the kinematic, and Coast selects the flank
			// direction.
			this.JE = this.FU.VECT(-this.firstParameter, this.secondParameter, this.RM == Gears.GearDesigns.Conical.ActiveConicalFlank.Coast);
			this.EE = this.FU.LECT(-this.firstParameter, this.secondParameter, this.RM == Gears.GearDesigns.Conical.ActiveConicalFlank.Coast, this.OJ.YSRT);
			this.KE = this.FU.GJCT(-this.firstParameter, this.secondParameter, this.RM == Gears.GearDesigns.Conical.ActiveConicalFlank.Coast, this.OJ.YSRT);
			this.QE = this.FU.TJCT(this.RM == Gears.GearDesigns.Conical.ActiveConicalFlank.Coast, -this.firstParameter);
			this.AE = this.FU.DJCT;
			this.XE = this.FU.UJCT(this.secondParameter, this.RM == Gears.GearDesigns.Conical.ActiveConicalFlank.Coast);
			// HG is called last, after every kinematic term above has been set.
			this.VQ.ZPMT.HG(this);
		}

		/// <summary>
		/// Finish up the task.
		/// </summary>
		protected override void CU()
		{
			this.VQ.ZPMT.JG(this);
			EZP k = this.JM;
			if (!JZP.CD(ref k))
			{
				k = this.JM;
				this.JM = k.WJUG(this.VQ.HOMT);
			}
		}

		/// <summary>
		/// Cutter position in definition form.
		/// </summary>
		public UZP BR
		{
			get
			{
				return new UZP(this.YQ, this.RR);
			}
		}

		/// <summary>
		/// Index location.
		/// </summary>
		public UZP SR
		{
			get
			{
				RNU gear = this.OJ;
				QZP f = this.UM;
				return gear.RCCT(ref f);
			}
		}

		/// <summary>
		/// Point, corrected when the tooth holds a correction.
		/// </summary>
		public QZP HK
		{
			get
			{
				QZP c = this.UM;
				if (this.LQ.NAMT != null)
				{
					EZP csg = this.parent.WVMT(this);
					c = QZP.FUCT(ref c, ref csg);
				}
				return c;
			}
		}

		/// <summary>
		/// Normal distance to the generated point with the given values.
		/// </summary>
		public double TK(double k, double r, double s)
		{
			IED generated = ER(k, r, s);
			// Only the ROA and IOA components enter the distance; NQCT gives the sign for the
			// flank.
			return this.OJ.NQCT(this.RM) * ((generated.UM.ROA - this.UM.ROA) * this.EM.ROA + (generated.UM.IOA - this.UM.IOA) * this.EM.IOA);
		}

		/// <summary>
		/// Normal distance from this point to the generated point.
		/// </summary>
		public double GK(bool corrected)
		{
			QZP reference = this.UR.UM;
			// A reference point or normal that fails the CD check gives NaN instead of a distance.
			if (JZP.CD(ref reference))
			{
				return double.NaN;
			}
			EZP referenceNormal = this.UR.EM;
			if (JZP.CD(ref referenceNormal))
			{
				return double.NaN;
			}
			QZP point = corrected ? this.HK : this.UM;
			EZP normal = this.EM;
			return this.OJ.NQCT(this.RM) * ((this.UR.UM.ROA - point.ROA) * normal.ROA + (this.UR.UM.IOA - point.IOA) * normal.IOA);
		}

		#region property get
		/// <summary>
		/// Gets <see cref="YQ"/> value
		/// </summary>
		public double LU { get => this.YQ; }

		/// <summary>
		/// Gets <see cref="RR"/> value
		/// </summary>
		public double WU { get => this.RR; }
		#endregion	
		
		/// <exclude/>
		QZP KNM.UM { get => this.UM; set => this.UM = value; }

		/// <exclude/>
		EZP KNM.EM { get => this.EM; set => this.EM = value; }

		/// <exclude/>
		EZP KNM.JM { get => this.JM; set => this.JM = value; }

		/// <exclude/>
		EZP KNM.QM { get => this.QM; }		
	}
}
