using System.Collections.Generic;
using System.Linq;
using Prodige.Drawing;

namespace CALLEMEX
{
    // A group of drawing elements.
    public class TBM : WYM
    {
        public List<WYM> Elements { get; } = new List<WYM>();

        public void EM(WYM element) => Elements.Add(element);

        public Group CU
        {
            get
            {
                var group = new Group();
                group.Elements.AddRange(Elements.OfType<TBM>().Select(e => (Element)e.CU));
                return group;
            }
        }
    }
}
