using System;
using System.Text;
using CALLEMEX.NodalAnalysis;

namespace CALLEMEX
{
    /// <summary>
    /// Writes the parts of an FE script (APDL deck) that join the gear models of a mesh: the
    /// element types, the couplings of pilot nodes, the contact pairs of the flanks and the
    /// stiffness elements between two nodes. Nodes are written by their deck numbers (ENN.DeckNumber).
    /// </summary>
    public static class FZN
    {
        // Element type numbers of the deck, as QT defines them.
        private const int LinearSolid = 1, QuadraticSolid = 2, Mass = 3, SymmetricStiffness = 4,
            Target = 5, LinearContact = 6, QuadraticContact = 7, UnsymmetricStiffness = 8;

        /// <summary>
        /// The element types the gear models and their joins are written with.
        /// </summary>
        public static string QT => string.Join(Environment.NewLine,
            "/PREP7",
            "ET," + LinearSolid + ",SOLID185",
            "ET," + QuadraticSolid + ",SOLID186",
            "ET," + Mass + ",MASS21",
            "ET," + SymmetricStiffness + ",MATRIX27",
            "KEYOPT," + SymmetricStiffness + ",2,0",
            "KEYOPT," + SymmetricStiffness + ",3,4",
            "ET," + Target + ",TARGE170",
            "ET," + LinearContact + ",CONTA173",
            "ET," + QuadraticContact + ",CONTA174",
            "ET," + UnsymmetricStiffness + ",MATRIX27",
            "KEYOPT," + UnsymmetricStiffness + ",2,1",
            "KEYOPT," + UnsymmetricStiffness + ",3,4",
            "");

        /// <summary>
        /// Couples the node TT to the nodes of the component GT: a distributing coupling when DT
        /// is set, else a rigid one; all six freedoms with CT, else the three translations.
        /// </summary>
        public static string MT(HIN P, int TT, string GT, bool DT, bool CT)
        {
            string freedoms = CT ? "ALL" : "UXYZ";
            var text = new StringBuilder();
            text.AppendLine("CMSEL,S," + GT);
            text.AppendLine(DT
                ? "RBE3," + (TT + 1) + "," + freedoms + ",ALL"
                : "CERIG," + (TT + 1) + ",ALL," + freedoms);
            text.AppendLine("ALLSEL");
            return text.ToString();
        }

        /// <summary>
        /// A contact pair between two flanks: target elements on the element faces of the nodes of
        /// TT, contact elements on those of GT, under a real constant set of their own. With DT
        /// the contact stiffness is kept through the solve, else it is updated each iteration;
        /// CT chooses the contact elements of linear solids.
        /// </summary>
        public static string ET(HIN P, NNN TT, NNN GT, bool DT, bool CT)
        {
            int realSet = ++P.RT;
            int contactType = CT ? LinearContact : QuadraticContact;
            var text = new StringBuilder();
            text.AppendLine("R," + realSet);
            text.AppendLine("KEYOPT," + contactType + ",10," + (DT ? 0 : 2));
            text.Append(Surface(TT, Target, realSet));
            text.Append(Surface(GT, contactType, realSet));
            return text.ToString();
        }

        // Surface elements of the given type on the free faces of the elements of the nodes.
        private static string Surface(NNN P, int TT, int GT)
        {
            var text = new StringBuilder();
            text.AppendLine("NSEL,NONE");
            foreach (ENN node in P)
            {
                if (node != null)
                    text.AppendLine("NSEL,A,NODE,," + node.DeckNumber);
            }
            text.AppendLine("ESLN,S,0");
            text.AppendLine("TYPE," + TT);
            text.AppendLine("REAL," + GT);
            text.AppendLine("ESURF");
            text.AppendLine("ALLSEL");
            return text.ToString();
        }

        /// <summary>
        /// A stiffness element between the nodes GT and DT with the 12 by 12 stiffness of the
        /// first two nodes of TT, symmetric (upper triangle) when P is set, in the deck's length
        /// unit.
        /// </summary>
        public static string GT(bool P, NodalMatrix TT, ENN GT, ENN DT, HIN CT)
        {
            const int size = 2 * NodalMatrix.DegreesOfFreedomPerNode;
            int realSet = ++CT.RT;
            var constants = new System.Collections.Generic.List<double>();
            for (int row = 0; row < size; row++)
            {
                for (int column = P ? row : 0; column < size; column++)
                {
                    int nodeI = row / NodalMatrix.DegreesOfFreedomPerNode, freedomI = row % NodalMatrix.DegreesOfFreedomPerNode;
                    int nodeJ = column / NodalMatrix.DegreesOfFreedomPerNode, freedomJ = column % NodalMatrix.DegreesOfFreedomPerNode;
                    // Force per length scales with the unit, moment per angle against it.
                    int translations = (freedomI < 3 ? 1 : 0) + (freedomJ < 3 ? 1 : 0);
                    constants.Add(TT[nodeI, nodeJ, freedomI, freedomJ] * Math.Pow(CT.IT.Scale, translations - 1));
                }
            }

            var text = new StringBuilder();
            for (int i = 0; i < constants.Count; i += 6)
            {
                text.Append(i == 0 ? "R," + realSet : "RMORE");
                for (int j = i; j < Math.Min(i + 6, constants.Count); j++)
                    text.Append("," + QEV.RT(constants[j]));
                text.AppendLine();
            }
            text.AppendLine("TYPE," + (P ? SymmetricStiffness : UnsymmetricStiffness));
            text.AppendLine("REAL," + realSet);
            text.AppendLine("E," + GT.DeckNumber + "," + DT.DeckNumber);
            return text.ToString();
        }
    }
}
