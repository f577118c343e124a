using System.Drawing;

namespace CALLEMEX
{
    public static class HJV
    {
        /// <summary>
        /// The drawing offset of the given width and height.
        /// </summary>
        public static SizeF ET(float width, float height) => new SizeF(width, height);
    }
}
