using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CALLEMEX.NodalAnalysis;

namespace CALLEMEX
{
    /// <summary>
    /// A three-dimensional finite element mesh of a gear: its nodes (AT, numbered from zero in
    /// order), its solid elements and its material.
    /// </summary>
    public sealed class BIN : YIN
    {
        private readonly List<OIN> elements = new List<OIN>();
        private HashSet<ENN> known;
        private NNN knownOf;

        /// <summary>The material of the elements.</summary>
        public GIP PT { get; set; }

        /// <summary>The elements of the mesh.</summary>
        public IReadOnlyList<OIN> KT => elements;

        /// <summary>
        /// Adds an element; its nodes that the mesh does not hold yet join the nodes, numbered on.
        /// </summary>
        public void RT(OIN P)
        {
            Track();
            elements.Add(P);
            foreach (ENN node in P.AT)
                Join(node);
        }

        // Starts (again) from the node set the mesh has now, numbering its nodes in order.
        private void Track()
        {
            if (known != null && ReferenceEquals(knownOf, AT))
                return;
            knownOf = AT;
            known = new HashSet<ENN>();
            foreach (ENN node in AT.Where(node => node != null))
            {
                node.CQWT = known.Count;
                known.Add(node);
            }
            // Nulls hold no place in the numbering.
            AT.RemoveAll(node => node == null);
        }

        private void Join(ENN P)
        {
            if (P != null && known.Add(P))
            {
                P.CQWT = AT.Count;
                AT.Add(P);
            }
        }

        /// <summary>
        /// The bricks of a stack of structured node grids: TT runs through the grids, each grid
        /// by row and column. A trilinear brick spans two neighbouring grids, rows and columns; a
        /// quadratic one spans three (its midside nodes in the middle ones). A brick with a
        /// missing node is left out; the nodes of each run the right way round.
        /// </summary>
        public static List<OIN> HG(List<ENN[,]> P, ElementOrder TT)
        {
            bool quadratic = OIN.IT(TT);
            int span = quadratic ? 2 : 1;
            int count = quadratic ? 20 : 8;
            var result = new List<OIN>();
            for (int layer = 0; layer + span < P.Count; layer += span)
            {
                ENN[,] first = P[layer];
                int rows = P.Skip(layer).Take(span + 1).Min(grid => grid.GetLength(0));
                int columns = P.Skip(layer).Take(span + 1).Min(grid => grid.GetLength(1));
                for (int row = 0; row + span < rows; row += span)
                {
                    for (int column = 0; column + span < columns; column += span)
                    {
                        var nodes = new List<ENN>(count);
                        for (int i = 0; i < count; i++)
                        {
                            // Natural co-ordinate -1, 0 or 1 to the offset in the grid.
                            int x = (OIN.Natural[i, 0] + 1) * span / 2;
                            int y = (OIN.Natural[i, 1] + 1) * span / 2;
                            int z = (OIN.Natural[i, 2] + 1) * span / 2;
                            nodes.Add(P[layer + z][row + y, column + x]);
                        }
                        if (nodes.Any(node => node == null))
                            continue;
                        var element = new OIN(nodes, TT);
                        if (element.ZT() < 0)
                            element = new OIN(Mirrored(nodes), TT);
                        result.Add(element);
                    }
                }
            }
            return result;
        }

        // The same brick with its bottom and top faces swapped, which turns its orientation.
        internal static List<ENN> Mirrored(List<ENN> P)
        {
            var order = P.Count == 20
                ? new[] { 4, 5, 6, 7, 0, 1, 2, 3, 12, 13, 14, 15, 8, 9, 10, 11, 16, 17, 18, 19 }
                : new[] { 4, 5, 6, 7, 0, 1, 2, 3 };
            return order.Select(i => P[i]).ToList();
        }

        /// <summary>
        /// Joins the mesh P to this one: each node of P (of DT alone when given) that lies on a
        /// node of TT is replaced by that node, in P's elements too; P's other nodes and its
        /// elements are added. GT keeps the tags of a replaced node on the node that stays.
        /// </summary>
        public void CT(BIN P, List<ENN> TT, bool GT, List<ENN> DT)
        {
            Track();
            var replaced = new Dictionary<ENN, ENN>();
            if (TT != null)
            {
                foreach (ENN node in (DT ?? P.AT.ToList()).Where(node => node != null))
                {
                    ENN match = TT.FirstOrDefault(other => other != null && Distance(other, node) < 1e-9);
                    if (match != null && !ReferenceEquals(match, node))
                    {
                        replaced[node] = match;
                        if (GT)
                            match.REMG.AddRange(node.REMG.Where(tag => !match.REMG.Contains(tag)));
                    }
                }
            }

            foreach (ENN node in P.AT.Where(node => node != null && !replaced.ContainsKey(node)))
                Join(node);
            foreach (OIN element in P.KT)
            {
                var nodes = element.AT.Select(node => node != null && replaced.TryGetValue(node, out ENN keep) ? keep : node).ToList();
                elements.Add(new OIN(nodes, element.QT));
                foreach (ENN node in nodes)
                    Join(node);
            }
            FGO(P);
        }

        private static double Distance(ENN P, ENN TT)
        {
            double x = P.FAUG.QOA - TT.FAUG.QOA, y = P.FAUG.ROA - TT.FAUG.ROA, z = P.FAUG.IOA - TT.FAUG.IOA;
            return Math.Sqrt(x * x + y * y + z * z);
        }

        /// <summary>Rotates the nodes by P about the axis TT and then moves them by GT.</summary>
        public void OT(double P, EZP TT, EZP GT) => OT(P, ref TT, ref GT);

        /// <summary>
        /// The deck of the mesh: its material (by its number in the deck), its nodes and its
        /// elements, in the deck's length unit.
        /// </summary>
        public string LT(HIN P)
        {
            Track();
            var deck = new StringBuilder();
            deck.AppendLine("/PREP7");
            int material = 1;
            if (PT != null)
            {
                material = P.ZT.IndexOf(PT) + 1;
                if (material == 0)
                {
                    P.ZT.Add(PT);
                    material = P.ZT.Count;
                }
                // Stress in force per squared length unit.
                deck.AppendLine("MP,EX," + material + "," + QEV.RT(PT.ELO * P.IT.Scale * P.IT.Scale));
                deck.AppendLine("MP,PRXY," + material + "," + QEV.RT(PT.DWHT));
            }
            foreach (ENN node in AT)
                deck.Append(node.IJY(P, false));
            deck.AppendLine("MAT," + material);
            foreach (IGrouping<bool, OIN> group in elements.GroupBy(element => element.KT))
            {
                // The element types of FZN.QT: 1 the trilinear brick, 2 the serendipity one.
                deck.AppendLine("TYPE," + (group.Key ? 2 : 1));
                foreach (OIN element in group)
                {
                    IReadOnlyList<ENN> nodes = element.FT;
                    for (int i = 0; i < nodes.Count; i += 8)
                    {
                        deck.Append(i == 0 ? "E" : "EMORE");
                        for (int j = i; j < Math.Min(i + 8, nodes.Count); j++)
                            deck.Append("," + nodes[j].DeckNumber);
                        deck.AppendLine();
                    }
                }
            }
            return deck.ToString();
        }

        /// <summary>
        /// The stiffness of the mesh over the three translations of each node (node by node),
        /// assembled from its elements in its material.
        /// </summary>
        public BOO UT()
        {
            Track();
            if (PT == null)
                throw new InvalidOperationException("The mesh has no material.");
            var stiffness = new BOO(3 * AT.Count);
            foreach (OIN element in elements)
            {
                IReadOnlyList<ENN> nodes = element.FT;
                double[,] local = element.ET(PT.ELO, PT.DWHT);
                for (int i = 0; i < nodes.Count; i++)
                {
                    for (int j = 0; j < nodes.Count; j++)
                    {
                        for (int r = 0; r < 3; r++)
                        {
                            for (int s = 0; s < 3; s++)
                            {
                                // Each symmetric pair of terms is added once, from its upper one.
                                int row = 3 * nodes[i].CQWT + r, column = 3 * nodes[j].CQWT + s;
                                if (row <= column)
                                    stiffness.ET(row, column, local[3 * i + r, 3 * j + s]);
                            }
                        }
                    }
                }
            }
            return stiffness;
        }
    }
}
