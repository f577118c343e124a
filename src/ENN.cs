using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    // A node of a finite element mesh: its position, number, tags and the nodes it is joined to.
    public sealed class ENN
    {
        public ENN() { }

        public ENN(ref QZP P)
        {
            FAUG = P;
        }

        public ENN(QZP P) : this(ref P) { }

        // A new node at the position of P, with P's tags.
        public ENN(ENN P)
        {
            FAUG = P.FAUG;
            QEMG = P.QEMG;
            DIIT = P.DIIT;
            REMG.AddRange(P.REMG);
        }

        public QZP FAUG { get; set; }

        // The node's number in the model, counted from zero; decks write it counted from one.
        public int CQWT { get; set; }

        // The nodes that a deck holds before this node's model, whose numbers its own follow.
        public int DeckOffset { get; set; }

        // The node's number in a deck: counted from one, after the nodes of the models written before its own.
        public int DeckNumber => CQWT + 1 + DeckOffset;

        // The row of the node in the model's load and deflection arrays.
        public int HOO => CQWT;

        // True for a node that is skipped or merged, such as a midside node.
        public bool QEMG { get; set; }

        public int[] DIIT { get; set; }

        // The node types and groups the node belongs to.
        public List<int> REMG { get; } = new List<int>();

        public List<ENN> CEMG { get; } = new List<ENN>();

        // The node command of a deck in the export's length unit; P2 modifies an existing node.
        public string IJY(HIN P, bool P2)
        {
            return (P2 ? "NMODIF," : "N,") + DeckNumber + "," + P.IT.QXY(FAUG.QOA) + "," + P.IT.QXY(FAUG.ROA) + "," + P.IT.QXY(FAUG.IOA) + Environment.NewLine;
        }

        // The single-node element at this node, such as a pilot node.
        public string OEMG(HIN P)
        {
            return "E," + DeckNumber + Environment.NewLine;
        }

        // A copy of the grid moved by P2 along the axis; with P3 the odd columns are left out to be merged.
        public static ENN[,] VJUG(ENN[,] P, double P2, bool P3)
        {
            ENN[,] result = new ENN[P.GetLength(0), P.GetLength(1)];
            for (int row = 0; row < P.GetLength(0); row++)
            {
                for (int column = 0; column < P.GetLength(1); column++)
                {
                    ENN node = P[row, column];
                    if (node == null || (P3 && column % 2 != 0))
                        continue;
                    QZP point = new QZP(node.FAUG.QOA, node.FAUG.ROA, node.FAUG.IOA + P2);
                    result[row, column] = new ENN(ref point) { QEMG = node.QEMG };
                }
            }
            return result;
        }
    }
}
