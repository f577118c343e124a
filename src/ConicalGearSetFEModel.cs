/*
 * Conical gear set FE model that builds per-gear SQU and per-mesh ERU objects, either fresh or
 * from XML, and tracks which QMD manufacturing configuration is selected. The QMD entries come
 * from the FXCT list of the LNU owner. IPRT holds the selection: it falls back to the first
 * available entry when none is set, and it calls LTV when the selection changes.
 * SelectedManufacturingConfigName stores the selection by name, using "None" for no selection.
 */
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
    [ReadStateLoad(typeof(XmlElement), typeof(LNU))]
    [System.ComponentModel.Description("Conical Set FE Model")]
    public sealed class CRU : WQU
    {
        [BJV("FlankDataSource")]
        private FlankDataSource _flankDataSource;

        private QMD _selectedConfiguration;

        private bool manufacturingChecksOff;

        public CRU(XmlElement xmlElement, LNU design) : base(xmlElement, design) { }

        public CRU(LNU owner) : base(owner) { }

        /// <summary>
        /// Hides the base property and casts it to LNU, so an owner of another type throws
        /// InvalidCastException here.
        /// </summary>
        public new LNU MFW
        {
            get { return (LNU)base.MFW; }
        }

        // When set, the model is meshed without checking the manufacturing configuration.
        public bool NPRT
        {
            get => manufacturingChecksOff;
            set => manufacturingChecksOff = value;
        }

        /// <summary>
        /// Each HTV overload casts its argument (gear to RNU, set to WIU); an argument of any other
        /// type throws InvalidCastException.
        /// </summary>
        public override NRG HTV(JCU gear)
        {
            return new SQU((RNU)gear, this);
        }
        public override ORG HTV(CCU set)
        {
            return new ERU((WIU)set, this);
        }

        /// <summary>
        /// Every mesh model is created as ERU, so this cast holds for all
        /// entries.
        /// </summary>
        public new List<ERU> JTGT => base.JTGT.Cast<ERU>().ToList();

        /// <summary>
        /// XML-loading counterparts of the HTV overloads, with the same casts.
        /// </summary>
        protected override NRG TTV(XmlElement xmlElement, JCU gear)
        {
            return new SQU(xmlElement, (RNU)gear, this);
        }
        protected override ORG GTV(XmlElement xmlElement, CCU set)
        {
            return new ERU(xmlElement, (WIU)set, this);
        }

        public override IEnumerable<UVL> TSV
        {
            get
            {
                yield return UVL.ConicalGearSetFE;
            }
        }

        public override IEnumerable<UVL> GSV
        {
            get
            {
                yield return UVL.ConicalGearSetFE;
            }
        }

        /// <summary>
        /// Element order is fixed at Linear: the getter ignores any stored value and the setter
        /// discards its input.
        /// </summary>
        [ReportableProperty("Element Order", (MeasurementType)56)]
        public override ElementOrder QSV
        {
            get { return ElementOrder.Linear; }
            set { }
        }

        protected override List<GearFlanks> StressFlanks
        {
            get
            {
                // FlankB is appended to whatever list the base returns.
                List<GearFlanks> list = base.StressFlanks;
                list.Add(GearFlanks.FlankB);
                return list;
            }
        }

        [ReportableProperty("Flank Data Source")]
        public FlankDataSource CPRT
        {
            get { return _flankDataSource; }
            // LTV runs on every assignment, including one that leaves the value unchanged.
            set
            {
                if (_flankDataSource != value)
                {
                    _flankDataSource = value;
                }
                LTV();
            }
        }

        #region Selected Design

        /// <summary>
        /// Only QMD entries pass the filter, so the Cast&lt;QMD&gt; in AvailableFEConfigurations
        /// holds for every item.
        /// </summary>
        public override List<CKG> KSV => MFW.FXCT.Where(c => c is QMD).ToList<CKG>();

        public List<QMD> AvailableFEConfigurations => KSV.Cast<QMD>().ToList();
        
        /// <summary>
        /// Linear search by exact, case-sensitive Name that returns the first match, or null when
        /// nothing matches.
        /// </summary>
        public QMD GetConfigFromName(string name)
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
        public ListWithSelectedItem<QMD> SelectedConfiguration
        {
            // A new wrapper is built on each read; the setter reads value.SelectedItem, so a null
            // value throws NullReferenceException.
            get { return new ListWithSelectedItem<QMD>(IPRT, AvailableFEConfigurations); }
            set { IPRT = value.SelectedItem; }
        }

        public QMD IPRT
        {
            get
            {
                var configs = AvailableFEConfigurations;
                // A lazy default picks configs[0] only while nothing is selected; with no
                // configurations the result stays null.
                if (_selectedConfiguration == null && configs.Count > 0)
                {
                    _selectedConfiguration = configs[0];
                }

                return _selectedConfiguration;
            }
            set
            {
                // LTV runs only on a real change, unlike the CPRT setter.
                if (_selectedConfiguration != value)
                {
                    _selectedConfiguration = value;
                    LTV();
                }
            }
        }

        [BJV("SelectedManufacturingConfigName")]
        public string SelectedManufacturingConfigName
        {
            get
            {
                if (IPRT != null)
                {
                    return IPRT.Name;
                }
                else
                {
                    return "None";
                }
            }
            // Writes the field directly, so LTV is not called; an unknown name leaves null, and
            // the next IPRT read then falls back to the first configuration.
            set
            {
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

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var ex in base.invalidReportableProperties)
                {
                    yield return ex;
                }

                // The configuration selector is reported invalid unless flank data comes from
                // Manufacturing, and QSV is always reported invalid.
                if (CPRT != FlankDataSource.Manufacturing)
                {
                    yield return () => this.SelectedConfiguration;
                }

                yield return () => QSV;
            }
        }

        #endregion
    }
}
