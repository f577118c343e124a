// Stand-in for Prodige.Drawing.Composite of the Prodige 2D drawing library: an element made of other elements.
using System.Collections.Generic;

namespace Prodige.Drawing
{
    public class Composite : Element
    {
        public List<Element> Elements { get; } = new List<Element>();
    }
}
