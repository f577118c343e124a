/*
 * Holds one gear's manufacturing setup choices for a property grid: finishing and roughing
 * methods, rough pressure angle, and two cutter and geometry flags. The constructor stores the
 * design and shared options, works out once whether the gear has finish stock, and sets the
 * defaults. The grid-facing wrapper properties pair the current enum value with its allowed
 * choices, and their setters write back only the selected item. Two boolean properties follow the
 * shared option unless it is SpecifyForEachGear, and the same test decides which properties are
 * listed as invalid.
 */
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

namespace CALLEMEX
{
	[DescriptionAttribute("Gear Manufacturing Config Setup View Model")]
	public sealed class GearManufacturingSetupViewModel : DynamicReportableProperty, IHasName
	{
		#region Instance fields and properties

		private readonly DZU gearSetDesign;
		/// <summary>
		/// Worked out once in the constructor, so the read-only choice below depends on the finish
		/// stock at that moment.
		/// </summary>
		private readonly bool isIsoSeries;
		private readonly ICylindricalManufacturingSetupOptions setupOptions;

		private CylindricalMftFinishingMethods finishingMethod;
		private CylindricalMftRoughingMethods roughingMethod;
		private Overridable<double> roughPressureAngle;
		/// <summary>
		/// These per-gear values matter only when the matching shared option is SpecifyForEachGear;
		/// otherwise the getters ignore them.
		/// </summary>
		private bool createNewSuitableCutters = true;
		private bool useAsDesignModeGeometry = true;

		#endregion Instance fields and properties

		#region Constructors

		public GearManufacturingSetupViewModel(DZU design, ICylindricalManufacturingSetupOptions options)
		{
			setupOptions = options;
			this.gearSetDesign = design;

			// A nonzero mean finish stock of the gear (as IYU checks it) marks a gear that is
			// finished; that flag drives the finishing default and which fields are read-only.
			isIsoSeries = (design.LJET.WTXT.MeanAverage != 0);

			// The initial value and the calculated value both come from JBO, and the calculated
			// value is labelled as taken from the gear design.
			var defaultRoughingPressueAngle = new Overridable<double>(gearSetDesign.JBO, false);
			defaultRoughingPressueAngle.SetCalculatedValue(gearSetDesign.JBO, "From Gear Design");
			this.RoughPressureAngle = defaultRoughingPressueAngle;
			// Goes through the private setter, so outside code can change the roughing method only
			// via the grid wrapper.
			this.RoughingMethod = YZU.ET(this.gearSetDesign).First();
			// A gear without finish stock is not finished (None), whatever the suggestion list holds; First()
			// throws if the suggested roughing or finishing list is empty.
			this.FinishingMethod = isIsoSeries ? YZU.JT(this.gearSetDesign).First() : CylindricalMftFinishingMethods.None;
		}

		#endregion Constructors

		[ReportablePropertyName("Finishing Method")]
		public EnumWithSelectedValue<CylindricalMftFinishingMethods> FinishingMethodForPropertyGrid
		{
			get
			{
				System.Collections.Generic.IEnumerable<CylindricalMftFinishingMethods>
					obsoleteMethods = FinishingMethodOptions.ObsoleteMethods;

				// show all not obsolete methods
				return new EnumWithSelectedValue<CylindricalMftFinishingMethods>(this.FinishingMethod, YZU.JT(this.gearSetDesign).Except(obsoleteMethods));
			}
			set
			{
				// Only the selected item is kept; it is not checked against the choice list.
				this.FinishingMethod = value.SelectedItem;
			}
		}

		public CylindricalMftFinishingMethods FinishingMethod
		{
			get { return finishingMethod; }
			set { finishingMethod = value; }
		}

		[ReportablePropertyName("Roughing Method")]
		public EnumWithSelectedValue<CylindricalMftRoughingMethods> RoughingMethodForPropertyGrid
		{
			// Unlike finishing, the roughing choices are not filtered for obsolete methods.
			get { return new EnumWithSelectedValue<CylindricalMftRoughingMethods>(this.RoughingMethod, YZU.ET(this.gearSetDesign)); }
			set
			{
				this.RoughingMethod = value.SelectedItem;
			}
		}

		public CylindricalMftRoughingMethods RoughingMethod
		{
			get { return roughingMethod; }
			private set { roughingMethod = value; }
		}

		public Overridable<double> RoughPressureAngle
		{
			get { return roughPressureAngle; }
			set { roughPressureAngle = value; }
		}

		public bool CreateNewSuitableCutters
		{
			get
			{
				// Example: with the option set to Yes the result is true, and with No it is false,
				// whatever was stored; only SpecifyForEachGear returns the stored field.
				if (this.setupOptions.CreateNewSuitableCutters == CreateNewSuitableCutterOption.SpecifyForEachGear)
				{
					return createNewSuitableCutters;
				}
				return this.setupOptions.CreateNewSuitableCutters == CreateNewSuitableCutterOption.Yes;
			}
			set
			{
				// The value is stored even while the shared option overrides it, and it takes
				// effect if the option later becomes SpecifyForEachGear.
				createNewSuitableCutters = value;
			}
		}

		public bool UseAsDesignModeGeometry
		{
			get
			{
				// Reuses the cutter option enum, with the same three-way rule as
				// CreateNewSuitableCutters.
				if (this.setupOptions.UseAsDesignModeGeometry == CreateNewSuitableCutterOption.SpecifyForEachGear)
				{
					return useAsDesignModeGeometry;
				}
				return this.setupOptions.UseAsDesignModeGeometry == CreateNewSuitableCutterOption.Yes;
			}
			set
			{
				useAsDesignModeGeometry = value;
			}
		}

		#region Protected carrier for properties arrangement method specialization

		protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> readOnlyProperties
		{
			get
			{
				// Entries from the base class come first, and this class only adds to them.
				foreach (var property in base.readOnlyProperties)
				{
					yield return property;
				}

				// For a gear without finish stock the finishing method stays at None and the rough
				// pressure angle at the design value, so both are shown read-only.
				if (isIsoSeries == false)
				{
					yield return () => this.RoughPressureAngle;
					yield return () => this.FinishingMethodForPropertyGrid;
				}
			}
		}

		protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var property in base.invalidReportableProperties)
				{
					yield return property;
				}

				// This mirrors the getter rule, so a flag is listed as invalid exactly when the
				// shared option decides its value.
				if (this.setupOptions.CreateNewSuitableCutters != CreateNewSuitableCutterOption.SpecifyForEachGear)
				{
					yield return () => this.CreateNewSuitableCutters;
				}

				if (this.setupOptions.UseAsDesignModeGeometry != CreateNewSuitableCutterOption.SpecifyForEachGear)
				{
					yield return () => this.UseAsDesignModeGeometry;
				}
			}
		}
		#endregion Protected carrier for properties arrangement method specialization

		#region IHasName interface implementations

		public string Name
		{
			get { return gearSetDesign.Name; }
		}

		#endregion IHasName interface implementations

		public override string ToString()
		{
			// For example, a design named "Pinion" gives "Pinion Manufacturing Configuration
			// Setup".
			return this.Name + " Manufacturing Configuration Setup";
		}
	}
}
