using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    public static class ZJG
    {
        /// <summary>
        /// Gets the possible failure modes for a collection of loaded gear stages.
        /// </summary>
        /// <param name="stages">The stages.</param>
        /// <returns>List{Materials.FailureModes}.</returns>
        public static List<Materials.FailureModes> P(this BJG stages)
        {
            var modes = new List<Materials.FailureModes>();

            foreach (ZQG stg in stages)
            {
                // Union drops duplicates and keeps first-seen order, so a mode shared by several
                // stages appears once. No stages gives an empty list.
                modes = new List<Materials.FailureModes>(modes.Union(stg.IHV));
            }

            return modes;
        }
    }
}
