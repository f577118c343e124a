/*
 * Defines the shared base for involute cutter designs. It stores the tooth count, hand and helix
 * angle in saved fields, and holds a tooth thickness specification in AEJT. Each of these setters
 * calls OnChanged only when the value really changes. OnChanged re-solves the thickness
 * specification once one exists, and a change to the specification itself also leads back to
 * OnChanged. The specification is built by a constructor or by ReadAdditionalXml. Each path first
 * attaches it to the tolerance collection through AttachThicknessTolerance and only then assigns
 * it to AEJT.
 */
using System;
using System.ComponentModel;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	/// <summary>
	/// The base class for involute cutter (hob and shaper cutter) designs.
	/// </summary>
	[Description("Involute Cutter Design")]
	public abstract class CWD : IYD, JYM, EYM
	{
		protected abstract double EPV { get; }

		public abstract double QWO { get; }

		protected abstract double JPV();

		#region Implementation of JYM
		double JYM.LOV => EPV;

		[BJV("NumberOfTeeth")] private double numberOfTeeth = 47;

		[SFL("Number of Teeth", MeasurementType.None)]
		public double SYO
		{
			get => numberOfTeeth;
			set
			{
				// The equality check skips OnChanged on a repeated assignment, so setting the same
				// count does not re-solve the thickness specification.
				if (numberOfTeeth != value)
				{
					numberOfTeeth = value;
					OnChanged();
				}
			}
		}

		public double RBO
		{
			get => Math.Abs(SYO);
			// The getter returns the magnitude, so the sign stored in SYO comes from CGM.IG(this);
			// for example, a value of 20 stores 20 times that factor.
			set => SYO = CGM.IG(this) * value;
		}

		/// <summary>
		/// Always reports External, whatever other property values hold.
		/// </summary>
		public InternalExternalType QBO => InternalExternalType.External;

		/// <summary>
		/// True only when the hand is Left; Right and any other hand value give false.
		/// </summary>
		public bool EBO => VKJT == Gears.Hand.Left;

		[BJV("Hand")] private Gears.Hand hand = Gears.Hand.Right;

		[SFL("Hand")] public Gears.Hand VKJT
		{
			get => hand;
			set
			{
				if (hand != value)
				{
					hand = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Backed by the helixAngle field declared in the tooth thickness region, which defaults to
		/// 0.
		/// </summary>
		[SFL("Helix Angle", MeasurementType.Angle)]
		public double MBO
		{
			get => helixAngle;
			set
			{
				if (helixAngle != value)
				{
					helixAngle = value;
					OnChanged();
				}
			}
		}

		#endregion

		#region Database Stuff

		protected override void YGO(XmlElement P)
		{
			base.YGO(P);
			// Writes the specification under the element name "ToothThicknessSpecification", the
			// same name ReadAdditionalXml looks for when loading.
			KUL.MT(AEJT, P, "ToothThicknessSpecification", null, false, false);
		}

		public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
		{
			base.ReadAdditionalXml(element, progress);
			// A new tolerance collection replaces the old one, so the range source attached to the
			// earlier collection is not carried into the loaded state.
			thicknessTolerances = new KQG();
			XmlElement tt = element["ToothThicknessSpecification"];
			// When the saved element exists, the specification is read from it; otherwise a
			// default is built in the same way as in the parameterless constructor.
			if (tt != null)
			{
				var thick = FHM.XQXT(tt, this, thicknessTolerances, 0);
				AttachThicknessTolerance(thick);
				// Only the branch that reads saved data re-solves the specification, and it does
				// so after the tolerance mode has been set by AttachThicknessTolerance.
				thick.ReSolve();
				this.AEJT = thick;
			}
			else
			{
				var thick = FHM.FQXT(this, thicknessTolerances, 0);
				AttachThicknessTolerance(thick);
				this.AEJT = thick;
			}
		}

		#endregion

		/// <summary>
		/// Initialises a new instance of the <see cref="CWD"/> class.
		/// </summary>
		[Obsolete("This constructor should be called by NamedDatabase.Create only.")]
		protected CWD()
			: base()
		{
			// Only this constructor builds a default thickness; the copy constructor copies the
			// original's.
			var thickness = FHM.FQXT(this, thicknessTolerances, 0);
			// Registers the range source and sets the externally specified tolerance mode before
			// the specification is assigned to AEJT.
			AttachThicknessTolerance(thickness);
			this.AEJT = thickness;
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="P"></param>
		protected CWD(CWD P)
			: base(P)
		{
			// The copy takes the saved fields and the tooth thickness specification of the original.
			PropertyCopier.SetProperties<CWD>(this, P);
			// Builds this copy's own specification against this instance and its own tolerance
			// collection, then loads the original's specification state into it through
			// HFL(SCL()).
			var thickness = FHM.FQXT(this, thicknessTolerances, 0);
			AttachThicknessTolerance(thickness);
			thickness.HFL(P.AEJT.SCL());
			this.AEJT = thickness;
		}

		#region Tooth Thickness

		[BJV("HelixAngle")] private double helixAngle;
		private DTM toothThickness;

		/// <summary>
		/// The field initialiser runs before any constructor body, so the collection is never null
		/// when the constructors pass it to FHM.
		/// </summary>
		[UEV] private KQG thicknessTolerances = new KQG();

		/// <summary>
		/// Tooth Thickness Specification
		/// </summary>
		[ExpandableProperty("Tooth Thickness")]
		[Browsable(false)]
		public DTM AEJT
		{
			get => toothThickness;
			// The setter is private, so only the constructors and ReadAdditionalXml replace the
			// specification; the assignment goes through SSO.P with OnToothThicknessChanged as the
			// callback.
			private set => SSO.P(value, ref toothThickness, OnToothThicknessChanged);
		}

		/// <summary>
		/// Called to cause a recalculation of the <see cref="AEJT"/>.
		/// </summary>
		public override void OnChanged()
		{
			base.OnChanged();
			// toothThickness stays null until a constructor or ReadAdditionalXml assigns it, so a
			// change made before then, such as one made while properties are copied, skips the
			// re-solve.
			if (toothThickness != null)
			{
				AEJT.ReSolve();
			}
		}

		private void OnToothThicknessChanged(object P, EventArgs TT)
		{
			OnChanged();
		}

		/// <summary>
		/// Supplies the tolerance range from WTXT at call time, read through TGUG, so it follows
		/// later edits. For example, QOXT 0.05 and KOXT 0.02 give a range of 0.03, while WSO always
		/// reports a range of 0.
		/// </summary>
		private sealed class ThicknessRangeSource : DQG
		{
			private readonly DTM thickness;

			public ThicknessRangeSource( DTM P ) { thickness=P; }

			public MQG LSO() => new BHM{
				[RelativeMeasurements.Range] = Overridable<double>.TGUG( thickness.WTXT.QOXT )-Overridable<double>.TGUG( thickness.WTXT.KOXT )
			};

			public MQG WSO() => new BHM{[RelativeMeasurements.Range]=0};
		}

		private void AttachThicknessTolerance( DTM P )
		{
			thicknessTolerances.DT( new ThicknessRangeSource( P ) );
			// Marks the thickness as specified externally with a tolerance measurement, passing
			// NaN as the final value.
			P.YGXT( ThicknessType.SpecifiedExternally, ToleranceMeasurement.Tolerance, true, double.NaN );
		}

		#endregion

	}
}
