using System;
using System.Xml;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;

namespace CALLEMEX
{
	/// <summary>
	/// Provides a segment for modified tooth profiles.
	/// </summary>
	/// <publicationLevel>Basic</publicationLevel>
	public sealed class FKD
	{
		[BJV("Start")]
		private double _startRollL;

		[BJV("Offset")]
		private double _offset;

		/// <summary>
		/// Parameterless constructor required by serialization.
		/// </summary>
		public FKD()
		{
		}

		/// <summary>
		/// Creates a segment by reading it from an XmlElement.
		/// </summary>
		/// <param name="element">The XmlElement.</param>
		public FKD(XmlElement element)
		{
			// Fields are filled from the element by the serializer, so the attributes on the
			// fields decide which XML names are read.
			HRV.UG<FKD>(element, this);
		}

		/// <summary>
		/// Creates a new segment object.
		/// </summary>
		/// <param name="startRollL">The segment start.</param>
		/// <param name="offset">The segment offset.</param>
		public FKD(double startRollL, double offset)
		{
			this._startRollL = startRollL;
			this._offset = offset;
		}

		/// <summary>
		/// Saves the segment to the XmlElement.
		/// </summary>
		/// <param name="element">The XmlElement.</param>
		public void GT(XmlElement element)
		{
			// The data goes into a new child element named Segment rather than into the element
			// passed in.
			XmlElement child = HRV.WT(element, "Segment");
			AUL.ET(child, this, false, null);
		}

		/// <summary>
		/// Gets or sets the start.
		/// </summary>
		/// <value>The start.</value>
		public double DT
		{
			get { return _startRollL; }
			set { _startRollL = value; }
		}

		/// <summary>
		/// Gets or sets the offset.
		/// </summary>
		/// <value>The offset.</value>
		public double UT
		{
			get { return _offset; }
			set { _offset = value; }
		}

		/// <summary>
		/// Gets the string representation.
		/// </summary>
		/// <value>The string representation.</value>
		public override string ToString()
		{
			return string.Format("Start: {0}; Offset: {1}", DT, UT);
		}
	}

	/// <summary>
	/// Provides a segment for modified tooth profiles.
	/// </summary>
	/// <publicationLevel>Basic</publicationLevel>
	/// <law>Gears::MFP</law>
	[Description("Modification Segment")]
	public abstract class AKD : CallemexNotifiableObject, QUL, IComparable<AKD>
	{
		[BJV("Start")]
		private double _startRollL;

		[BJV("Slope")]
		private double _deltaY;

		[BJV("Crown")]
		private double _crown;

		private KGM _gear;

		private bool _fixedValue;

		private bool _startLimit;

		/// <summary>
		/// Gets the range in which the segment start may lie.
		/// </summary>
		public abstract DoubleRange EAV { get; }

		/// <summary>
		/// Initializes new objects.
		/// </summary>
		/// <param name="gear">gear</param>
		protected AKD(KGM gear)
		{
			// Only a debug assertion guards this, so a null gear still reaches the property when
			// the assertion does not stop the program.
			System.Diagnostics.Trace.Assert(gear != null, "Parameter gear not optional in Modification Segment.");
			RIV = gear;
		}

		/// <summary>
		/// Creates a new segment object.
		/// </summary>
		/// <param name="startRollL">The segment start slit position.</param>
		/// <param name="deltaY">The segment start value of the slope.</param>
		/// <param name="crown">The crown.</param>
		/// <param name="gear">The gear.</param>
		protected AKD(double startRollL, double deltaY, double crown, KGM gear) : this(gear)
		{
			this._startRollL = startRollL;
			this._deltaY = deltaY;
			this._crown = crown;
		}

		/// <summary>
		/// Gets or sets the gear.
		/// </summary>
		/// <value>The gear.</value>
		public KGM RIV
		{
			get { return _gear; }
			private set { _gear = value; }
		}

		/// <summary>
		/// Saves the segment to the XmlElement.
		/// </summary>
		/// <param name="element">The XmlElement.</param>
		public new void ZHV(XmlElement element)
		{
			XmlElement child = HRV.WT(element, "Segment");
			AUL.ET(child, this, false, null);
		}

		/// <summary>
		/// Gets whether the segment starts neither at the start limit nor at the end limit of the profile.
		/// </summary>
		/// <value>The startLimit.</value>
		protected bool AKET
		{
			// True only when both flags are false; if both are set, the start limit wins in the
			// slice position getter.
			get { return !IKET && !PKET; }
		}

		/// <summary>
		/// Gets or sets whether segment starts at (and only at) the start limit of the profile.
		/// </summary>
		/// <value>The fixedValues.</value>
		public bool IKET
		{
			get { return _fixedValue; }
			set { _fixedValue = value; }
		}

		/// <summary>
		/// Gets or sets whether segment starts at (and only at) the end limit of the profile.
		/// </summary>
		/// <value>The startLimit.</value>
		public bool PKET
		{
			get { return this._startLimit; }
			set { this._startLimit = value; }
		}

		/// <summary>
		/// Gets or sets the slice position.
		/// </summary>
		/// <value>The slice position.</value>
		protected internal double NKET
		{
			get
			{
				// The start-limit flag is checked first, so it overrides the end-limit flag and
				// the stored start.
				if (IKET)
				{
					return EAV.Min;
				}
				if (PKET)
				{
					return EAV.Max;
				}
				// A stored start outside the allowed range is clipped on read, so the value
				// returned may differ from the stored field.
				return EAV.Clip(this._startRollL);
			}
			set
			{
				// Setting an equal value neither validates nor raises a change notice.
				if (this._startRollL != value)
				{
					// Values on the range bounds are refused; segments pinned to a bound must use
					// the flags instead. A null range skips the check.
					if (EAV != null && !EAV.ContainsStrictly(value))
					{
						throw new ArgumentOutOfRangeException();
					}
					this._startRollL = value;
					onPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets or sets value of the slope.
		/// </summary>
		/// <value>The slope.</value>
		[SFL("Slope", MeasurementType.LengthAlternateUnits, new UVL[] { })]
		public double OKET
		{
			get { return _deltaY; }
			set
			{
				if (_deltaY != value)
				{
					_deltaY = value;
					onPropertyChanged();
				}
			}
		}

		/// <summary>
		/// The slope is scaled by a factor subclasses may override; the base factor 1.0 leaves it
		/// unchanged.
		/// </summary>
		private double VKET => JAV * OKET;

		protected virtual double JAV => 1.0;

		/// <summary>
		/// Gets or sets the crown.
		/// </summary>
		/// <value>The crown.</value>
		[SFL("Crown", MeasurementType.LengthAlternateUnits, new UVL[] { })]
		public double LKET
		{
			get { return this._crown; }
			set
			{
				if (this._crown != value)
				{
					this._crown = value;
					onPropertyChanged();
				}
			}
		}

		/// <summary>
		/// Gets the profile slice (for this modification)
		/// </summary>
		/// <param name="rollLRange">The end position</param>
		/// <param name="startValue">The value of the profile at the start position</param>
		/// <param name="divisions">The number of points in the profile</param>
		/// <returns></returns>
		public List<UZP> WKET(double rollLRange, double startValue, int divisions)
		{
			List<UZP> points = new List<UZP>();
			// Points run from the segment start to the given end, so an end before the start gives
			// a reversed range.
			DoubleRange linearRange = new DoubleRange(NKET, rollLRange);
			// Asks for divisions - 1 intervals, so the list should hold divisions points;
			// divisions must be at least 2 for a usable grid.
			foreach (double rollL in linearRange.GriddedValues(divisions - 1, false))
			{
				points.Add(new UZP(rollL, MUET(rollLRange, startValue, rollL)));
			}

			return points;
		}

		/// <summary>
		/// Gets the profile value at the given position.  This value only depends on this modification, not including other modification segments.
		/// </summary>
		/// <param name="rollLRange">The end position</param>
		/// <param name="startValue">The value of the profile at the start position</param>
		/// <param name="pos">The profile position where you want to get the value</param>
		/// <returns></returns>
		public double MUET(double rollLRange, double startValue, double pos)
		{
			//Get start and end points
			UZP start = new UZP(NKET, startValue);
			// The end point rises by the scaled slope, e.g. start value 0.2 with slope 0.05 and
			// factor 1.0 ends at 0.25.
			UZP end = new UZP(rollLRange, startValue + VKET);
			double distance = HZP.DT(start, end);
			double direction = UZP.HVIT(end, start).PXET;

			//Create profile
			var profile = new ZHE(start, -1, direction, LKET, distance);

			//Determine tangent angle based on position
			double angle = profile.RP(pos, profile.TRange);
			UZP pt = profile.VQ(angle);
			return pt.ROA;
		}

		protected override IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				// Slope and crown are reported as invalid when the segment starts at the end of
				// its range, where they have no length to act on.
				if (EAV == null || EAV.Max == this.NKET)
				{
					yield return () => this.OKET;
					yield return () => this.LKET;
				}
			}
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		/// <value>The name.</value>
		public override string Name
		{
			get { return "Profile Segment"; }
		}

		/// <summary>
		/// Compares this instance to another segment by comparing their start parameters.
		/// </summary>
		/// <param name="other">The other segment.</param>
		/// <returns>An integer indicating order.</returns>
		public int CompareTo(AKD other)
		{
			// Ordering uses the clipped or pinned start, not the stored field, so flags change the
			// sort order.
			return NKET.CompareTo(other.NKET);
		}

		/// <summary>
		/// Gets the string representation.
		/// </summary>
		/// <value>The string representation.</value>
		public override string ToString()
		{
			// Shows the raw stored start, which can differ from the effective start used for
			// ordering.
			return "Start: " + this._startRollL + " DeltaY: " + _deltaY + " Crown: " + _crown;
		}
	}
}
