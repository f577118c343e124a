using System.ComponentModel;
using CALLEMEX.UtilityGUI.Databases;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	/// <summary>
	/// Specialised <see cref="StandardParetoOptimiser"/> for <see cref="FaceGearPairDesignSpaceSearchStrategy"/>.
	/// </summary>
	[Description("Face Gear Set Pareto Optimiser")]
	public sealed class FaceGearParetoOptimiser : PEU
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ratings"><see cref="GearSetRating"/> instance.</param>
		public FaceGearParetoOptimiser(PFG ratings)
			: base(ratings)
		{
			// Only the strategy that matches the kind of rating is given a default: duty cycle
			// ratings get the duty cycle database default and all other ratings get the plain one,
			// so the other field keeps whatever the base constructor set.
			if (ratings is HOG)
				QMRT = ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase.Instance.DefaultItem;
			else
				RMRT = ParetoFaceGearDesignSpaceSearchStrategyDatabase.Instance.DefaultItem;
		}

		/// <summary>
		/// The <see cref="ParetoOptimisationStrategy"/> to use in this <see cref="ParetoOptimiser" />.
		/// </summary>
		/// <remarks>The property is a edit database entry control.</remarks>
		/// <value>The <see cref="ParetoOptimisationStrategy"/> to be used.</value>
		[CALLEMEX.Utility.Property.AutomaticDescriptionBrowsableProperty("Design Space Search Strategy")]
		public override DatabaseWithSelectedItem IYV
		{
			// Both entry properties hand over DesignSpaceSearchStrategy as the selected item, each
			// paired with its own database, and both setters write back to that same property.
			get { return new DatabaseWithSelectedItem(ParetoFaceGearDesignSpaceSearchStrategyDatabase.Instance, DesignSpaceSearchStrategy); }
			set
			{
				// Change notification is raised before the strategy is replaced, so listeners are
				// told before the value changes.
				DURT(null);
				DesignSpaceSearchStrategy = (ParetoOptimisationStrategy)value.SelectedItem;
			}
		}

		/// <summary>
		/// The <see cref="ParetoOptimisationStrategy"/> to use in this <see cref="ParetoOptimiser" />.
		/// </summary>
		/// <remarks>The property is a edit database entry control.</remarks>
		/// <value>The <see cref="ParetoOptimisationStrategy"/> to be used.</value>
		[CALLEMEX.Utility.Property.AutomaticDescriptionBrowsableProperty("Design Space Search Strategy (Duty Cycle)")]
		public override DatabaseWithSelectedItem PYV
		{
			// This getter pairs the duty cycle database with DesignSpaceSearchStrategy, the same
			// property the plain entry above uses.
			get { return new DatabaseWithSelectedItem(ParetoFaceGearDutyCycleDesignSpaceSearchStrategyDatabase.Instance, DesignSpaceSearchStrategy); }
			set
			{
				DURT(null);
				DesignSpaceSearchStrategy = (ParetoOptimisationStrategy)value.SelectedItem;
			}
		}

		#region SummaryReports

		/// <summary>
		/// Gets the detailed <see cref="TIU"/> summarising the optimised <see cref="FaceGearSet"/>.
		/// </summary>
		/// <value>Detailed <see cref="TIU"/> for the optimised <see cref="FaceGearSet"/>.</value>
		[ReadOnly(true)]
		[ExpandableProperty("Selected Candidate Geometry")]
		public new TIU SDRT
		{
			// The cast throws InvalidCastException if the base holds a rating of another type, and
			// returns null if the base returns null.
			get { return (TIU)base.SDRT; }
		}

		/// <summary>
		/// Gets all candidates found during the search.
		/// </summary>
		/// <value>All candidates.</value>
		[NamedObjectList("Candidate Gear Sets")]
		public new IReadOnlyList<TIU> HURT => base.HURT.Cast<TIU>().ToList();

		/// <summary>
		/// Gets all candidates evaluated during the search.
		/// </summary>
		/// <value>All evaluated candidates.</value>
		[NamedObjectList("All Candidate Gear Sets")]
		public new IReadOnlyList<TIU> TURT => base.TURT.Cast<TIU>().ToList();
		#endregion
	}
}
