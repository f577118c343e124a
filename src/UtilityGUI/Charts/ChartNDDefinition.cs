namespace CALLEMEX.UtilityGUI.Charts
{
    // What every chart shows, whatever its number of dimensions: name, header, X and Y axes and legend.
    public abstract class ChartNDDefinition
    {
        protected ChartNDDefinition(string name)
        {
            Name = name;
            Header = name;
        }

        public string Name { get; }
        public string Header { get; set; }
        public ChartAxisDefinition XAxis { get; } = new ChartAxisDefinition("");
        public ChartAxisDefinition YAxis { get; } = new ChartAxisDefinition("");
        public ChartLegendDefinition ChartLegendDefinition { get; set; } = new ChartLegendDefinition();
    }
}
