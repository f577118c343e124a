using System.ComponentModel;

namespace CALLEMEX
{
    // Where the reference mark of a basic rack sits: on the middle of a tooth or of a space.
    public enum ReferenceMark
    {
        [Description("Tooth")]
        Tooth,

        [Description("Space")]
        Space
    }
}
