namespace CALLEMEX
{
    /// <summary>
    /// A conical set design imported from a KIMoS or GEMS XML file: the file, its header and the
    /// set's geometry.
    /// </summary>
    public class ImportedConicalDesign
    {
        // The imported file's name.
        public string MT { get; set; }

        public ImportedConicalDesignHeader QT { get; set; } = new ImportedConicalDesignHeader();

        public ImportedConicalSetGeometry RT { get; set; } = new ImportedConicalSetGeometry();
    }
}
