using CALLEMEX.MathUtility;

namespace CALLEMEX
{
	#region UTM Class

	/// <summary>
	/// Internal spur gear data
	/// </summary>
	public sealed class UTM : MTM, JLU
	{
		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="P">Reference to a spur gear implementing the
		/// <see cref="KGM"/> interface</param>
		public UTM(KGM P, JQM TT)
			: base(P)
		{
			// The gear reference is held separately from the data copied by the base constructor,
			// so later changes to the gear's own diameters are not reflected here.
			this.IKL = TT;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public UTM()
		{
		}

		#endregion

		#region Public Fields And Properties

		/// <summary>
		/// Reference to the Spur Gear
		/// </summary>
		private JQM spurGear;
		public JQM IKL
		{
			get { return this.spurGear; }
			set { this.spurGear = value; }
		}
		#endregion
	}
	#endregion

	#region MTM Class
	/// <summary>
	/// Internal gear data for spur gears.
	/// </summary>
	/// <remarks>
	/// <para>This class implements the <see cref="KGM"/> interface.</para>
	/// </remarks>
	public class MTM : ZZU, KGM, JYM, EYM
	{
		#region Constructors

		/// <summary>
		/// Parameterless constructor leaves all diameters and the face width at zero until set.
		/// </summary>
		public MTM()
		{}

		/// <summary>
		///	Constructor
		/// </summary>
		/// <param name="P">Reference to a gear implementing the <see cref="KGM"/>
		/// interface.</param>
		public MTM(KGM P)
			: base(P, P.XNV)
		{
			// Values are copied once at construction; the new object does not track later edits to
			// the source gear.
			JRV = P.JRV;
			TWO = P.TWO;
			QWO = P.QWO;
			HWO = P.HWO;
			LOV = P.LOV;
		}
		#endregion

		#region Fields

		private double faceWidth;

		/// <summary>
		/// Gets or sets the face width (JRV).
		/// </summary>
		[BJV("FaceWidth")]
		public double JRV
		{
			get
			{
				return faceWidth;
			}

			set
			{
				faceWidth = value;
			}
		}

		private double rootDiameter;

		/// <summary>
		/// Gets or sets the root diameter (TWO).
		/// </summary>
		[BJV("RootDiameter")]
		public double TWO
		{
			get
			{
				return rootDiameter;
			}

			set
			{
				rootDiameter = value;
			}
		}

		private double formDiameter;

		/// <summary>
		/// Gets or sets the form diameter (QWO).
		/// </summary>
		[BJV("FormDiameter")]
		public double QWO
		{
			get
			{
				return this.formDiameter;
			}

			set
			{
				this.formDiameter = value;
			}
		}

		private double tipDiameter;

		/// <summary>
		/// Gets or sets the tip diameter (HWO).
		/// </summary>
		[BJV("TipDiameter")]
		public double HWO
		{
			get
			{
				return tipDiameter;
			}

			set
			{
				tipDiameter = value;
			}
		}

		private double tipFormDiameter;

		/// <summary>
		/// Gets or sets the tip form diameter (LOV).
		/// </summary>
		[BJV("TipFormDiameter")]
		public double LOV
		{
			get
			{
				return tipFormDiameter;
			}

			set
			{
				tipFormDiameter = value;
			}
		}

		#endregion
	}
	#endregion
}
