/*
 * Defines the nodes of gear stiffness elements and how each one serialises, locates itself and
 * contributes coupling terms. The base node reaches its owning element, mesh and gear through
 * casts of inherited members and adds a tooth index. The bending node adds a grid row and column,
 * an exclusion flag, a flank and two grids of six-component influence vectors, which it reads and
 * writes in one shared order. The contact node fills its owner's matrix from a bending element's
 * compliance. The conical nodes compute their points either directly or through the mating gear.
 * Each UVV override yields its base's chunks before its own fields, and the matching MVV must read
 * them back in that same order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using CALLEMEX.NodalAnalysis;

namespace CALLEMEX
{
    /// <summary>
    /// Node of a gear stiffness element
    /// </summary>
    [Description("Gear Stiffness Node")]
    public abstract partial class GearStiffnessNode : JPN
    {
        /// <summary>
        /// The stiffness element that owns this node
        /// </summary>
        public PTU GearStiffness
        {
            // The owner is stored in the inherited REGT; the cast throws an InvalidCastException
            // if that owner is not a PTU.
            get { return (PTU)base.REGT; }
        }

        /// <summary>
        /// The mesh of the stiffness element
        /// </summary>
        public PQU StiffnessMesh
        {
            get { return GearStiffness.LVQT; }
        }

        /// <summary>
        /// The gear of the mesh
        /// </summary>
        public JCU Gear
        {
            get { return StiffnessMesh.MFW; }
        }

        /// <summary>
        /// The radius of the node position
        /// </summary>
        public double Radius
        {
            get { return JZP.YT(LJIT); }
        }

        /// <summary>
        /// The index of the tooth the node lies on
        /// </summary>
        public int ToothIndex
        {
            get { return kn; }
            set { kn = value; }
        }

        /// <summary>
        /// The cache of calculated values
        /// </summary>
        protected HGV Cache
        {
            get { return JDT; }
        }

        /// <summary>
        /// Yields the base class's chunks first and then the tooth index as four bytes, which is
        /// the order MVV reads them back in.
        /// </summary>
        protected override IEnumerable<byte[]> UVV()
        {
            foreach (byte[] bytes in base.UVV())
            {
                yield return bytes;
            }

            yield return BitConverter.GetBytes(ToothIndex);
        }

        public override void MVV(BinaryReader reader, LBO context)
        {
            base.MVV(reader, context);
            // Read after the base fields, mirroring UVV; moving either line breaks every saved
            // stream.
            ToothIndex = reader.ReadInt32();
        }
    }

    /// <summary>
    /// Node of a gear bending stiffness element
    /// </summary>
    [Description("Gear Bending Stiffness Node")]
    public abstract partial class GearBendingStiffnessNode : GearStiffnessNode
    {
        /// <summary>
        /// The bending stiffness element that owns this node
        /// </summary>
        public new RHU GearStiffness
        {
            get { return (RHU)base.GearStiffness; }
        }

        /// <summary>
        /// The tooth the node lies on
        /// </summary>
        public VTU Tooth
        {
            get { return GearStiffness.UFQT(ToothIndex); }
        }

        public void InitialiseSecondInfluenceVectors()
        {
            // Rows run from 0 to UZV inclusive, so UZV 4 gives 5 rows. Each call replaces the
            // array, discarding any vectors already stored.
            SecondInfluenceVectors = new Vector6D[GearStiffness.LVQT.UZV + 1, ColumnCount];
        }

        public void InitialiseFirstInfluenceVectors()
        {
            // The first array is sized the same way as the second, the fillet grid's rows by its
            // columns.
            FirstInfluenceVectors = new Vector6D[GearStiffness.LVQT.UZV + 1, ColumnCount];
        }

        public int ColumnCount
        {
            get { return GearStiffness.LVQT.WXRT; }
        }

        /// <summary>
        /// The row index of the element, -1 when the node is excluded
        /// </summary>
        public int ElementRowIndex
        {
            get
            {
                // Excluded nodes report -1 whatever their stored row.
                if (IsExcluded)
                {
                    return -1;
                }

                if (StiffnessMesh.QSV == ElementOrder.Linear)
                {
                    return RowIndex;
                }

                // For any order other than linear, two node rows share one element row through
                // integer division, so rows 4 and 5 both give element row 2.
                return RowIndex / 2;
            }
        }

        public int RowIndex
        {
            get { return EVU; }
            set { EVU = value; }
        }

        public int ColumnIndex
        {
            get { return JVU; }
            set { JVU = value; }
        }

        /// <summary>
        /// The column index of the element, -1 when the node is excluded
        /// </summary>
        public int ElementColumnIndex
        {
            get
            {
                if (IsExcluded)
                {
                    return -1;
                }

                if (StiffnessMesh.QSV == ElementOrder.Linear)
                {
                    return ColumnIndex;
                }

                // Same halving as ElementRowIndex, so column 7 gives element column 3.
                return ColumnIndex / 2;
            }
        }

        public GearFlanks Flank
        {
            get { return MAG; }
            set { MAG = value; }
        }

        public bool IsExcluded
        {
            get { return QVU; }
            set { QVU = value; }
        }

        protected override IEnumerable<byte[]> UVV()
        {
            foreach (byte[] bytes in base.UVV())
            {
                yield return bytes;
            }

            // The field order here must match MVV exactly: row, column, exclusion flag, then flank
            // as an int.
            yield return BitConverter.GetBytes(RowIndex);
            yield return BitConverter.GetBytes(ColumnIndex);
            yield return BitConverter.GetBytes(IsExcluded);
            yield return BitConverter.GetBytes((int)Flank);
        }

        public override void MVV(BinaryReader reader, LBO context)
        {
            base.MVV(reader, context);
            RowIndex = reader.ReadInt32();
            ColumnIndex = reader.ReadInt32();
            IsExcluded = reader.ReadBoolean();
            Flank = (GearFlanks)reader.ReadInt32();
        }

        public Vector6D[,] FirstInfluenceVectors
        {
            get { return RVU; }
            set { RVU = value; }
        }

        public Vector6D[,] SecondInfluenceVectors
        {
            get { return KVU; }
            set { KVU = value; }
        }

        /// <summary>
        /// Reads the influence vectors of every element present in the mesh
        /// </summary>
        public void ReadInfluenceVectors(BinaryReader reader)
        {
            // Both arrays are reallocated first, so vectors held from earlier are lost even if the
            // stream turns out short.
            InitialiseFirstInfluenceVectors();
            InitialiseSecondInfluenceVectors();
            // Side 0 takes PXRT(true) into the first array and side 1 takes PXRT(false) into the
            // second, the same order EnumerateInfluenceVectorBytes writes in.
            for (int side = 0; side < 2; side++)
            {
                ENN[,] elements = StiffnessMesh.PXRT(side == 0);
                for (int row = 0; row < elements.GetLength(0); row++)
                {
                    // The column bound is ColumnCount rather than the width of the element grid,
                    // so the grid must be at least ColumnCount wide.
                    for (int column = 0; column < ColumnCount; column++)
                    {
                        // Only present elements consume input, six doubles each, so the mesh must
                        // have the same elements present as when the bytes were written.
                        if (!(elements[row, column] is null))
                        {
                            Vector6D[,] vectors = side == 0 ? FirstInfluenceVectors : SecondInfluenceVectors;
                            double[] values = new double[6];
                            for (int i = 0; i < 6; i++)
                            {
                                values[i] = reader.ReadDouble();
                            }

                            vectors[row, column] = new Vector6D(values, false);
                        }
                    }
                }
            }
        }

        public IEnumerable<byte> GetInfluenceVectorBytes()
        {
            // Flattens the per-double chunks lazily into one sequence. With 3 present elements on
            // the first side and 2 on the second, it gives 5 × 6 × 8 = 240 bytes.
            return EnumerateInfluenceVectorBytes().SelectMany(bytes => bytes);
        }

        /// <summary>
        /// Writes six doubles for every element present in the mesh, in the same order that
        /// ReadInfluenceVectors reads them.
        /// </summary>
        private IEnumerable<byte[]> EnumerateInfluenceVectorBytes()
        {
            for (int side = 0; side < 2; side++)
            {
                ENN[,] elements = StiffnessMesh.PXRT(side == 0);
                for (int row = 0; row < elements.GetLength(0); row++)
                {
                    for (int column = 0; column < ColumnCount; column++)
                    {
                        if (elements[row, column] is null)
                        {
                            continue;
                        }

                        Vector6D[,] vectors = side == 0 ? FirstInfluenceVectors : SecondInfluenceVectors;
                        // Every present element needs a stored vector here; the read and write
                        // paths skip the same null elements, so a grid filled by
                        // ReadInfluenceVectors satisfies this.
                        VectorND vector = vectors[row, column];
                        for (int i = 0; i < 6; i++)
                        {
                            yield return BitConverter.GetBytes(vector[i]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Node of a gear contact stiffness element
    /// </summary>
    [Description("Gear Contact Stiffness Node")]
    public abstract partial class GearContactStiffnessNode : GearStiffnessNode, OTU
    {
        /// <summary>
        /// Backing fields for PositionIndex and LineIndex.
        /// </summary>
        private int FVU, XVU;

        /// <summary>
        /// Sets the inherited owner and position directly, so the typed owner properties work as
        /// soon as construction finishes.
        /// </summary>
        protected GearContactStiffnessNode(MPN stiffness, in QZP position)
        {
            REGT = stiffness;
            LJIT = position;
        }

        /// <summary>
        /// The span of the node's contact line on the flank.
        /// </summary>
        public abstract EBM EVV { get; }

        public int PositionIndex
        {
            get { return FVU; }
            set { FVU = value; }
        }

        public int LineIndex
        {
            get { return XVU; }
            set { XVU = value; }
        }

        /// <summary>
        /// The contact stiffness element that owns this node
        /// </summary>
        public new XHU GearStiffness
        {
            get { return (XHU)base.GearStiffness; }
        }

        /// <summary>
        /// Adds the coupling through the tooth bending stiffness between this node and the following nodes
        /// </summary>
        public void AssembleBendingCoupling(RHU bendingStiffness)
        {
            // Loads are sized from the compliance's WOW with 3 per entry. The dense compliance
            // times the flattened loads gives the deflections read for each node pair below.
            UNN loads = new UNN(((IAN)bendingStiffness.YSL).WOW, 3);
            MatrixMxN compliance = bendingStiffness.YSL.DenseMatrix;
            // Forward when VRL agrees with whether the owner's flank is FlankA: both true or both
            // false.
            bool isForward = GearStiffness.VRL == (GearStiffness.ZRGT == GearFlanks.FlankA);
            // Backward runs start the load placement at LCQT instead of 0.
            int startOffset = isForward ? 0 : bendingStiffness.LCQT;
            bendingStiffness.GFQT(loads, EVV, startOffset, GearStiffness.ZRGT);
            var deflections = VectorND.SOIT(compliance, loads.OMMG());
            // Starts at this node's own index RDMG, so only this node and the ones after it in
            // DGMG are visited.
            for (int index = RDMG; index < GearStiffness.DGMG.Count; index++)
            {
                GearContactStiffnessNode other = (GearContactStiffnessNode)GearStiffness.DGMG[index];
                int offset = other.PositionIndex - PositionIndex;
                // Only nodes whose position index exceeds this node's by at most LCQT get a
                // coupling term.
                if (offset <= bendingStiffness.LCQT)
                {
                    // Backward runs mirror the offset: with LCQT 4, an offset of 1 becomes
                    // position 3.
                    int position = isForward ? offset : bendingStiffness.LCQT - offset;
                    double value = bendingStiffness.JFQT(deflections, other, position, GearStiffness.ZRGT);
                    GearStiffness.YSL[other.MDMG.HOO, MDMG.HOO, 0, 0] = value;
                    // The diagonal term is written only once; every other pair is written at both
                    // [other, this] and [this, other], keeping the matrix symmetric.
                    if (index != RDMG)
                    {
                        GearStiffness.YSL[MDMG.HOO, other.MDMG.HOO, 0, 0] = value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Node of a conical gear bending stiffness element
    /// </summary>
    [Description("Conical Gear Bending Stiffness Node")]
    public sealed class ConicalGearBendingStiffnessNode : FHU
    {
        public ConicalGearBendingStiffnessNode(TGU stiffness, in QZP position)
            : base(stiffness, in position)
        {
        }

        public TGU ConicalGearStiffness
        {
            get { return (TGU)GearStiffness; }
        }

        public new RNU Gear
        {
            get { return (RNU)base.Gear; }
        }

        public LNU GearSet
        {
            get { return Gear.QTGT; }
        }

        public new SQU StiffnessMesh
        {
            get { return (SQU)base.StiffnessMesh; }
        }

        public override UZP QYV
        {
            get
            {
                // When NAGT is set, the flank point is returned as its QOA together with JZP.BT of
                // the point. Otherwise the same point is handed to the mating gear's RCCT.
                if (Gear.NAGT)
                {
                    QZP point = HRU.AG(LJIT, Gear, Gear.MRCT(Flank));
                    return new UZP(point.QOA, JZP.BT(point));
                }

                QZP location = HRU.AG(LJIT, Gear, Gear.MRCT(Flank));
                return GearSet.DAGT.RCCT(location);
            }
        }

        public override EZP DVV
        {
            // The line of action is looked up in the cache under the key "LineOfAction", with
            // CalculateLineOfAction supplied to produce it.
            get { return ((MGV<string, object>)Cache).LT<EZP>("LineOfAction", CalculateLineOfAction); }
        }

        private EZP CalculateLineOfAction()
        {
            // The flank's grid is indexed column first, then row. The result is then passed to
            // JZP.JT with YYRT scaled by the tooth index, so tooth 3 uses 3 × YYRT.
            EZP lineOfAction = StiffnessMesh.YIRT(Flank).FT(ColumnIndex, RowIndex);
            return JZP.JT(lineOfAction, Gear.YYRT * ToothIndex);
        }
    }

    /// <summary>
    /// Node of a conical gear contact stiffness element
    /// </summary>
    [Description("Conical Gear Contact Stiffness Node")]
    public sealed partial class ConicalGearContactStiffnessNode : GearContactStiffnessNode
    {
        private XGU VWU;

        public ConicalGearContactStiffnessNode(DGU stiffness, in QZP position)
            : base(stiffness, in position)
        {
        }

        public new RNU Gear
        {
            get { return (RNU)base.Gear; }
        }

        public override EBM EVV
        {
            get
            {
                // ContactLine must be assigned before this or QYV is read, since both project its
                // points. The span runs from the projection of MT to that of UT.
                UZP start = ProjectPoint(ContactLine.MT);
                UZP end = ProjectPoint(ContactLine.UT);
                return new EBM(start, end);
            }
        }

        public XGU ContactLine
        {
            get { return VWU; }
            set { VWU = value; }
        }

        public override UZP QYV
        {
            get { return ProjectPoint(ContactLine.DT); }
        }

        public UZP ProjectPoint(ZDD point)
        {
            // When NAGT is set, the point's own JT location is used directly. Otherwise the ET
            // location is converted by the mating gear reached through QTGT.DAGT, the same
            // branching as the conical bending node.
            if (Gear.NAGT)
            {
                QZP location = point.JT.UM;
                return new UZP(location.QOA, JZP.BT(location));
            }

            RNU mate = Gear.QTGT.DAGT;
            return mate.RCCT(point.ET.UM);
        }
    }
}
