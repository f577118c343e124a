using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Report;


namespace CALLEMEX
{
	/// <summary>
	///     Load case for cylindrical manufactured gear
	/// </summary>
	[Description("Cylindrical Manufactured Gear Load Case")]	
	public sealed class ManufacturedGearLoadCase : GearLoadCase, IRichDataSource
	{
		#region -- PUBLIC CTORS  -------------------------------------------------------

		public ManufacturedGearLoadCase(ManufacturedGear gear, ManufacturedGearSetLoadCase parent) : base(gear, parent) { }

		#endregion

		#region -- PUBLIC OBJECTS  --


		public new ManufacturedGearSetLoadCase Parent { get { return (ManufacturedGearSetLoadCase)base.Parent; } }
		/// <summary>
		/// Looked up through the parent's manufactured power flow on every read rather than stored.
		/// The cast throws if the linked object is not a GearManufacturingConfig.
		/// </summary>
		public new JKD Gear { get { return (JKD)Parent.ManufacturedGears.GetLinkedObject(this); } }

		#region -- LOCAL OVERRIDES

		public override GearManufacturingConfigBase mGear { get { return Gear; } }

		public override IEnumerable<HHV> RelatedStatusOwners
		{
			// Appends the manufacturing config so its messages are collected along with the base
			// load case owners.
			get { return base.RelatedStatusOwners.Concat(new HHV[] { Gear }); }
		}

		#endregion

		public IReportData GetExportData(CustomReporterDisplayTypes displayType)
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
	public sealed class ManufacturedGearDutyCycle : GearDutyCycle, IRichDataSource
	{
		#region -- PUBLIC CTORS  -------------------------------------------------------

		public ManufacturedGearDutyCycle(ManufacturedGear gear, ManufacturedGearSetDutyCycle parent) : base(gear, parent) { }

		#endregion

		#region -- PUBLIC OBJECTS  --

		public IReportData GetExportData(CustomReporterDisplayTypes displayType)
		{
			// Unlike the load case, the duty cycle hands every display type to its parent set.
			return Parent.GetExportData(displayType);
		}

		public new ManufacturedGearSetDutyCycle Parent { get { return (ManufacturedGearSetDutyCycle)base.Parent; } }
		/// <summary>
		/// Same linked lookup as the load case, through the duty cycle's parent.
		/// </summary>
		public new JKD Gear { get { return (JKD)Parent.ManufacturedGears.GetLinkedObject(this); } }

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
	public sealed class ManufacturedGearMeshLoadCase : GearMeshLoadCase
	{
		#region -- PUBLIC CTORS  -------------------------------------------------------

		public ManufacturedGearMeshLoadCase(ManufacturedGearPair gearPair, ManufacturedGearSetLoadCase parent)
			: base(gearPair, parent) { }

		#endregion
	}


	/// <summary>
	///     Mesh Duty cycle for cylindrical manufactured gear
	/// </summary>
	[Description("Cylindrical Manufactured Gear Mesh Duty Cycle")]
	public sealed class ManufacturedGearMeshDutyCycle : GearMeshDutyCycle
	{
		#region -- PUBLIC CTORS  -------------------------------------------------------

		public ManufacturedGearMeshDutyCycle(ManufacturedGearPair gearPair, ManufacturedGearSetDutyCycle parent)
			: base(gearPair, parent)
		{ }

	
		#endregion
	}

	/// <summary>
	///     Load case for cylindrical manufactured gear set
	/// </summary>
	[Description("Cylindrical Manufactured Gear Set Load Case")]	
	public sealed class ManufacturedGearSetLoadCase : GearSetLoadCase
	{
		#region -- PUBLIC CTORS  ------------------------------

		public ManufacturedGearSetLoadCase(ManufacturedPowerFlow powerFlow, PowerFlowLoadCase load) : base(powerFlow, load)
		{
			
		}

		#endregion

		protected override void createRelatedMeshLoadCases(TaskProgress progress, bool includeLinked = true)
		{
			// The foreach casts each mesh and throws if Meshes holds any other type.
			// createMeshLoadCase only produces this type.
			foreach (ManufacturedGearMeshLoadCase mesh in Meshes)
			{
				// Linked meshes are left untouched when includeLinked is false.
				if (!mesh.IsLinked || includeLinked)
				{
					// Only flags are set here. Meshes are marked as not stressing, with duty
					// cycles and ratings already created.
					mesh.Stressing = false;
					mesh.DutyCyclesCreated = true;
					mesh.RatingsCreated = true;
				}
			}
		}

		public override GearMeshLoadCaseBase createMeshLoadCase(GearPair gearPair)
		{
			// The cast throws unless a ManufacturedGearPair is passed. The same applies to
			// ManufacturedGear below.
			return new ManufacturedGearMeshLoadCase((ManufacturedGearPair)gearPair, this);
		}

		public override GearLoadCaseBase createGearLoadCase(Gear gear)
		{
			return new ManufacturedGearLoadCase((ManufacturedGear)gear, this);
		}

		#region -- PUBLIC OBJECTS  ---------------------------

		public new PowerFlowLoadCase Load
		{
			get { return (PowerFlowLoadCase)base.Load; }
		}

		#endregion

		#region -- PROTECTED METHODS  -----------------------------------

		protected override void updateStatus(CALLEMEXStatus status)
		{
			base.updateStatus(status);
			status.Append(ManufacturedGears.Status);	// manufactured gears
			// Rating builds a new object on each read, so this status comes from a fresh rating.
			status.Append(Rating.Status);	// cylindrical gear rating
		}

		#endregion

		#region -- PUBLIC PROPERTIES  ---------------------------------

		[ExpandableProperty("Rating")]
		public ManufacturedGearRating Rating
		{
			// Not cached: every access constructs a new ISO rating from the current power flow and
			// load.
			get { return new ManufacturedGearRating(ManufacturedGears, Load, GearRating.StandardsCategory.ISO); }
		}

		[ExpandableProperty("Manufacturing Configuration")]
		public ManufacturedPowerFlow ManufacturedGears
		{
			get { return (ManufacturedPowerFlow)PowerFlow; }
		}


		#region -- LOCAL OVERRIDES

		public override IReportData GetExportData(CustomReporterDisplayTypes displayType)
		{
			// Gear data reports the manufactured power flow itself. Other types fall through to
			// the base.
			if (displayType == CustomReporterDisplayTypes.GearData)
			{
				return ManufacturedGears;
			}

			return base.GetExportData(displayType);
		}

		protected override GearSetDutyCycleBase CreateGearSetDutyCycle()
		{
			// Always null, so this load case never yields a set duty cycle.
			return null;
		}


		#endregion

		#endregion

	}

}
