namespace CALLEMEX
{
    // Imported KIMoS/GEMS data (KimosXmlData): the imported cutter: its number of blade groups (0 for a face milling cutter).
    public sealed class KimosCutterData
    {
        public int NumberOfBladeGroups { get; set; }
    }
}
