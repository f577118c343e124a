/*
 * Builds a tree of drawable nodes, each owning a Composite whose elements are what it shows. A WYM
 * as content contributes its CU, an Element contributes itself, and any other content adds nothing
 * but is still kept.
 */
using System.Collections.Generic;
using Prodige.Drawing;

namespace CALLEMEX
{
    // Something that can be shown as a drawing: its content and the composite that holds it.
    public class VYM : FZV
    {
        public VYM()
        {
        }

        public VYM(object content, bool fitToView = false)
        {
            Content = content;
            FitToView = fitToView;
            if (content is WYM drawn)
                NAIT(drawn.CU);
            else if (content is Element element)
                NAIT(element);
        }

        public object Content { get; }
        public bool FitToView { get; }
        public List<VYM> Children { get; } = new List<VYM>();
        public Composite TAIT { get; } = new Composite();
        public IEnumerable<Element> TIIT => TAIT.Elements;

        public void FGO(VYM child)
        {
            Children.Add(child);
            // Both lists grow together; adding to TAIT directly would draw a child that Children
            // does not list.
            TAIT.Elements.Add(child.TAIT);
        }

        public void NAIT(Element element) => TAIT.Elements.Add(element);

        public void ZAIT(Element label) => TAIT.Elements.Add(label);
    }
}
