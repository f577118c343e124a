using System.Drawing.Design;

namespace CALLEMEX
{
    /// <summary>
    /// The property editor of the CAGE launcher: the Gleason CAGE program it would open is not
    /// here, so it edits as a plain value.
    /// </summary>
    public sealed class GleasonCAGEUITypeEditor : UITypeEditor
    {
    }
}
