using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // The options of how a drawing is viewed, reported and edited as properties.
    public abstract class HasDrawingViewOptions : DynamicReportableProperty
    {
    }
}
