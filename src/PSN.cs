using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.CALLEMEXDevTools.Enums;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// The static solver of a plane model (BOO with its mesh and material property sets, two
    /// translations a node): for each load case it holds the nodes it holds, enforces its
    /// constraint equations by a penalty stiffness, loads the nodes with its forces and, where the
    /// case says so, with the forces of its nodal temperatures, solves K u = f, and gives the
    /// case the stresses at the nodes, averaged over the elements that share each node.
    /// </summary>
    public sealed class PSN
    {
        private const int Freedoms = 2;

        private readonly BOO model;
        private readonly RNO options;
        private readonly List<PHO> cases = new List<PHO>();

        public PSN(BOO P, RNO TT)
        {
            model = P ?? throw new ArgumentNullException(nameof(P));
            options = TT ?? new RNO();
            if (model.TC == null || model.FGT == null)
                throw new ArgumentException("The solver needs the model's mesh and material property sets.");
        }

        /// <summary>Adds a load case to be solved.</summary>
        public void AT(PHO P) => cases.Add(P);

        /// <summary>Solves every load case added, giving each its nodal stresses.</summary>
        public void IT(TaskProgress P)
        {
            P = P ?? TaskProgress.NullTaskProgress;
            using (TaskProgress task = P.CreateNewTask("Solving", cases.Count, true, false, false))
            {
                foreach (PHO loadCase in cases)
                {
                    if (task.IsAborting)
                        return;
                    if (!loadCase.KD)
                        throw new InvalidOperationException("A load case is solved only once all its holds, constraints and loads are added.");
                    Solve(loadCase);
                    task.IncrementProgress(1);
                }
            }
        }

        private void Solve(PHO loadCase)
        {
            int size = model.RT;
            int nodeCount = size / Freedoms;

            // The nodal temperatures, where the case strains the material by them.
            double[] temperatures = null;
            if (loadCase.CD)
            {
                temperatures = new double[nodeCount];
                foreach (TTO load in loadCase.BD.SelectMany(set => set.DT).OfType<TTO>())
                    temperatures[load.Node - 1] += load.Value;
            }

            // The model's stiffness with the constraint penalties added, kept apart from the model.
            var stiffness = new BOO(size);
            double largest = 0;
            for (int i = 0; i < size; i++)
            {
                foreach (KeyValuePair<int, double> term in model.QT(i))
                {
                    stiffness.ET(i, term.Key, term.Value);
                    if (term.Key == i)
                        largest = Math.Max(largest, Math.Abs(term.Value));
                }
            }

            var loads = new double[size];
            double penalty = options.PenaltyFactor * (largest > 0 ? largest : 1.0);
            foreach (KHO constraint in loadCase.GD)
            {
                int[] rows = new int[constraint.Nodes.Length];
                double[] coefficients = (double[])constraint.Coefficients.Clone();
                double norm = Math.Sqrt(coefficients.Sum(c => c * c));
                if (norm == 0)
                    continue;
                for (int i = 0; i < rows.Length; i++)
                {
                    rows[i] = Freedom(constraint.Nodes[i], constraint.Freedoms[i]);
                    coefficients[i] /= norm;
                }
                // Penalty α cᵀc on the stiffness and α c q on the loads, for c·u = q.
                double constant = constraint.Constant / norm;
                for (int i = 0; i < rows.Length; i++)
                {
                    loads[rows[i]] += penalty * coefficients[i] * constant;
                    for (int j = 0; j < rows.Length; j++)
                    {
                        if (rows[i] < rows[j] || (rows[i] == rows[j] && i <= j))
                            stiffness.ET(rows[i], rows[j], penalty * coefficients[i] * coefficients[j] * (rows[i] == rows[j] && i != j ? 2 : 1));
                    }
                }
            }

            foreach (HTO load in loadCase.BD.SelectMany(set => set.DT))
            {
                if (load is SHO force)
                {
                    loads[Freedom(force.Node, DegreeOfFreedomType.Tx)] += force.Force.QOA;
                    loads[Freedom(force.Node, DegreeOfFreedomType.Ty)] += force.Force.ROA;
                }
            }

            if (temperatures != null)
            {
                foreach (ONO element in model.TC.VE)
                {
                    POO material = model.FGT.get_DUT(element.ZT);
                    if (material.XTT == 0)
                        continue;
                    double[] forces = QON.CT(X(element), Y(element), material.ELO, material.DWHT, material.XTT, element.AG.Select(node => temperatures[node.JT - 1]).ToList());
                    for (int i = 0; i < element.AG.Count; i++)
                    {
                        loads[Freedoms * (element.AG[i].JT - 1)] += forces[2 * i];
                        loads[Freedoms * (element.AG[i].JT - 1) + 1] += forces[2 * i + 1];
                    }
                }
            }

            // Held nodes: their freedoms are kept out of the solve, at their displacements.
            var held = new bool[size];
            var heldDisplacements = new double[size];
            foreach (RHO hold in loadCase.ED)
            {
                for (int d = 0; d < Freedoms; d++)
                {
                    int row = Freedoms * (hold.Node - 1) + d;
                    held[row] = true;
                    heldDisplacements[row] = hold.Displacement == null || hold.Displacement.Length <= d ? 0.0 : hold.Displacement[d];
                }
            }
            if (heldDisplacements.Any(value => value != 0))
            {
                double[] reaction = stiffness.FT(heldDisplacements);
                for (int i = 0; i < size; i++)
                    loads[i] -= reaction[i];
            }

            double[] displacements;
            using (EPO solver = EPO.FM())
            {
                solver.XT(stiffness, held);
                displacements = solver.RT(loads);
            }
            for (int i = 0; i < size; i++)
            {
                if (held[i])
                    displacements[i] = heldDisplacements[i];
            }

            loadCase.TD[ResultsType.Stress] = new List<AVO> { Stresses(displacements, temperatures, nodeCount) };
        }

        /// <summary>The stresses at the nodes, each averaged over the elements that share it.</summary>
        private AVO Stresses(double[] displacements, double[] temperatures, int nodeCount)
        {
            var sums = new double[nodeCount][];
            var counts = new int[nodeCount];
            foreach (ONO element in model.TC.VE)
            {
                POO material = model.FGT.get_DUT(element.ZT);
                var local = new double[Freedoms * element.AG.Count];
                for (int i = 0; i < element.AG.Count; i++)
                {
                    local[2 * i] = displacements[Freedoms * (element.AG[i].JT - 1)];
                    local[2 * i + 1] = displacements[Freedoms * (element.AG[i].JT - 1) + 1];
                }
                List<double> nodeTemperatures = temperatures == null ? null : element.AG.Select(node => temperatures[node.JT - 1]).ToList();
                for (int i = 0; i < element.AG.Count; i++)
                {
                    double[] stress = QON.ST(X(element), Y(element), i, local, material.ELO, material.DWHT, material.XTT, nodeTemperatures);
                    int node = element.AG[i].JT - 1;
                    if (sums[node] == null)
                        sums[node] = new double[stress.Length];
                    for (int c = 0; c < stress.Length; c++)
                        sums[node][c] += stress[c];
                    counts[node]++;
                }
            }
            AVO result = AVO.OJT(nodeCount, DataType.Static);
            result.PM = model.PM;
            for (int node = 0; node < nodeCount; node++)
            {
                if (counts[node] == 0)
                    continue;
                result.KQT(node + 1, sums[node].Select(value => value / counts[node]).ToArray());
            }
            return result;
        }

        private static List<double> X(ONO P) => P.AG.Select(node => node.ET.QOA).ToList();

        private static List<double> Y(ONO P) => P.AG.Select(node => node.ET.ROA).ToList();

        /// <summary>The row of the freedom TT of node P (counted from one); a plane model has x and y.</summary>
        private static int Freedom(int P, DegreeOfFreedomType TT)
        {
            if (TT != DegreeOfFreedomType.Tx && TT != DegreeOfFreedomType.Ty)
                throw new ArgumentException("A plane model has the translations x and y only.");
            return Freedoms * (P - 1) + (TT == DegreeOfFreedomType.Tx ? 0 : 1);
        }
    }
}
