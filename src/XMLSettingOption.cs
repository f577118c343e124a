namespace CALLEMEX
{
    /// <summary>
    /// The names of the settings an XML input may turn on (see XMLSettings).
    /// </summary>
    public static class XMLSettingOption
    {
        // Lengths are read and shown in inches only when the XML itself uses inches.
        public const string LENGTH_IN_INCHES_ONLY_IF_XML_USES_INCHES = "LengthInInchesOnlyIfXmlUsesInches";

        // The manufacturing modes and tolerances of tools are shown, not edited.
        public const string READ_ONLY_MANUFACTURING_MODES = "ReadOnlyManufacturingModes";
    }
}
