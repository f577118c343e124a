using System.Collections.Generic;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Database of design space search (Pareto optimisation) strategies for one kind of design.
    /// </summary>
    [Description("Pareto Optimisation Strategy Database")]
    public abstract class SDN : OGW<ZDN>
    {
        protected SDN()
        {
        }

        protected SDN(SDN other) : base(other)
        {
        }

        /// <summary>Plural name of the designs that the strategies search.</summary>
        public abstract string NYV { get; }

        /// <summary>
        /// Step that extends the base default strategies of a gear set database by the variables
        /// reached through the set and its meshes; no variable beyond the base ones is known for
        /// any set here, so the strategies are passed on in order.
        /// </summary>
        protected IEnumerable<ZDN> VJRT<TSet, TMesh>(IEnumerable<ZDN> objectives, GGL<TSet> gearSet, GGL<TMesh> meshes)
        {
            foreach (ZDN objective in objectives)
            {
                yield return objective;
            }
        }

        /// <summary>
        /// Final step in building the default strategies of a gear set database, after the
        /// variables (VJRT) and rating targets are attached; the strategies are returned in order.
        /// </summary>
        protected IEnumerable<ZDN> HKRT<TSet, TMesh>(IEnumerable<ZDN> objectives, GGL<TSet> gearSet, GGL<TMesh> meshes)
        {
            foreach (ZDN objective in objectives)
            {
                yield return objective;
            }
        }
    }
}
