using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // A named set of finite element nodes, in order; an entry may be null to keep places aligned.
    public sealed class NNN : List<ENN>
    {
        public NNN() { }

        public NNN(IEnumerable<ENN> P) : base(P) { }

        public string KG { get; set; }

        // Two points the same to GT decimal places: each coordinate within half a unit of that place.
        public static bool PT(UZP P, UZP TT, double GT)
        {
            double tolerance = 0.5 * Math.Pow(10.0, -GT);
            return Math.Abs(P.QOA - TT.QOA) <= tolerance && Math.Abs(P.ROA - TT.ROA) <= tolerance;
        }

        public int TG => Count;

        // The numbers of the nodes of the set.
        public int[] ST => this.Where(node => node != null).Select(node => node.CQWT).ToArray();

        // The deck lines that make the set a node component under its name.
        public string FG()
        {
            var lines = new System.Text.StringBuilder();
            lines.AppendLine("NSEL,NONE");
            foreach (ENN node in this.Where(node => node != null))
                lines.AppendLine("NSEL,A,NODE,," + node.DeckNumber);
            lines.AppendLine("CM," + KG + ",NODE");
            lines.AppendLine("ALLSEL");
            return lines.ToString();
        }

        // Adds a node unless the set holds it already.
        public void ET(ENN P)
        {
            if (!Contains(P))
                Add(P);
        }

        // Adds a new node at P; P2 marks it as skipped or merged.
        public ENN JT(ref QZP P, bool P2)
        {
            ENN node = new ENN(ref P) { QEMG = P2 };
            Add(node);
            return node;
        }

        public void MT(ENN P) => Add(P);

        public void QT(IEnumerable<ENN> P)
        {
            foreach (ENN node in P)
                ET(node);
        }

        public void RT(IEnumerable<ENN> P) => AddRange(P);

        public void XT(ENN P) => Remove(P);

        public void FT() => Reverse();

        // Numbers the nodes in their order from zero (CQWT), nulls left out.
        public void OT()
        {
            RemoveAll(node => node == null);
            for (int i = 0; i < Count; i++)
                this[i].CQWT = i;
        }

        // Rotates the nodes by P about the axis TT and writes each moved node as a deck line.
        public string AG(double P, ref EZP TT)
        {
            double length = Math.Sqrt(TT.QOA * TT.QOA + TT.ROA * TT.ROA + TT.IOA * TT.IOA);
            double kx = TT.QOA / length, ky = TT.ROA / length, kz = TT.IOA / length;
            double c = Math.Cos(P), s = Math.Sin(P);
            var lines = new System.Text.StringBuilder();
            foreach (ENN node in this.Where(node => node != null))
            {
                QZP v = node.FAUG;
                double dot = kx * v.QOA + ky * v.ROA + kz * v.IOA;
                node.FAUG = new QZP(
                    v.QOA * c + (ky * v.IOA - kz * v.ROA) * s + kx * dot * (1 - c),
                    v.ROA * c + (kz * v.QOA - kx * v.IOA) * s + ky * dot * (1 - c),
                    v.IOA * c + (kx * v.ROA - ky * v.QOA) * s + kz * dot * (1 - c));
                lines.Append(Line(node));
            }
            return lines.ToString();
        }

        // Moves the nodes by P and writes each moved node as a deck line.
        public string XG(ref EZP P)
        {
            var lines = new System.Text.StringBuilder();
            foreach (ENN node in this.Where(node => node != null))
            {
                node.FAUG = new QZP(node.FAUG.QOA + P.QOA, node.FAUG.ROA + P.ROA, node.FAUG.IOA + P.IOA);
                lines.Append(Line(node));
            }
            return lines.ToString();
        }

        private static string Line(ENN node) =>
            "NMODIF," + node.DeckNumber + "," + QEV.RT(node.FAUG.QOA) + "," + QEV.RT(node.FAUG.ROA) + "," + QEV.RT(node.FAUG.IOA) + Environment.NewLine;
    }
}
