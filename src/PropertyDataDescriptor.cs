namespace CALLEMEX
{
    // Names the property of result rows whose values make a series.
    public sealed class PropertyDataDescriptor
    {
        public PropertyDataDescriptor(string propertyName)
        {
            PropertyName = propertyName;
        }

        public string PropertyName { get; }
    }
}
