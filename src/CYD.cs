using CALLEMEX;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
	/// <summary>
	/// Represents a plunge shaver cutter for cylindrical gears.
	/// </summary>
	[Description("Cylindrical Gear Plunge Shaver")]
	public sealed class CYD : GBD, ZSO
	{

		/// <summary>
		/// The plunge shaver's left-side MicroGeometry underlying field.
		/// </summary>
		private DRD leftMicroGeometry;
		/// <summary>
		/// The plunge shaver's right-side MicroGeometry underlying field.
		/// </summary>
		private DRD rightMicroGeometry;

		/// <summary>
		/// Initializes a new instance of the <see cref="CYD"/> class with
		/// left and right flank micro geometries.
		/// </summary>
		[Obsolete("This constructor should be called by NamedDatabase.Create only.")]
		public CYD()
		{
			// The left flank is built with true and the right with false, and this instance is
			// passed as the owner so later changes can be reported back to it.
			YBET = new DRD(true, this);
			BBET = new DRD(false, this);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CYD"/> class.
		/// </summary>
		/// <param name="P">The <see cref="CYD"/> object from which the
		/// information is to be copied.</param>
		public CYD(CYD P) : base(P)
		{
		}

		/// <summary>
		/// "Plunge Shaver" text.
		/// </summary>
		private static readonly TranslatableString0Parameters PlungeShaverText = (TranslatableString0Parameters)"Plunge Shaver";

		/// <summary>
		/// Creates an instance of the <see cref="CYD"/> class whose basic
		/// cutter geometry is derived from the specified gear.
		/// </summary>
		/// <param name="P">The gear on which the <see cref="CYD"/>
		/// is based.
		/// </param>
		/// <returns>An instance of the <see cref="CYD"/> class.
		/// </returns>
		public static CYD OXJT(KGM P)
		{
			// The shaver is created through the instance provider rather than the obsolete
			// constructor, then takes its basic cutter geometry from the gear.
			CYD shaver = XYD.WXJT<CYD>();
			shaver.VPL(GBD.OXJT(P));
			return shaver;
		}

		/// <summary>
		/// Takes the basic cutter geometry (module, pressure and helix angles, teeth, hand, tip and
		/// form diameters, face width and normal thickness) from the given shaver.
		/// </summary>
		public void VPL(GBD basicGeometry)
		{
			UBO = basicGeometry.UBO;
			JBO = basicGeometry.JBO;
			SYO = basicGeometry.SYO;
			MBO = basicGeometry.MBO;
			HWO = basicGeometry.HWO;
			VKJT = basicGeometry.VKJT;
			IOJT = basicGeometry.IOJT;
			JRV = basicGeometry.JRV;
			AEJT.WTXT.ROXT = basicGeometry.AEJT.WTXT.ROXT;
		}

		void ZSO.CallBack(object P)
		{
			// Any callback raised through the ZSO interface is reported as a change to this
			// cutter.
			OnChanged();
		}

		/// <summary>
		/// Gets or sets the face width.
		/// </summary>
		[SFL("Face Width", "b", MeasurementType.Length)]
		public override double JRV
		{
			get
			{
				return base.JRV;
			}
			set
			{
				// The base width is stored first so that both flanks recompute against the new
				// face width.
				base.JRV = value;
				YBET.ZUET();
				BBET.ZUET();
			}
		}

		/// <summary>
		/// Gets a <see cref="UGM"/> representation of the MicroGeometry for this
		/// cutter design.
		/// </summary>
		public XDM VXJT => new UGM(YBET, BBET, false);

		/// <summary>
		/// Gets or sets the MicroGeometry applied to the right side of the
		/// gear.
		/// </summary>
		[ExpandableProperty("Right Flank Micro Geometry")]
		[BJV("MicroGeometryRight")]
		public DRD BBET
		{
			get
			{
				return rightMicroGeometry;
			}

			set
			{
				// SSO.P assigns the new flank geometry, passing this cutter along with it.
				SSO.P(value, ref rightMicroGeometry, this);
			}
		}

		/// <summary>
		/// Gets or sets the MicroGeometry applied to the left side of the
		/// gear.
		/// </summary>
		[ExpandableProperty("Left Flank Micro Geometry")]
		[BJV("MicroGeometryLeft")]
		public DRD YBET
		{
			get
			{
				return leftMicroGeometry;
			}

			set
			{
				SSO.P(value, ref leftMicroGeometry, this);
			}
		}

		/// <summary>
		/// Gets the left and right flank micro geometries.
		/// </summary>
		/// <value>
		/// The micro geometries.
		/// </value>
		[System.ComponentModel.Browsable(false)]
		[NamedObjectList("Micro Geometry")]
		public IReadOnlyList<DRD> LXJT
		{
			get
			{
				// A new list is built on every read, so adding to or removing from it never
				// changes this cutter's flanks.
				return new List<DRD>
				{
					YBET,
					BBET
				};
			}
		}

		#region IPureCutter members

		/// <summary>
		/// Gets the wheel boundary for cutter tip corner solid model for this cutter.
		/// </summary>
		/// <value>
		/// The wheel tip corner boundary.
		/// </value>
		public override XBD FPV
		{
			get
			{
				// Each call returns a fresh BBD built from this cutter; the wheel, pinion and
				// whole-cutter boundaries are built the same way here.
				return new BBD(this);
			}
		}

		/// <summary>
		/// Gets the pinion boundary for cutter tip corner solid model for this cutter.
		/// </summary>
		/// <value>
		/// The pinion tip corner boundary.
		/// </value>
		public override XBD UNV
		{
			get
			{
				return new BBD(this);
			}
		}

		/// <summary>
		/// Gets the boundary for the entire cutter solid model.
		/// </summary>
		/// <value>
		/// The boundary for the solid model for this cutter.
		/// </value>
		public override XBD MNV
		{
			get
			{
				return new BBD(this);
			}
		}

		#endregion

		/// <summary>
		/// Initialises the gear data using the given parameters.
		/// </summary>
		public override void ENV(KGM P, EZD TT, XWD GT, SBD DT, FWD UT = null)
		{
			// The base initialisation runs first, because the basic geometry built from this
			// cutter reads the values it sets.
			base.ENV(P, TT, GT, DT, UT);
			MTM basicGeometry = new MTM(this);
			PTM plungeGeometry = new PTM(P, basicGeometry);
			ALD analysis = new ALD(plungeGeometry, new UGM(P));
			// The face width is taken from the spread found by analysing the plunge geometry
			// against the gear's micro geometry, and this runs without progress reporting.
			JRV = analysis.AQJT(TaskProgress.NullTaskProgress).Spread;
			// The plunge geometry's value is wrapped as an overridden value, so it is not
			// recalculated later.
			IOJT = new Overridable<double>(plungeGeometry.RIXT, true, null, null);
		}

		/// <summary>
		/// Gets the type of the tool.
		/// </summary>
		/// <value>
		/// The type of the tool.
		/// </value>
		public override TranslatableString0Parameters JNV => PlungeShaverText;
	
		/// <summary>
		/// Gets or sets whether the cutter has tolerances.
		/// </summary>
		/// <value>
		/// Always <c>false</c>.
		/// </value>
		[SFL("Has Tolerances?")]
		public override bool QNV
		{
			get
			{
				// This tool never has tolerances, and any value assigned is ignored.
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Reads the additional XML.
		/// </summary>
		/// <param name="element">The XML element to be read.
		/// </param>
		/// <param name="progress">The <see cref="TaskProgress">
		/// progress indicator</see> for this operation
		/// </param>
		public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
		{
			base.ReadAdditionalXml(element, progress);
			XmlElement geometryElement;
			// SingleOrDefault throws if more than one BasicCutterGeometry child exists; when there
			// is none, the basic geometry is left unchanged.
			if ((geometryElement = System.Linq.Enumerable.SingleOrDefault(
				System.Linq.Enumerable.OfType<XmlElement>(element.ChildNodes),
				child => child.Name == "BasicCutterGeometry"
				)) != null)
			{
				MTM basicGeometry = new MTM();
				KUL.JT(basicGeometry, geometryElement, progress);
				// The geometry read from XML replaces the basic cutter geometry through the same
				// route used when creating a shaver from a gear.
				VPL(GBD.OXJT(basicGeometry));
			}
		}

		/// <summary>
		/// Gets all <see cref="System.Linq.Expressions.MemberExpression" />s that make up
		/// the complete collection of invalid properties when the current state of the cutter is
		/// invalid.
		/// </summary>
		/// <value>
		/// The complete set of invalid properties applicable to a cutter when it is considered
		/// invalid.
		/// </value>
		protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
		{
			get
			{
				// The base properties are reported first, then this cutter adds its own.
				foreach (System.Linq.Expressions.Expression<GXL> property in base.invalidReportableProperties)
				{
					yield return property;
				}
				// The value-type getters are boxed to object so they fit the GXL expression
				// signature; the getter at 302 is used without a conversion.
				yield return System.Linq.Expressions.Expression.Lambda<GXL>(
					System.Linq.Expressions.Expression.Convert(
						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(
								this,
								typeof(CYD)),
							typeof(IYD).GetMethod("get_QNV")),
						typeof(object)));
				yield return System.Linq.Expressions.Expression.Lambda<GXL>(
					System.Linq.Expressions.Expression.Convert(
						System.Linq.Expressions.Expression.Property(
							System.Linq.Expressions.Expression.Constant(
								this,
								typeof(CYD)),
							typeof(XYD).GetMethod("get_KPV")),
						typeof(object)));
				yield return System.Linq.Expressions.Expression.Lambda<GXL>(
					System.Linq.Expressions.Expression.Property(
						System.Linq.Expressions.Expression.Constant(
							this,
							typeof(CYD)),
						typeof(IYD).GetMethod("get_UAJT")));
				yield break;
			}
		}
	}

	/// <summary>
	/// Database objects for CYD.
	/// </summary>
	[Description("Cylindrical Gear Plunge Shaver Database")]
	public sealed class FYD : ZRD<CYD>
	{
		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="FYD" /> class to be cloned during a call to <see cref="ZRD{T}.Clone" />.
		/// </summary>
		/// <param name="P">The instance to be cloned.
		/// </param>
		[Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
		protected FYD(FYD P) : base(P)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FYD"/> class.
		/// </summary>
		public FYD() : base("New Plunge Shaver", "CylindricalGearPlungeShaverDatabase", "Cylindrical Gear Plunge Shaver Database")
		{
		}

		/// <summary>
		/// Gets the singleton instance of the
		/// <see cref="FYD" /> class for this application session.
		/// </summary>
		public static FYD Instance => XGW.OT.GT<FYD>();
	}
}
