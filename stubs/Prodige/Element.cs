// Stand-in for Prodige.Drawing.Element of the Prodige 2D drawing library: a drawing element with a stroke.
using Prodige.Drawing.Styles;

namespace Prodige.Drawing
{
    public abstract class Element
    {
        public Stroke Stroke { get; set; }
    }
}
