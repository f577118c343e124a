namespace CALLEMEX
{
    /// <summary>
    /// A bar of a Pareto optimiser chart: the property it shows and the command that removes it.
    /// </summary>
    public abstract class VGN : HDV
    {
        public abstract ATL KBV { get; set; }

        public abstract FOV CBV { get; }
    }
}
