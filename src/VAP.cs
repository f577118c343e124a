using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// A material type classified by ISO 6336-5:2003.
    /// </summary>
    public sealed class VAP : NAP
    {
        private VAP()
        {
        }

        /// <summary>
        /// The ISO 6336-5:2003 material types.
        /// </summary>
        public static IEnumerable<NAP> FD { get; } = UHG(() => new VAP());

        /// <summary>
        /// The ISO 6336-5:2003 type named <paramref name="P"/>; the custom material type for a
        /// name the set doesn't hold.
        /// </summary>
        public static new NAP TG(string P)
        {
            return FD.FirstOrDefault(t => t.JD == P) ?? FD.First(t => t.JD == CHG);
        }

        /// <summary>
        /// The first ISO 6336-5:2003 type of the class <paramref name="P"/>, or null if none is.
        /// </summary>
        public static NAP AD(ISOMaterialClasses P)
        {
            return FD.FirstOrDefault(t => t.ZG(P));
        }

        /// <summary>
        /// The reference steel type of the 2003 set.
        /// </summary>
        public static new NAP RG => TG(FHG);
    }
}
