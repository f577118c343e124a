using System;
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

        private readonly List<OIN> elements = new List<OIN>();

        // The plane elements of the mesh: corners first, then any midside nodes.
        public IReadOnlyList<OIN> KT => elements;

        // Adds a plane element, and those of its nodes the mesh does not hold yet; a node that lies
        // on a node of the mesh is that node (with its tags), so elements built side by side join.
        public void ET(OIN P)
        {
            elements.Add(P);
            for (int i = 0; i < P.AT.Count; i++)
            {
                ENN node = P.AT[i];
                if (node == null || AT.Contains(node))
                    continue;
                ENN held = AT.FirstOrDefault(other => other != null && JZP.YT(new QZP(
                    other.FAUG.QOA - node.FAUG.QOA, other.FAUG.ROA - node.FAUG.ROA, other.FAUG.IOA - node.FAUG.IOA)) < 1e-9);
                if (held != null)
                {
                    held.REMG.AddRange(node.REMG.Where(x => !held.REMG.Contains(x)));
                    P.AT[i] = held;
                    continue;
                }
                node.CQWT = AT.Count;
                AT.Add(node);
            }
        }

        // A new node on the arc about the axis from P to TT, at the fraction GT of the way: its
        // angle and radius are interpolated, its axial position too.
        public static ENN BD(ENN P, ENN TT, double GT)
        {
            double radius1 = Math.Sqrt(P.FAUG.QOA * P.FAUG.QOA + P.FAUG.ROA * P.FAUG.ROA);
            double radius2 = Math.Sqrt(TT.FAUG.QOA * TT.FAUG.QOA + TT.FAUG.ROA * TT.FAUG.ROA);
            double angle1 = Math.Atan2(P.FAUG.ROA, P.FAUG.QOA);
            double turn = Math.Atan2(TT.FAUG.ROA, TT.FAUG.QOA) - angle1;
            // The shorter way round.
            if (turn > Math.PI) turn -= 2 * Math.PI;
            if (turn < -Math.PI) turn += 2 * Math.PI;
            double radius = radius1 + GT * (radius2 - radius1), angle = angle1 + GT * turn;
            QZP point = new QZP(radius * Math.Cos(angle), radius * Math.Sin(angle), P.FAUG.IOA + GT * (TT.FAUG.IOA - P.FAUG.IOA));
            return new ENN(ref point);
        }

        // A new node on the straight line from P to TT, at the fraction GT of the way.
        public static ENN ZD(ENN P, ENN TT, double GT)
        {
            QZP point = new QZP(
                P.FAUG.QOA + GT * (TT.FAUG.QOA - P.FAUG.QOA),
                P.FAUG.ROA + GT * (TT.FAUG.ROA - P.FAUG.ROA),
                P.FAUG.IOA + GT * (TT.FAUG.IOA - P.FAUG.IOA));
            return new ENN(ref point);
        }

        // The solid mesh swept from this plane mesh along the direction TT over the length GT in P
        // equal element layers, turning by CT in all about the axis DT as it goes (a helix).
        public BIN PD(int P, EZP TT, double GT, EZP DT, double CT) =>
            PD(TT, Enumerable.Range(0, P + 1).Select(i => GT * i / P).ToList(), DT, CT);

        // The solid mesh swept from this plane mesh along the direction P, with its element layer
        // boundaries at the distances TT, turning about the axis GT evenly with the distance, by
        // DT in all from the first distance to the last (a helix). A
        // mesh with midside nodes gets a mid layer in each element layer, whose nodes stand
        // under the corner nodes alone. Each plane node lists its nodes along the sweep (CEMG, a
        // null where a mid layer has none); the mesh's nodes are numbered in layer order.
        public BIN PD(EZP P, IList<double> TT, EZP GT, double DT)
        {
            bool midLayers = AT.Any(node => node != null && node.QEMG);
            var distances = new List<double>();
            for (int i = 0; i < TT.Count; i++)
            {
                if (midLayers && i > 0)
                    distances.Add((TT[i - 1] + TT[i]) / 2);
                distances.Add(TT[i]);
            }

            double length = Math.Sqrt(P.QOA * P.QOA + P.ROA * P.ROA + P.IOA * P.IOA);
            double span = TT[TT.Count - 1] - TT[0];
            var mesh = new BIN();
            var nodes = new NNN();
            foreach (ENN node in AT.Where(node => node != null))
                node.CEMG.Clear();
            for (int layer = 0; layer < distances.Count; layer++)
            {
                bool mid = midLayers && layer % 2 == 1;
                double distance = distances[layer];
                EZP shift = new EZP(P.QOA / length * distance, P.ROA / length * distance, P.IOA / length * distance);
                foreach (ENN node in AT.Where(node => node != null))
                {
                    if (mid && node.QEMG)
                    {
                        node.CEMG.Add(null);
                        continue;
                    }
                    var swept = new NNN { new ENN(node) { QEMG = node.QEMG || mid } };
                    swept.AG(span == 0 ? 0 : DT * (distance - TT[0]) / span, ref GT);
                    swept.XG(ref shift);
                    node.CEMG.Add(swept[0]);
                    nodes.Add(swept[0]);
                }
            }
            mesh.AT = nodes;

            int step = midLayers ? 2 : 1;
            foreach (OIN element in elements)
            {
                bool quadratic = midLayers && element.AT.Count >= 8;
                for (int layer = 0; layer + step < distances.Count; layer += step)
                {
                    var brick = new List<ENN>();
                    for (int i = 0; i < 4; i++) brick.Add(element.AT[i].CEMG[layer]);
                    for (int i = 0; i < 4; i++) brick.Add(element.AT[i].CEMG[layer + step]);
                    if (quadratic)
                    {
                        for (int i = 4; i < 8; i++) brick.Add(element.AT[i].CEMG[layer]);
                        for (int i = 4; i < 8; i++) brick.Add(element.AT[i].CEMG[layer + step]);
                        for (int i = 0; i < 4; i++) brick.Add(element.AT[i].CEMG[layer + 1]);
                    }
                    if (brick.Any(node => node == null))
                        continue;
                    var solid = new OIN(brick, element.QT);
                    if (solid.ZT() < 0)
                        solid = new OIN(BIN.Mirrored(brick), element.QT);
                    mesh.RT(solid);
                }
            }
            return mesh;
        }

        // A copy of the mesh rotated by P about the axis TT.
        public HPN WD(double P, EZP TT)
        {
            HPN copy = new HPN { Name = Name };
            var copies = new Dictionary<ENN, ENN>();
            foreach (ENN node in AT)
            {
                ENN moved = node == null ? null : new ENN(node);
                if (node != null)
                    copies[node] = moved;
                copy.AT.Add(moved);
            }
            copy.AT.AG(P, ref TT);
            foreach (OIN element in elements)
                copy.ET(new OIN(element.AT.Select(node => node != null && copies.TryGetValue(node, out ENN moved) ? moved : node).ToList(), element.QT));
            return copy;
        }

        // Joins the mesh P to this one. Each node of P that lies on a node of TT (of this mesh, all
        // of its nodes when TT is null) is replaced by that node; with DT given, the nodes of TT are
        // matched to the nodes of DT only.
        public void CT(HPN P, List<ENN> TT, bool GT, List<ENN> DT)
        {
            List<ENN> candidates = DT ?? P.AT.Where(node => node != null).ToList();
            var replaced = new Dictionary<ENN, ENN>();
            TT = TT ?? AT.ToList();
            {
                foreach (ENN node in candidates)
                {
                    ENN match = TT.FirstOrDefault(other => other != null && JZP.YT(new QZP(
                        other.FAUG.QOA - node.FAUG.QOA, other.FAUG.ROA - node.FAUG.ROA, other.FAUG.IOA - node.FAUG.IOA)) < 1e-9);
                    if (match != null)
                        replaced[node] = match;
                }
            }
            foreach (OIN element in P.elements)
                ET(new OIN(element.AT.Select(node => node != null && replaced.TryGetValue(node, out ENN kept) ? kept : node).ToList(), element.QT));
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
