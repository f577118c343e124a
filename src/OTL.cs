using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// A path by property labels whose values are compound (e.g. lists) and are turned into the
    /// numbers to plot by its converter.
    /// </summary>
    public class OTL : WTL
    {
        public OTL(Func<object, object> converter, object root, IEnumerable<string> indices, object options)
            : base(root, indices, null, options as UGL, false, null, converter)
        {
            MFRG = converter;
        }

        // Turns a compound value into the number to plot.
        public Func<object, object> MFRG { get; }

        public override bool NIY => true;

        public override ATL RPY(object root, bool keepTitle) => new OTL(MFRG, root, GPY, QIY);
    }
}
