/*
 * Exposes the members of GearBendingStiffnessNode under other names: each property and method here
 * only reads, writes or calls a base member, so all node state lives in the base class. The
 * constructor taking arguments sets REGT and LJIT; the parameterless one leaves them as they are.
 * Subclasses supply the line of action DVV.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Node of a gear bending stiffness element, under the names the stiffness and LTCA code
    /// uses.
    /// </summary>
    [Description("Gear Bending Stiffness Node")]
    public abstract class FHU : GearBendingStiffnessNode
    {
        /// <summary>Whether the offset held in DYU is final.</summary>
        protected bool UYU;

        protected double DYU;

        protected FHU() { }

        protected FHU(MPN stiffness, in QZP position)
        {
            REGT = stiffness;
            LJIT = position;
        }

        protected HGV CMG => Cache;

        /// <summary>
        /// Line of action of the load at the node.
        /// </summary>
        public abstract EZP DVV { get; }

        public double OXV => Radius;

        public int FYET { get => ToothIndex; set => ToothIndex = value; }

        public int PFQT { get => RowIndex; set => RowIndex = value; }

        public int NFQT { get => ColumnIndex; set => ColumnIndex = value; }

        /// <summary>
        /// The element row and column are read-only here, unlike the node's own row and column
        /// above.
        /// </summary>
        public int IFQT => ElementRowIndex;

        public int OFQT => ElementColumnIndex;

        public GearFlanks ZRGT { get => Flank; set => Flank = value; }

        public bool VFQT { get => IsExcluded; set => IsExcluded = value; }

        public Vector6D[,] LFQT { get => FirstInfluenceVectors; set => FirstInfluenceVectors = value; }

        public Vector6D[,] WFQT { get => SecondInfluenceVectors; set => SecondInfluenceVectors = value; }

        public void XFQT() => InitialiseFirstInfluenceVectors();

        public void FFQT() => InitialiseSecondInfluenceVectors();

        public VTU CFQT => Tooth;

        public PQU LVQT => StiffnessMesh;

        public JCU RIV => Gear;

        /// <summary>
        /// For a flank value F, row 2, column 3 and tooth 5, this gives "F node (2, 3) of tooth 5".
        /// </summary>
        public string Name => ZRGT + " node (" + PFQT + ", " + NFQT + ") of tooth " + FYET;

        /// <summary>
        /// YFQT reads influence vectors through a BinaryReader; BFQT gives them as bytes.
        /// </summary>
        public void YFQT(BinaryReader reader) => ReadInfluenceVectors(reader);

        public IEnumerable<byte> BFQT() => GetInfluenceVectorBytes();
    }
}
