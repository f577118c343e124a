using System;
using System.Linq;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.NodalAnalysis;

namespace CALLEMEX
{
    /// <summary>
    /// A reduction (static condensation) of an FE model's stiffness onto its active nodes, with
    /// its grounded nodes held: K* = Kaa - Kai Kii^-1 Kia, i the nodes that are neither.
    /// </summary>
    public sealed class VNN
    {
        private readonly int[] grounded;
        private readonly int[] active;

        /// <summary>The reduction of the nodes P held (grounded) onto the nodes TT, by node number.</summary>
        public VNN(int[] P, int[] TT)
        {
            grounded = P;
            active = TT;
        }

        /// <summary>The reduced stiffness over the active nodes, in their order; set by DT.</summary>
        public NodalMatrix UT { get; private set; }

        /// <summary>
        /// Reduces the stiffness P (a handle on a shared matrix, with a solver of its own) onto the first TT freedoms
        /// (the translations) of each active node; the other freedoms stay zero.
        /// </summary>
        public void DT(BOO P, int TT, TaskProgress GT)
        {
            const int freedoms = 3;
            int kept = Math.Min(TT, freedoms);
            var held = new bool[P.RT];
            foreach (int node in grounded.Concat(active))
            {
                for (int r = 0; r < freedoms; r++)
                    held[freedoms * node + r] = true;
            }
            var isGrounded = new bool[P.RT];
            foreach (int node in grounded)
            {
                for (int r = 0; r < freedoms; r++)
                    isGrounded[freedoms * node + r] = true;
            }

            EPO solver = P.KT ?? EPO.FM();
            try
            {
                solver.XT(P, held);
                var reduced = new NodalMatrix(active.Length);
                for (int a = 0; a < active.Length; a++)
                {
                    for (int r = 0; r < kept; r++)
                    {
                        if (GT.IsAborting)
                            return;
                        int column = freedoms * active[a] + r;
                        // A node that is grounded too keeps no stiffness.
                        if (isGrounded[column])
                            continue;
                        // x = Kii^-1 Kij over the inner freedoms, then K*[b, j] = Kbj - Kbi x.
                        var load = new double[P.RT];
                        foreach (var term in P.BT(column))
                        {
                            if (!held[term.Key])
                                load[term.Key] = term.Value;
                        }
                        double[] inner = solver.RT(load);
                        for (int b = 0; b < active.Length; b++)
                        {
                            for (int s = 0; s < kept; s++)
                            {
                                int row = freedoms * active[b] + s;
                                if (isGrounded[row])
                                    continue;
                                double value = P[row, column];
                                foreach (var term in P.BT(row))
                                {
                                    if (!held[term.Key])
                                        value -= term.Value * inner[term.Key];
                                }
                                reduced[b, a, s, r] = value;
                            }
                        }
                    }
                }
                UT = reduced;
                GT.IncrementProgress(1);
            }
            finally
            {
                if (P.KT == null)
                    solver.Dispose();
            }
        }
    }
}
