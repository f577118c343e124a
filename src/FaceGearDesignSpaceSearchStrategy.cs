using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.Utility;
using CALLEMEX.UtilityGUI.Databases;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	/// <summary>
	/// Database for all pareto optimiser strategies that are face gear design space search strategies based.
	/// </summary>
	[Description("Pareto Face Gear Set Duty Cycle Optimisation Strategy Database")]
	public sealed class ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase : ParetoFaceRatingOptimisationStrategyDatabase
	{
		/// <summary>
		/// Copy constructor for cloning only; the Obsolete attribute produces a compile warning at
		/// any direct call.
		/// </summary>
		[System.Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
		// ReSharper disable once UnusedMember.Local
		protected ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase(ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase value)
			: base(value)
		{
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase()
			: base()
		{
		}

		/// <summary>
		/// This <see cref="ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase"/> database.
		/// </summary>
		/// <value><see cref="ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase"/> value</value>
		/// <remarks>Convenience property exposes the instance stored at
		/// <see cref="CALLEMEXAnalysis.CurrentUtility">CALLEMEXAnalysis.Utility</see>.
		/// <see cref="Utility.Utility[Database]"/>.
		/// </remarks>
		public static ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase Instance =>
			XGW.OT.GT<ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase>();

		/// <summary>
		/// Gets the readable name of this <see cref="ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase"/> instance.
		/// </summary>
		/// <returns>A <see cref="string"/>.</returns>
		public override string ReadableName =>
			$"Design Space Search Strategy Database - Face Gear Set Duty Cycle";

		/// <summary>
		/// Gets the readable name of this <see cref="ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase"/> items.
		/// </summary>
		/// <returns>A <see cref="string"/>.</returns>
		public override string ItemReadableName =>
			"Face Gear Set Duty Cycles";

		/// <summary>
		/// Machine returnable name of this <see cref="ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase"/> instance.
		/// </summary>
		/// <remarks>
		/// Must be unique among instances of this type.
		/// </remarks>
		/// <returns>A <see cref="string"/>.</returns>
		public override string Name => "DesignSpaceSearchStrategyDatabaseFaceGearSetDutyCycle";

		/// <summary>
		/// Gets the <seealso cref="DatabaseEditorControlBase"/> to use to edit items in this <seealso cref="CALLEMEXDatabase"/>.
		/// </summary>
		public override NTW IRO => ParetoOptimisationStrategyDatabaseEditorControl.Create<TIU, HOG>();

		/// <summary>
		/// Default set of strategies.
		/// </summary>
		protected override IEnumerable<ParetoOptimisationStrategy> GetInitialItems()
		{
			// The only default entry is named after DefaultItemName, so a fresh database already
			// holds the item that is selected by default.
			yield return CreateItem(DefaultItemName);
		}
	}

	/// <summary>
	/// Database for all pareto optimiser strategies that are face gear design space search strategies based.
	/// </summary>
	[Description("Pareto Face Gear Set Optimisation Strategy Database")]
	public sealed class ParetoFaceGearDesignSpaceSearchStrategyDatabase : ParetoFaceRatingOptimisationStrategyDatabase
	{
		[System.Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
		// ReSharper disable once UnusedMember.Local
		protected ParetoFaceGearDesignSpaceSearchStrategyDatabase(ParetoFaceGearDesignSpaceSearchStrategyDatabase value)
			: base(value)
		{
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ParetoFaceGearDesignSpaceSearchStrategyDatabase()
			: base()
		{
		}

		/// <summary>
		/// This <see cref="ParetoFaceGearDesignSpaceSearchStrategyDatabase"/> database.
		/// </summary>
		/// <value><see cref="ParetoFaceGearDesignSpaceSearchStrategyDatabase"/> value</value>
		/// <remarks>Convenience property exposes the instance stored at
		/// <see cref="CALLEMEXAnalysis.CurrentUtility">CALLEMEXAnalysis.Utility</see>.
		/// <see cref="Utility.Utility[Database]"/>.
		/// </remarks>
		public static ParetoFaceGearDesignSpaceSearchStrategyDatabase Instance =>
			XGW.OT.GT<ParetoFaceGearDesignSpaceSearchStrategyDatabase>();

		/// <summary>
		/// Gets the readable name of this <see cref="ParetoFaceGearDesignSpaceSearchStrategyDatabase"/> instance.
		/// </summary>
		/// <returns>A <see cref="string"/>.</returns>
		public override string ReadableName =>
			$"Design Space Search Strategy Database - Face Gear Set";

		/// <summary>
		/// Gets the readable name of this <see cref="ParetoFaceGearDesignSpaceSearchStrategyDatabase"/> items.
		/// </summary>
		/// <returns>A <see cref="string"/>.</returns>
		public override string ItemReadableName =>
			"Face Gear Sets";

		/// <summary>
		/// Machine returnable name of this <see cref="ParetoFaceGearDesignSpaceSearchStrategyDatabase"/> instance.
		/// </summary>
		/// <remarks>
		/// Must be unique among instances of this type.
		/// </remarks>
		/// <returns>A <see cref="string"/>.</returns>
		public override string Name => "DesignSpaceSearchStrategyDatabaseFaceGearSet";

		/// <summary>
		/// Gets the <seealso cref="DatabaseEditorControlBase"/> to use to edit items in this <seealso cref="CALLEMEXDatabase"/>.
		/// </summary>
		public override NTW IRO => ParetoOptimisationStrategyDatabaseEditorControl.Create<TIU, TOG>();

		/// <summary>
		/// Default set of strategies.
		/// </summary>
		protected override IEnumerable<ParetoOptimisationStrategy> GetInitialItems()
		{
			// The only default entry takes its name from DefaultItemName, so the item that is
			// selected by default is present even in an empty database.
			yield return CreateItem(DefaultItemName);
		}
	}

	/// <summary>
	/// Database for all pareto optimiser strategies that are face rating optimisation strategies based.
	/// </summary>
	[Description("Pareto Face Rating Optimisation Strategy Database")]
	public abstract class ParetoFaceRatingOptimisationStrategyDatabase : ParetoOptimisationStrategyDatabase
	{
		/// <summary>
		/// Copy constructor kept for cloning through derived types, which pass their copy source up
		/// to here.
		/// </summary>
		[System.Obsolete("This constructor is to be used through Activator.CreateInstance by Database.Clone() only and should never be used outside of that context.")]
		// ReSharper disable once UnusedMember.Local
		protected ParetoFaceRatingOptimisationStrategyDatabase(ParetoFaceRatingOptimisationStrategyDatabase value)
			: base(value)
		{
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		protected ParetoFaceRatingOptimisationStrategyDatabase()
			: base()
		{
		}

		/// <summary>
		/// Gets the default item name that should be selected when a database contains multiple entries.
		/// </summary>
		/// <value>The default item name.</value>
		public override string DefaultItemName => "None";
	}
}
