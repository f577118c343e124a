using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility.Property;
using CALLEMEX.Gears;
using CALLEMEX.Gears.FEModel.Conical;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Conical Gear Set Finite Element Model.
    /// </summary>
    [LinkedSetupLoader(typeof(XmlElement), typeof(ConicalGearSetDesign))]
    [System.ComponentModel.Description("Conical Set FE Model")]
    public sealed class ConicalGearSetFEModel : WQU
    {
        /// <summary>
        /// Bound under the name "FlankDataSource", so renaming that string breaks how it is bound.
        /// </summary>
        [BoundProperty("FlankDataSource")]
        private FlankDataSource _flankDataSource;

        /// <summary>
        /// Can stay null while no configuration exists. The Configuration getter fills it lazily
        /// with the first available one.
        /// </summary>
        private ConicalGearManufacturingConfiguration _selectedConfiguration;

        public ConicalGearSetFEModel(XmlElement xmlElement, ConicalGearSetDesign design) : base(xmlElement, design) { }

        public ConicalGearSetFEModel(ConicalGearSetDesign owner) : base(owner) { }

        public ConicalGearSetDesign Owner
        {
            get { return (ConicalGearSetDesign)base.Owner; }
        }

        public override GearFEModel CreateToothFlankFEModel(GearDesignComponent gear)
        {
            return new ConicalGearFEModel((ConicalGearDesign)gear, this);
        }
        public override GearSetFEModelControl CreateToothFlankFEModel(GearSetDesignComponent set)
        {
            return new ConicalGearSetFEModelControl((ConicalMeshDesignComponent)set, this);
        }

        /// <summary>
        /// Every mesh model is created as ConicalGearSetFEModelControl, so this cast holds for all
        /// entries.
        /// </summary>
        public new List<ConicalGearSetFEModelControl> FEModels => base.FEModels.Cast<ConicalGearSetFEModelControl>().ToList();

        protected override GearFEModel LoadToothFlankFEModel(XmlElement xmlElement, GearDesignComponent gear)
        {
            return new ConicalGearFEModel(xmlElement, (ConicalGearDesign)gear, this);
        }
        protected override GearSetFEModelControl LoadMeshFEModel(XmlElement xmlElement, GearSetDesignComponent set)
        {
            return new ConicalGearSetFEModelControl(xmlElement, (ConicalMeshDesignComponent)set, this);
        }

        public override IEnumerable<DesignContext> ApplicableContexts
        {
            get
            {
                yield return DesignContext.ConicalGearSetFE;
            }
        }

        public override IEnumerable<DesignContext> ReportingContexts
        {
            get
            {
                yield return DesignContext.ConicalGearSetFE;
            }
        }

        /// <summary>
        /// The element order is fixed at Linear. The setter ignores any value, and the property is
        /// always listed as invalid for reporting.
        /// </summary>
        [ReportableProperty("Element Order", (MeasurementType)56)]
        public override ElementOrder ElementOrder
        {
            get { return ElementOrder.Linear; }
            set { }
        }

        /// <summary>
        /// Adds flank B to the sources offered by the base class. It mutates the list the base
        /// returns.
        /// </summary>
        protected override List<GearFlanks> AvailableFlankDataSources
        {
            get
            {
                List<GearFlanks> list = base.AvailableFlankDataSources;
                list.Add(GearFlanks.FlankB);
                return list;
            }
        }

        [ReportableProperty("Flank Data Source")]
        public FlankDataSource FlankDataSource
        {
            get { return _flankDataSource; }
            // Clears the report on every assignment, even when the value is unchanged.
            set
            {
                if (_flankDataSource != value)
                {
                    _flankDataSource = value;
                }
                ClearReport();
            }
        }

        #region Selected Design

        /// <summary>
        /// Flank reports live on the owner's components, not on this model, so they are cleared
        /// here before the base report.
        /// </summary>
        public override void ClearReport()
        {
            foreach (var component in Owner.Components)
            {
                foreach (var result in component.Results)
                {
                    if (result is ConicalFlankReport)
                    {
                        result.ClearReport();
                    }
                }
            }

            base.ClearReport();
        }

        /// <summary>
        /// Only manufacturing configurations among the owner's components count. An empty list
        /// means no configuration can be selected.
        /// </summary>
        public override List<GearManufacturingConfiguration> AvailableConfigurations => Owner.Components.Where(c => c is ConicalGearManufacturingConfiguration).ToList<GearManufacturingConfiguration>();

        public List<ConicalGearManufacturingConfiguration> AvailableFEConfigurations => AvailableConfigurations.Cast<ConicalGearManufacturingConfiguration>().ToList();
        
        /// <summary>
        /// Returns the first configuration whose name matches, or null when none does.
        /// </summary>
        public ConicalGearManufacturingConfiguration GetConfigFromName(string name)
        {
            foreach (var config in AvailableFEConfigurations)
            {
                if (config.Name == name)
                {
                    return config;
                }
            }
            return null;
        }

        [ReportableProperty("Selected Design")]
        public ListWithSelectedItem<ConicalGearManufacturingConfiguration> SelectedConfiguration
        {
            // A new wrapper is built on each read from the current selection and list.
            get { return new ListWithSelectedItem<ConicalGearManufacturingConfiguration>(Configuration, AvailableFEConfigurations); }
            set { Configuration = value.SelectedItem; }
        }

        public ConicalGearManufacturingConfiguration Configuration
        {
            get
            {
                // Lazy default: when nothing is selected and configurations exist, the first one
                // becomes selected. After an explicit null, this also means the next read selects
                // it again.
                var configs = AvailableFEConfigurations;
                if (_selectedConfiguration == null && configs.Count > 0)
                {
                    _selectedConfiguration = configs[0];
                }

                return _selectedConfiguration;
            }
            set
            {
                // Reports are cleared only when the selection actually changes.
                if (_selectedConfiguration != value)
                {
                    _selectedConfiguration = value;
                    ClearReport();
                }
            }
        }

        /// <summary>
        /// Bound under the name "SelectedManufacturingConfigName". "None" stands for no selection
        /// in both directions.
        /// </summary>
        [BoundProperty("SelectedManufacturingConfigName")]
        public string SelectedManufacturingConfigName
        {
            get
            {
                if (Configuration != null)
                {
                    return Configuration.Name;
                }
                else
                {
                    return "None";
                }
            }
            set
            {
                // Writes the field directly, so no report is cleared. An unknown name stores null,
                // and the getter then falls back to the first configuration.
                if (value == "None")
                {
                    _selectedConfiguration = null;
                }
                else
                {
                    _selectedConfiguration = GetConfigFromName(value);
                }
            }
        }

        /// <summary>
        /// True when the owner has a defined tooth surface that is not set up identical to the real
        /// design. The flank data source is then hidden from reporting.
        /// </summary>
        public bool SelectionCheck => Owner.ToothSurfaceIsDefined && !Owner.SetupIdenticalRealDesign;

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var ex in base.invalidReportableProperties)
                {
                    yield return ex;
                }

                if (SelectionCheck)
                {
                    yield return () => FlankDataSource;
                }

                // The configuration choice only matters for manufacturing flank data, so it is
                // hidden otherwise.
                if (FlankDataSource != FlankDataSource.Manufacturing)
                {
                    yield return () => this.SelectedConfiguration;
                }

                yield return () => ElementOrder;
            }
        }

        #endregion
    }
}
