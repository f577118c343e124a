using CALLEMEX;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
	/// <summary>
	/// Provides the Software Model of the properties defining a basic
	/// cylindrical gear cutter blade.
	/// </summary>
	[Description("Cylindrical Gear Abstract Cutter Design")]
	public abstract class XYD : WGW
	{
		/// <summary>
		/// The normal module.
		/// </summary>
		[BJV("NormalModule")]
		private double normalModule = 0.001;
		/// <summary>
		/// The actual normal pressure angle.
		/// </summary>
		[BJV("NormalPressureAngle")]
		private double normalPressureAngle = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(20.0);
		/// <summary>
		/// The edge radius underlying field.
		/// </summary>
		[BJV("EdgeRadius")]
		private double edgeRadius = YXJT;
		/// <summary>
		/// Whether the normal pressure angle is currently
		/// overridden.
		/// </summary>
		[BJV("NormalPressureAngleOverridden")]
		private bool normalPressureAngleOverridden;

		/// <summary>
		/// Gets the cutter type.
		/// </summary>
		/// <value>
		/// The type of the cutter.
		/// </value>
		public abstract TranslatableString0Parameters JNV
		{
			get;
		}

		/// <summary>
		/// Initializes a new instance of the
		/// <see cref="XYD" /> class.
		/// </summary>
		[Obsolete("This constructor should be called by NamedDatabase.Create only.")]
		protected XYD()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XYD" /> class.
		/// </summary>
		/// <param name="P">The <see cref="XYD" /> object from which the
		/// information is to be copied.</param>
		protected XYD(XYD P) : base(P)
		{
			normalModule = P.normalModule;
			normalPressureAngle = P.normalPressureAngle;
			edgeRadius = P.edgeRadius;
			normalPressureAngleOverridden = P.normalPressureAngleOverridden;
		}

		/// <summary>
		/// Creates a new instance of the requested type through the
		/// application's instance provider.
		/// </summary>
		/// <typeparam name="P">The type to be instantiated.
		/// </typeparam>
		/// <returns>
		/// A new instance of the requested type.
		/// </returns>
		public static P WXJT<P>()
		{
			return WSL.DT<P>(null);
		}

		/// <summary>
		/// Gets the epsilon threshold for determining that an
		/// edge radius is too small to actually form a sharp
		/// corner.
		/// </summary>
		public static double YXJT
		{
			get
			{
				// The edge radius is never allowed to fall below this value, which is also its
				// default.
				return 1e-6;
			}
		}

		/// <summary>
		/// Reads the additional XML.
		/// </summary>
		/// <param name="element">The XML element from which details
		/// of the design are to be read.
		/// </param>
		/// <param name="progress">The object to be used to report progress of the deserialisation
		/// to any interested parties.
		/// </param>
		public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
		{
			base.ReadAdditionalXml(element, progress);
			// Loaded data with a zero, negative or tiny radius is raised to the minimum rather
			// than rejected, so old files still load.
			if (edgeRadius <= YXJT)
			{
				edgeRadius = YXJT;
			}
		}

		/// <summary>
		/// Gets or sets the tip edge radius.
		/// </summary>
		/// <value>
		/// The tip edge radius.
		/// </value>
		[SFL("Edge Radius", "&rho;<sub>0</sub>", MeasurementType.Length)]
		[Description("The edge radius of the cutter tip which when roughing, determines the gear root fillet shape.")]
		[Category("Edge Design Parameters")]
		public virtual double KPV
		{
			get
			{
				return edgeRadius;
			}

			set
			{
				// Unlike loading, the setter rejects zero and negatives outright, yet it accepts
				// positive values below the YXJT minimum.
				if (value <= 0)
				{
					throw new InvalidOperationException("Edge Radius must be greater than zero!");
				}
				edgeRadius = value;
				OnChanged();
			}
		}

		/// <summary>
		/// Gets a description of the type of this ITool.
		/// </summary>
		/// <value>
		/// The type of the cutter.
		/// </value>
		[SFL("Cutter Type")]
		public string BXJT
		{
			get
			{
				return JNV.Format();
			}
		}

		/// <summary>
		/// Gets or sets the normalised module.
		/// </summary>
		/// <value>
		/// The wheel normalised module.
		/// </value>
		[SFL("Normal Module", "m<sub>Pn</sub>", MeasurementType.Length)]
		public double UBO
		{
			get
			{
				return normalModule;
			}

			set
			{
				// The change event is raised only when the value really changes, which avoids
				// needless recalculation.
				if (normalModule != value)
				{
					normalModule = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets the normalised pressure angle.
		/// </summary>
		/// <value>
		/// The wheel normalised pressure angle.
		/// </value>
		[SFL("Normal Pressure Angle", "&alpha;<sub>Pn</sub>", MeasurementType.Angle)]
		public double JBO
		{
			get
			{
				return normalPressureAngle;
			}

			set
			{
				if (normalPressureAngle != value)
				{
					normalPressureAngle = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Nominal normalised pressure angle of the tool,
		/// which may differ from the control normalised pressure
		/// angle.
		/// </summary>
		[SFL("Nominal Normal Pressure Angle", "&alpha;<sub>Pn</sub>", MeasurementType.Angle)]
		public Overridable<double> ZXJT
		{
			get
			{
				// Both the override value and the calculated value are the same stored angle, so
				// the reported value does not depend on the overridden flag.
				Overridable<double> result = new Overridable<double>
				{
					OverrideValue = normalPressureAngle,
					Overridden = normalPressureAngleOverridden
				};
				result.SetCalculatedValue(normalPressureAngle, "Default");
				return result;
			}
			set
			{
				// OYRG writes back the flag and the angle, and the change event is raised only
				// when it reports a change.
				if (value.OYRG(
					ref normalPressureAngleOverridden,
					ref normalPressureAngle,
					false))
				{
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether all properties are invalid.
		/// </summary>
		/// <value>
		/// <c>true</c> if all properties are invalid; otherwise, <c>false</c>.
		/// </value>
		protected override bool allPropertiesAreInvalid
		{
			get
			{
				// Every property counts as invalid when the base says so or when UOO is true.
				return base.allPropertiesAreInvalid || UOO;
			}
		}

		/// <summary>
		/// Updates the node status of the given node.
		/// </summary>
		/// <param name="status">The object to be updated to reflect
		/// the current state of the object.</param>
		protected override void updateStatus(HAL status)
		{
			base.updateStatus(status);
			PKU.LYY.TVRT.ZORT(this, status);
		}
	}
}
