using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// A load case of a solver's model: nodes held at a displacement, constraint equations and
    /// nodal loads (forces, and temperatures where CD is set); KD marks it complete, ready to be
    /// solved. The solver puts its results in it (FHO).
    /// </summary>
    public sealed class PHO : FHO
    {
        private readonly List<RHO> held = new List<RHO>();
        private readonly List<KHO> constraints = new List<KHO>();
        private readonly List<UHO> loads = new List<UHO>();

        /// <summary>Holds a node at a displacement.</summary>
        public void AD(RHO P)
        {
            lock (held)
                held.Add(P);
        }

        /// <summary>Adds a constraint equation.</summary>
        public void PD(KHO P)
        {
            lock (constraints)
                constraints.Add(P);
        }

        /// <summary>Adds a set of nodal loads.</summary>
        public void OD(UHO P)
        {
            lock (loads)
                loads.Add(P);
        }

        public IReadOnlyList<RHO> ED => held;

        public IReadOnlyList<KHO> GD => constraints;

        public IReadOnlyList<UHO> BD => loads;

        /// <summary>Whether the nodal temperatures (TTO) of the loads strain the material.</summary>
        public bool CD { get; set; }

        /// <summary>Whether all the case's holds, constraints and loads have been added.</summary>
        public bool KD { get; set; }
    }
}
