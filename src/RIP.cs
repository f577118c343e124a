using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// A group of safety factor items, such as both flanks of a gear, the gears of a set or the
    /// failure modes of a gear, with the governing item of the group.
    /// </summary>
    public class RIP : List<CIP>
    {
        public void ET(CIP item) => Add(item);

        /// <summary>
        /// The least safe item of the group (see CIP.CompareTo), or null for an empty group.
        /// </summary>
        public CIP FT
        {
            get
            {
                CIP worst = null;
                foreach (CIP item in this)
                    if (worst == null || item.CompareTo(worst) < 0) worst = item;
                return worst;
            }
        }

        /// <summary>
        /// The envelope of the group: the item that governs it, as for FT.
        /// </summary>
        public CIP CT => FT;
    }
}
