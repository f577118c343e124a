using System;
using System.Collections.Generic;
using System.IO;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Node of a stiffness element: its owner element (REGT), its position (LJIT), its index in
    /// the owner's node list (RDMG) and its place in the global node order (JDMG). The fields
    /// below hold the state of the gear node kinds built on it.
    /// </summary>
    public abstract class JPN
    {
        /// <summary>Index of the tooth the node lies on.</summary>
        protected int kn;

        /// <summary>Values the node has calculated.</summary>
        protected readonly HGV JDT = new HGV();

        /// <summary>Row and column of a bending node in its flank grid.</summary>
        protected int EVU, JVU;

        /// <summary>Flank of a bending node.</summary>
        protected GearFlanks MAG;

        /// <summary>Whether a bending node is left out of the model.</summary>
        protected bool QVU;

        /// <summary>Influence vectors of a bending node for the two sides.</summary>
        protected Vector6D[,] RVU, KVU;

        protected JPN() { }

        protected JPN(MPN owner, in QZP position)
        {
            REGT = owner;
            LJIT = position;
        }

        public MPN REGT { get; protected set; }

        public QZP LJIT { get; set; }

        public int RDMG { get; set; }

        public int JDMG { get; set; }

        // The node as a finite element node: its position and its place in the global order.
        public ENN MDMG => new ENN(LJIT) { CQWT = JDMG };

        /// <summary>
        /// Position of the node in the coordinates of its flank.
        /// </summary>
        public abstract UZP QYV { get; }

        /// <summary>
        /// Writes the node state; MVV reads it back in the same order.
        /// </summary>
        protected virtual IEnumerable<byte[]> UVV()
        {
            yield return BitConverter.GetBytes(LJIT.QOA);
            yield return BitConverter.GetBytes(LJIT.ROA);
            yield return BitConverter.GetBytes(LJIT.IOA);
            yield return BitConverter.GetBytes(RDMG);
            yield return BitConverter.GetBytes(JDMG);
        }

        /// <summary>The node state as one run of bytes, as UVV writes it and MVV reads it.</summary>
        public byte[] SVV()
        {
            var bytes = new List<byte>();
            foreach (byte[] part in UVV())
                bytes.AddRange(part);
            return bytes.ToArray();
        }

        public virtual void MVV(BinaryReader reader, LBO context)
        {
            double x = reader.ReadDouble(), y = reader.ReadDouble(), z = reader.ReadDouble();
            LJIT = new QZP(x, y, z);
            RDMG = reader.ReadInt32();
            JDMG = reader.ReadInt32();
        }
    }
}
