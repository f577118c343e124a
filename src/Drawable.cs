/*
 * A concrete VYM, created empty or around content, with a fit-to-view flag passed on.
 */
namespace CALLEMEX
{
    public class Drawable : VYM
    {
        public Drawable() { }

        public Drawable(object content, bool fitToView = false) : base(content, fitToView) { }
    }
}
