using System.Collections.Generic;
using System.Linq;
using CALLEMEX.NodalAnalysis;

namespace CALLEMEX
{
    // A two-dimensional finite element mesh of a gear section.
    public sealed class HPN : YIN
    {
        // The nodes from P to TT in GT equal steps; the ends are P and TT themselves. For quadratic
        // elements the odd nodes are midside nodes.
        public static NNN HU(ENN P, ENN TT, int GT, ElementOrder DT)
        {
            bool quadratic = DT == ElementOrder.Quadratic || DT == ElementOrder.SecondOrder || DT == ElementOrder.Quad;
            NNN nodes = new NNN { P };
            for (int i = 1; i < GT; i++)
            {
                double f = i / (double)GT;
                QZP point = new QZP(
                    P.FAUG.QOA + f * (TT.FAUG.QOA - P.FAUG.QOA),
                    P.FAUG.ROA + f * (TT.FAUG.ROA - P.FAUG.ROA),
                    P.FAUG.IOA + f * (TT.FAUG.IOA - P.FAUG.IOA));
                nodes.Add(new ENN(ref point) { QEMG = quadratic && i % 2 != 0 });
            }
            nodes.Add(TT);
            return nodes;
        }

        // A copy of the mesh rotated by P about the axis TT.
        public HPN WD(double P, EZP TT)
        {
            HPN copy = new HPN { Name = Name };
            foreach (ENN node in AT)
                copy.AT.Add(node == null ? null : new ENN(node));
            copy.AT.AG(P, ref TT);
            return copy;
        }

        // Joins the mesh P to this one. Each node of P that lies on a node of TT (of this mesh) is
        // replaced by that node; with DT given, the nodes of TT are matched to the nodes of DT only.
        public void CT(HPN P, List<ENN> TT, bool GT, List<ENN> DT)
        {
            List<ENN> candidates = DT ?? P.AT.Where(node => node != null).ToList();
            var replaced = new Dictionary<ENN, ENN>();
            if (TT != null)
            {
                foreach (ENN node in candidates)
                {
                    ENN match = TT.FirstOrDefault(other => other != null && JZP.YT(new QZP(
                        other.FAUG.QOA - node.FAUG.QOA, other.FAUG.ROA - node.FAUG.ROA, other.FAUG.IOA - node.FAUG.IOA)) < 1e-9);
                    if (match != null)
                        replaced[node] = match;
                }
            }
            foreach (ENN node in P.AT.Where(node => node != null))
            {
                if (replaced.TryGetValue(node, out ENN keep))
                {
                    keep.CEMG.AddRange(node.CEMG.Where(x => x != null && !keep.CEMG.Contains(x)));
                    keep.REMG.AddRange(node.REMG.Where(x => !keep.REMG.Contains(x)));
                }
                else if (!AT.Contains(node))
                {
                    node.CQWT = AT.Count;
                    AT.Add(node);
                }
            }
            FGO(P);
        }
    }
}
