/*
 * Builds a report table that, for each selected cylindrical gear design, outputs the base table
 * HTML followed by a block of micro geometry tolerance charts, tolerance reports, or both. The
 * user picks profile and lead chart kinds through property-grid collection editors. These lists
 * are saved as XML child elements holding each enum value's name, and restored by parsing those
 * names. HtmlFor draws each chosen chart onto one shared static chart control, set up in the
 * static constructor, and then renders that control to an image sized ChartWidth by ChartHeight.
 * ItemDetailType decides whether charts, reports, or both are emitted per chart kind.
 */
namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.UtilityGUI.Charts;
    using CALLEMEX.Utility.Report;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Linq;
    using System.Xml;

    [Description("Cylindrical Gear Table With M G Charts")]
    public class CylindricalGearTableWithMGCharts : CustomTable
    {
        /// <summary>
        /// Stays null until the ProfileToleranceCharts getter first runs and creates an empty list.
        /// </summary>
        [SerializedName("ProfileToleranceCharts")]
        private List<MicroGeometryProfileToleranceCharts> _profileToleranceCharts;

        [SerializedName("LeadToleranceCharts")]
        private List<MicroGeometryLeadToleranceCharts> _leadToleranceCharts;

        [SerializedName("ItemDetailType")]
        private CylindricalGearTableMGItemDetail _itemDetailType;

        /// <summary>
        /// Default width of 500, passed with ChartHeight to OffScreenChartRenderer.AsHtml for every
        /// chart image.
        /// </summary>
        [SerializedName("ChartWidth")]
        private int _chartWidth = 500;

        [SerializedName("ChartHeight")]
        private int _chartHeight = 500;

        /// <summary>
        /// Runs once per process, before the type is first used, and prepares the chart control
        /// returned for ToleranceChartName so HtmlFor only has to add series to it.
        /// </summary>
        static CylindricalGearTableWithMGCharts()
        {
            CylindricalGear.SetUpToleranceChart(ToleranceMChart);
            ToleranceMChart.ClearBackground();
        }

        public CylindricalGearTableWithMGCharts(string itemTypeName, IReport customReport) : base(itemTypeName, customReport) { }

        public override void AddExtraXmlTo(XmlElement newElement, TaskProgress progress, bool forComparison = false, bool isAutoSave = false)
        {
            base.AddExtraXmlTo(newElement, progress, false, false);

            // micro geometry save
            var profileElement = newElement.CreateChild($"ProfileToleranceCharts");
            foreach (var chart in this.ProfileToleranceCharts)
            {
                var entry = profileElement.CreateChild($"Chart");
                // Stores the enum member's name, which ReadAdditionalXml turns back into a value
                // with Enum.Parse, so renaming an enum member stops older saved entries from
                // loading.
                entry.WriteAttribute("Type", chart.ToString());
            }

            var leadElement = newElement.CreateChild($"LeadToleranceCharts");
            foreach (var chart in this.LeadToleranceCharts)
            {
                var entry = leadElement.CreateChild($"Chart");
                entry.WriteAttribute("Type", chart.ToString());
            }
        }

        public override void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            base.ReadAdditionalXml(element, progress);
            // Parsed values are appended to the current lists rather than replacing them. An
            // unrecognised Type name makes Enum.Parse throw ArgumentException.
            foreach (XmlElement entry in element["ProfileToleranceCharts"])
            {
                this.ProfileToleranceCharts.Add((MicroGeometryProfileToleranceCharts)System.Enum.Parse(typeof(MicroGeometryProfileToleranceCharts), entry.ReadAttribute<string>("Type")));
            }
            foreach (XmlElement entry in element["LeadToleranceCharts"])
            {
                this.LeadToleranceCharts.Add((MicroGeometryLeadToleranceCharts)System.Enum.Parse(typeof(MicroGeometryLeadToleranceCharts), entry.ReadAttribute<string>("Type")));
            }
        }

        public int ChartHeight
        {
            get { return _chartHeight; }
            set { _chartHeight = value; }
        }

        public int ChartWidth
        {
            get { return _chartWidth; }
            set { _chartWidth = value; }
        }

        /// <summary>
        /// The getter never returns null: if the setter is given null, the next read replaces it
        /// with a new empty list.
        /// </summary>
        public List<MicroGeometryProfileToleranceCharts> ProfileToleranceCharts
        {
            get
            {
                if (_profileToleranceCharts == null)
                {
                    _profileToleranceCharts = new List<MicroGeometryProfileToleranceCharts>();
                }
                return _profileToleranceCharts;
            }
            set { _profileToleranceCharts = value; }
        }

        /// <summary>
        /// Exposes the profile list to the property grid through MGCustomCollectionEditor. The
        /// getter builds a new wrapper on every read.
        /// </summary>
        [Editor(typeof(MGCustomCollectionEditor<MicroGeometryProfileToleranceCharts>), typeof(UITypeEditor))]
        public CustomEditableCollection ProfileToleranceChartsForPropertyGrid
        {
            get { return new CustomEditableCollection(ProfileToleranceCharts, "Edit Charts"); }
            // The cast throws InvalidCastException if the edited collection's UnderlyingList is
            // not a list of profile chart values.
            set { ProfileToleranceCharts = (List<MicroGeometryProfileToleranceCharts>)value.UnderlyingList; }
        }

        [Editor(typeof(MGCustomCollectionEditor<MicroGeometryLeadToleranceCharts>), typeof(UITypeEditor))]
        public CustomEditableCollection LeadToleranceChartsForPropertyGrid
        {
            get { return new CustomEditableCollection(LeadToleranceCharts, "Edit Charts"); }
            set { LeadToleranceCharts = (List<MicroGeometryLeadToleranceCharts>)value.UnderlyingList; }
        }

        public List<MicroGeometryLeadToleranceCharts> LeadToleranceCharts
        {
            get
            {
                if (_leadToleranceCharts == null)
                {
                    _leadToleranceCharts = new List<MicroGeometryLeadToleranceCharts>();
                }
                return _leadToleranceCharts;
            }
            set { _leadToleranceCharts = value; }
        }

        public CylindricalGearTableMGItemDetail ItemDetailType
        {
            get { return _itemDetailType; }
            set { _itemDetailType = value; }
        }

        public static string ToleranceChartName
        {
            get
            {
                return "Cylindrical Gear Micro Geometry Tolerance Charts";
            }
        }
        /// <summary>
        /// Each read asks OffScreenChartRenderer for the control registered under
        /// ToleranceChartName, the same name HtmlFor later renders from.
        /// </summary>
        public static MathChartBaseControl ToleranceMChart
        {
            get
            {
                return OffScreenChartRenderer.MathChartControl(ToleranceChartName, false, false);
            }
        }

        public override HtmlNode HtmlFor(TableReporter reporter, IHtmlNode parentNode, TaskProgress token)
        {
            var node = new HtmlNode(((IReportItem)this).DocumentManager);
            // Designs are looked up directly first; only when none are found is the selection
            // searched for report items, which are then mapped to their designs.
            var designs = base.DesignSelection.GetSelection();

            var validDesigns = designs.GetItemsOfType<ICylindricalGearDesign>(reporter);

            var validReportsDesigns = new List<(string designName, ICylindricalGearReportItem report)>();
            if (!validDesigns.IsAny())
            {
                validReportsDesigns = designs.GetItemsOfType<ICylindricalGearReportItem>(reporter);
                if (validReportsDesigns.IsAny())
                {
                    // Keeps each report's name and design in the same order as
                    // validReportsDesigns, so index i in the loop below refers to the same entry
                    // in both lists.
                    validDesigns = validReportsDesigns.Select(x => (x.designName, x.report.Design)).ToList();
                }
            }

            if (!validDesigns.IsAny()) return node; // no designs to add
            for (int i = 0; i < validDesigns.Count; i++)
            {
                var design = validDesigns[i].Item2;
                var report = (ICylindricalGearReportItem)null;
                // validReportsDesigns is only non-empty on the fallback path, so on the
                // direct-design path report stays null and the design itself is rendered.
                if (validReportsDesigns.IsAny())
                {
                    report = validReportsDesigns[i].report;
                }
                node.AddChild(report != null ? base.HtmlFor(report, parentNode, token) : base.HtmlFor(design, parentNode, token));
                var gearNode = design.Gear;
                var headingNode = new HtmlTable();
                headingNode.AddText(gearNode.Name);
                node.AddChild(new HtmlNode(gearNode.Name, headingNode));

                var chartNode = new HtmlBlock();
                // The chart block sits in one cell spanning the heading table's columns, with at
                // least one. For example, zero columns gives a span of 1, and three columns gives
                // 3.
                headingNode.AddRow(new TableCell(chartNode, System.Math.Max(1, headingNode.ColumnCount), 1));
                // Each profile chart kind adds its own chart image and/or report in list order. An
                // empty list adds nothing to chartNode.
                foreach (var profile in ProfileToleranceCharts)
                {
                    // Any detail type other than Report draws a chart. Any type other than Chart
                    // adds a report, so a value that is neither does both.
                    if (ItemDetailType != CylindricalGearTableMGItemDetail.Report)
                    {
                        // The chart must be drawn onto the shared control before a renderer for
                        // the same name captures it; otherwise the image would show whatever was
                        // drawn last.
                        gearNode.AddToleranceChartToNode(ToleranceMChart, profile);
                        var img = new OffScreenChartRenderer(ToleranceChartName).AsHtml(ChartWidth, ChartHeight, false);
                        chartNode.AddChild(img);
                        chartNode.AddChild(new BlankRow());
                        chartNode.AddChild(new BlankRow());
                    }
                    if (ItemDetailType != CylindricalGearTableMGItemDetail.Chart)
                    {
                        var profileReportItem = gearNode.ExportToleranceReport(profile, $"Profile Report");
                        // The exported report item is rendered against the gear with a null
                        // progress, so the caller's token does not track this part.
                        chartNode.AddChild(((IReportItem)profileReportItem).HtmlFor(gearNode, parentNode, TaskProgress.NullTaskProgress));
                    }
                    // This spacing is added after every chart kind whatever the detail type, which
                    // separates consecutive entries.
                    chartNode.AddChild(new BlankRow());
                    chartNode.AddChild(new VerticalSpace(50));
                    chartNode.AddChild(new BlankRow());
                }

                // Follows the same chart, report and spacing steps as the profile loop, using the
                // lead chart kinds, and is appended after all profile entries in the same block.
                foreach (var profile in LeadToleranceCharts)
                {
                    if (ItemDetailType != CylindricalGearTableMGItemDetail.Report)
                    {
                        gearNode.AddToleranceChartToNode(ToleranceMChart, profile);
                        var img = new OffScreenChartRenderer(ToleranceChartName).AsHtml(ChartWidth, ChartHeight, false);
                        chartNode.AddChild(img);
                        chartNode.AddChild(new BlankRow());
                        chartNode.AddChild(new BlankRow());
                    }
                    if (ItemDetailType != CylindricalGearTableMGItemDetail.Chart)
                    {
                        var profileReportItem = gearNode.ExportToleranceReport(profile, $"Profile Report");
                        chartNode.AddChild(((IReportItem)profileReportItem).HtmlFor(gearNode, parentNode, TaskProgress.NullTaskProgress));
                    }
                    chartNode.AddChild(new BlankRow());
                    chartNode.AddChild(new VerticalSpace(50));
                    chartNode.AddChild(new BlankRow());
                }
            }
            return node;
        }
    }
}
