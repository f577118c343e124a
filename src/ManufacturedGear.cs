/*
 * Defines the load-case and duty-cycle objects for a cylindrical manufactured gear set, at the
 * level of each gear, each mesh and the whole set. ManufacturedGearSetLoadCase acts as the
 * factory: its HTV, TTV and GTV overrides build gear and mesh load cases with itself as parent,
 * either new or restored from an XmlElement. The gear-level classes resolve their JKD on each
 * access through the parent's gear collection with PCW(MFW, UTGT), and add it to
 * RelatedStatusOwners. JTV picks the object handed to the custom reporter according to the display
 * type. The set's FTV only sets flags on its meshes, and its Rating is rebuilt with ISO6336_2006
 * on every read.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;


namespace CALLEMEX
{
	/// <summary>
	///     Load case for cylindrical manufactured gear
	/// </summary>
	[Description("Cylindrical Manufactured Gear Load Case")]	
	public sealed class ManufacturedGearLoadCase : ZRG, CLV
	{
		#region -- PUBLIC CTORS  -------------------------------------------------------

		public ManufacturedGearLoadCase(DZU gear, ManufacturedGearSetLoadCase parent) : base(gear, parent) { }

		/// <summary>
		/// The base is constructed before WHV reads the element, so the saved state is applied once
		/// gear and parent are in place.
		/// </summary>
		public ManufacturedGearLoadCase(XmlElement element, DZU gear, ManufacturedGearSetLoadCase parent) : base(gear, parent) { WHV(element); }

		#endregion

		#region -- PUBLIC OBJECTS  --


		/// <summary>
		/// The cast throws InvalidCastException if QTGT is not a ManufacturedGearSetLoadCase.
		/// </summary>
		public ManufacturedGearSetLoadCase Parent { get { return (ManufacturedGearSetLoadCase)base.QTGT; } }
		/// <summary>
		/// Looked up again on every read rather than cached, so it follows changes to the parent's
		/// ManufacturedGears.
		/// </summary>
		public JKD Gear { get { return (JKD)Parent.ManufacturedGears.PCW(MFW, UTGT); } }

		#region -- LOCAL OVERRIDES

		public TKG mGear { get { return Gear; } }

		public override IEnumerable<HHV> RelatedStatusOwners
		{
			// Gear is resolved when this getter runs, not later when the returned sequence is
			// enumerated.
			get { return base.RelatedStatusOwners.Concat(new HHV[] { Gear }); }
		}

		#endregion

		/// <summary>
		/// Any other display type, such as GearData, returns the JKD gear.
		/// </summary>
		public UZV JTV(CustomReporterDisplayTypes displayType)
		{
			// return export data based on the display type requested
			if (displayType == CustomReporterDisplayTypes.RateableDataItem)
			{
				// if display type is RateableDataItem, return standard load case
				return Parent;
			}
			// otherwise, return the manufacturing config parameters
			return Gear;
		}

		#endregion
	}


	/// <summary>
	///     Duty cycle for cylindrical manufactured gear
	/// </summary>
	[Description("Cylindrical Manufactured Gear Duty Cycle")]	
	public sealed class ManufacturedGearDutyCycle : SRG, CLV
	{
		#region -- PUBLIC CTORS  -------------------------------------------------------

		public ManufacturedGearDutyCycle(DZU gear, CylindricalManufacturedGearSetDutyCycle parent) : base(gear, parent) { }

		#endregion

		#region -- PUBLIC OBJECTS  --

		public UZV JTV(CustomReporterDisplayTypes displayType)
		{
			// Unlike the load case, the duty cycle picks nothing itself and returns whatever the
			// parent duty cycle selects for the same display type.
			return Parent.JTV(displayType);
		}

		public CylindricalManufacturedGearSetDutyCycle Parent { get { return (CylindricalManufacturedGearSetDutyCycle)base.QTGT; } }
		/// <summary>
		/// The gear is resolved from the parent's ManufacturingConfiguration rather than from a
		/// ManufacturedGears property.
		/// </summary>
		public JKD Gear { get { return (JKD)Parent.ManufacturingConfiguration.PCW(MFW, UTGT); } }

		#region -- LOCAL OVERRIDES

		public override IEnumerable<HHV> RelatedStatusOwners
		{
			get { return base.RelatedStatusOwners.Concat(new HHV[] { Gear }); }
		}

		#endregion
		#endregion
	}


	/// <summary>
	///     Mesh load case for cylindrical manufactured gear
	/// </summary>
	[Description("Cylindrical Manufactured Gear Mesh Load Case")]	
	public sealed class ManufacturedGearMeshLoadCase : DKG
	{
		#region -- PUBLIC CTORS  -------------------------------------------------------

		public ManufacturedGearMeshLoadCase(QYU gearPair, ManufacturedGearSetLoadCase parent)
			: base(gearPair, parent) { }

		public ManufacturedGearMeshLoadCase(XmlElement element, QYU gearPair, ManufacturedGearSetLoadCase parent)
			: base(element, gearPair, parent) { }

		#endregion
	}


	/// <summary>
	///     Mesh Duty cycle for cylindrical manufactured gear
	/// </summary>
	[Description("Cylindrical Manufactured Gear Mesh Duty Cycle")]
	public sealed class ManufacturedGearMeshDutyCycle : UKG
	{
		#region -- PUBLIC CTORS  -------------------------------------------------------

		public ManufacturedGearMeshDutyCycle(QYU gearPair, CylindricalManufacturedGearSetDutyCycle parent)
			: base(gearPair, parent)
		{ }

	
		#endregion
	}

	/// <summary>
	///     Load case for cylindrical manufactured gear set
	/// </summary>
	[Description("Cylindrical Manufactured Gear Set Load Case")]	
	public sealed class ManufacturedGearSetLoadCase : RKG
	{
		#region -- PUBLIC CTORS  ------------------------------

		public ManufacturedGearSetLoadCase(KKD powerFlow, HUU load) : base(powerFlow, load)
		{
			
		}

		#endregion

		/// <summary>
		/// Because includeLinked defaults to true, every mesh gets the flags; passing false leaves
		/// meshes whose WCW is true untouched. The foreach casts each element of Meshes to
		/// ManufacturedGearMeshLoadCase, so an element of another type throws InvalidCastException.
		/// </summary>
		protected override void FTV(TaskProgress progress, bool includeLinked = true)
		{
			foreach (ManufacturedGearMeshLoadCase mesh in Meshes)
			{
				if (!mesh.WCW || includeLinked)
				{
					// Only flags are set here. Meshes are marked as not stressing (no failed
					// analysis), with duty cycles (results) and ratings (valid results) already created.
					mesh.MDGT = false;
					mesh.EDGT = true;
					mesh.JDGT = true;
				}
			}
		}

		public override ORG HTV(CCU gearPair)
		{
			// The cast to QYU throws if the pair is a CCU of another type.
			return new ManufacturedGearMeshLoadCase((QYU)gearPair, this);
		}

		public override NRG HTV(JCU gear)
		{
			return new ManufacturedGearLoadCase((DZU)gear, this);
		}

		/// <summary>
		/// Passing the element through lets the restored gear load case read its saved state with
		/// WHV.
		/// </summary>
		protected override NRG TTV(XmlElement element, JCU gear) => new ManufacturedGearLoadCase(element, (DZU)gear, this);

		protected override ORG GTV(XmlElement element, CCU gearPair) => new ManufacturedGearMeshLoadCase(element, (QYU)gearPair, this);

		// A manufactured load case has no loaded tooth contact results: its gears are rated (Rating).
		protected override HEU ATV() => null;

		#region -- PUBLIC OBJECTS  ---------------------------

		public HUU Load
		{
			// The load passed to the constructor is read back from DDGT with a cast.
			get { return (HUU)base.DDGT; }
		}

		#endregion

		#region -- PROTECTED METHODS  -----------------------------------

		/// <summary>
		/// Adds the statuses of the manufactured gears and of the rating to the base status, so a
		/// problem in either shows on this load case.
		/// </summary>
		protected override void updateStatus(HAL status)
		{
			base.updateStatus(status);
			status.Include(ManufacturedGears.Status);	// manufactured gears
			status.Include(Rating.Status);	// cylindrical gear rating
		}

		#endregion

		#region -- PUBLIC PROPERTIES  ---------------------------------

		[ExpandableProperty("Rating")]
		public YLG Rating
		{
			// Each read constructs a new YLG from the current ManufacturedGears and Load, so two
			// reads return different instances, both using the ISO6336_2006 method.
			get { return new YLG(ManufacturedGears, Load, CylindricalGearRatingMethods.ISO6336_2006); }
		}

		[ExpandableProperty("Manufacturing Configuration")]
		public KKD ManufacturedGears
		{
			get { return (KKD)VHV; }
		}


		#region -- LOCAL OVERRIDES

		public override UZV JTV(CustomReporterDisplayTypes displayType)
		{
			// Only GearData is handled here, returning the manufacturing configuration; every
			// other display type falls through to the base.
			if (displayType == CustomReporterDisplayTypes.GearData)
			{
				return ManufacturedGears;
			}

			return base.JTV(displayType);
		}


		#endregion

		#endregion

	}

}
