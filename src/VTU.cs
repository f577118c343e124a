/*
 * Builds and queries the stress compliance elements of one data group of a compliance RHU. Nodes
 * of PT.DGMG whose FYET equals AT are gathered once (JG). RT places them into a row-by-column grid
 * per flank by PFQT and NFQT, cached by UG and EG. When a flank's elements are first asked for,
 * they are grouped into LTU elements over that grid. VT, RG and TG find the elements for a point
 * or contact line and hand the work to LTU, and KG and FG read and write each grid node's
 * compliance data as two parallel binary streams.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility.Zip;

namespace CALLEMEX
{
    /// <summary>
    /// Interpolates stress compliance
    /// </summary>
    public abstract partial class VTU
    {
        private const string StressCompliancesAttribute = "StressCompliancesFileName";
        private const string StressComplianceIdsAttribute = "StressComplianceIDsFileName";

        /// <summary>
        /// Sets <see cref="PT"/>, <see cref="AT"/>, and calls <see cref="LT"/>.
        /// </summary>
        protected VTU(RHU compliance, int dataGroup)
        {
            PT = compliance;
            AT = dataGroup;
            // LT only sets up the lazy builders, so nothing is read from PT until a flank's
            // elements are first used; without it, WT and BT would read null fields.
            LT();
        }

        /// <summary>
        /// Number of rows of contact nodes.
        /// </summary>
        public int CT
        {
            // Same value as FT; FG uses this one as its row bound.
            get { return FT; }
        }

        /// <summary>
        /// Number of rows of contact nodes.
        /// </summary>
        public int FT
        {
            get { return IT.DXRT; }
        }

        /// <summary>
        /// Number of contact nodes per row.
        /// </summary>
        public int XT
        {
            get { return IT.UXRT; }
        }

        /// <summary>
        /// Data group of the contact nodes handled here.
        /// </summary>
        public int AT
        {
            get
            {
                return dataGroup;
            }
            set
            {
                dataGroup = value;
            }
        }
        private int dataGroup;

        /// <summary>
        /// Pair.
        /// </summary>
        public PQU IT
        {
            get { return PT.LVQT; }
        }

        /// <summary>
        /// Compliance.
        /// </summary>
        public RHU PT
        {
            get
            {
                return compliance;
            }
            set
            {
                compliance = value;
            }
        }
        private RHU compliance;

        /// <summary>
        /// Gear.
        /// </summary>
        public JCU NT
        {
            get { return IT.MFW; }
        }

        /// <summary>
        /// Clears all nodal stress compliance data.
        /// </summary>
        public void OT(GearFlanks flank)
        {
            // Flank A selects the A grid, and any other value selects the B grid; reading UG or EG
            // here builds the grid first if it is not built yet.
            var nodes = flank == GearFlanks.FlankA ? UG : EG;

            for (int row = 0; row != nodes.GetLength(0); ++row) {
                for (int column = 0; column != nodes.GetLength(1); ++column) {
                    // Quadratic grids may have empty positions, since RT only demands full grids
                    // for linear elements.
                    if (nodes[row, column] == null) {
                        continue;
                    }

                    nodes[row, column].LFQT = null;
                    nodes[row, column].WFQT = null;
                }
            }
        }

        /// <summary>
        /// Calculates compliance force at the given contact point.
        /// </summary>
        /// <param name="forces">Nodal base forces.</param>
        /// <param name="contactPoint">Relative data group location.</param>
        public EZP VT(VectorND forces, OTU contactPoint, GearFlanks flank)
        {
            OTU point = contactPoint;
            double u = point.QYV.QOA;
            double v = point.QYV.ROA;

            LTU[] elements = ST(flank);

            // The first element whose outline contains (u,v) gives the result. HG is the flank A
            // element count; both flank arrays are sized IT.UZV times IT.DZV, so it bounds either
            // one.
            for (int index = 0; index < HG; ++index) {
                if (elements[index].KT(u, v)) {
                    return elements[index].AT(forces, u, v);
                }
            }

            // A point outside every element gives EZP.QOZ.
            return EZP.QOZ;
        }

        /// <summary>
        /// Creates the lazily built stress compliance elements of both flanks.
        /// </summary>
        public void LT()
        {
            // Each Lazy builds its array once, on the first read of Value; calling LT again
            // replaces both and discards any arrays already built.
            flankAElements = new Lazy<LTU[]>(CreateFlankAElements);
            flankBElements = new Lazy<LTU[]>(CreateFlankBElements);
        }

        /// <summary>
        /// Stress compliance elements of flank A.
        /// </summary>
        public LTU[] WT
        {
            get
            {
                return flankAElements.Value;
            }
        }
        private System.Lazy<LTU[]> flankAElements;

        private System.Lazy<LTU[]> flankBElements;

        // The node grids of flank A and flank B and the nodes of the data group, each made on first use.
        private FHU[,] UT;

        /// <summary>
        /// Flank B grid, cached by EG.
        /// </summary>
        private FHU[,] MT;

        /// <summary>
        /// Data group nodes, cached by JG.
        /// </summary>
        private System.Collections.Generic.List<FHU> ET;

        /// <summary>
        /// Builds the stress compliance elements of flank A.
        /// </summary>
        private LTU[] CreateFlankAElements()
        {
            int uCount = IT.UZV;
            int vCount = IT.DZV;

            // The order is read from the pair at build time; the node grid itself is built the
            // same way for either order.
            bool quadratic = PT.LVQT.QSV == ElementOrder.Quadratic;

            // The array length is IT.UZV times IT.DZV, and the loops below fill entries from index
            // 0 in row-major cell order.
            LTU[] elements = new LTU[uCount * vCount];

            int index = 0;

            // Linear: each cell of 2 by 2 nodes is one element, so FT 3 and XT 4 give 2 times 3 =
            // 6. Quadratic: the extra ++column and ++row step by two, and each element spans 3 by
            // 3 nodes; FT 5 and XT 5 use rows and columns 0 and 2, giving 4.
            for (int row = 0; row < FT - 1; ++row) {
                for (int column = 0; column < XT - 1; ++column) {
                    if (!quadratic) {
                        FHU node00 = UG[row, column];
                        FHU node01 = UG[row, column + 1];
                        FHU node11 = UG[row + 1, column + 1];
                        FHU node10 = UG[row + 1, column];
                        // Linear corners start at (row, column+1) and go round through (row+1,
                        // column+1), (row+1, column) and (row, column), the order LTU pairs with
                        // its shape-function cases.
                        elements[index] = new LTU(PT, this, node01, node11, node10, node00);
                    } else {
                        FHU corner00 = UG[row, column];
                        FHU corner02 = UG[row, column + 2];
                        FHU corner22 = UG[row + 2, column + 2];
                        FHU corner20 = UG[row + 2, column];
                        FHU midside01 = UG[row, column + 1];
                        FHU midside12 = UG[row + 1, column + 2];
                        FHU midside21 = UG[row + 2, column + 1];
                        FHU midside10 = UG[row + 1, column];

                        // Corners go round from (row, column) through (row+2, column), (row+2,
                        // column+2) and (row, column+2); each midside passed after them lies
                        // between corner i and corner i+1.
                        elements[index] = new LTU(PT, this, corner00, corner20, corner22,
                            corner02, midside10, midside21, midside12, midside01);

                        ++column; // TWO Columns of nodes used.
                    }

                    ++index;
                }

                if (quadratic) {
                    ++row; // TWO Rows of nodes used here.
                }
            }

            return elements;
        }

        /// <summary>
        /// Builds the stress compliance elements of flank B.
        /// </summary>
        private LTU[] CreateFlankBElements()
        {
            // Same layout as CreateFlankAElements, built from the flank B grid EG.
            int uCount = IT.UZV;
            int vCount = IT.DZV;

            bool quadratic = PT.LVQT.QSV == ElementOrder.Quadratic;

            LTU[] elements = new LTU[uCount * vCount];

            int index = 0;
            for (int row = 0; row < FT - 1; ++row) {
                for (int column = 0; column < XT - 1; ++column) {
                    if (!quadratic) {
                        FHU node00 = EG[row, column];
                        FHU node01 = EG[row, column + 1];
                        FHU node11 = EG[row + 1, column + 1];
                        FHU node10 = EG[row + 1, column];
                        elements[index] = new LTU(PT, this, node01, node11, node10, node00);
                    } else {
                        FHU corner00 = EG[row, column];
                        FHU corner02 = EG[row, column + 2];
                        FHU corner22 = EG[row + 2, column + 2];
                        FHU corner20 = EG[row + 2, column];
                        FHU midside01 = EG[row, column + 1];
                        FHU midside12 = EG[row + 1, column + 2];
                        FHU midside21 = EG[row + 2, column + 1];
                        FHU midside10 = EG[row + 1, column];

                        elements[index] = new LTU(PT, this, corner00, corner20, corner22, corner02,
                            midside10, midside21, midside12, midside01);

                        ++column; // TWO Columns of nodes used.
                    }
                    ++index;
                }
                if (quadratic) {
                    ++row; // TWO Rows of nodes used here.
                }
            }

            return elements;
        }

        public LTU[] ST(GearFlanks flank)
        {
            // Flank A maps to WT, and any other flank value maps to BT.
            if (flank == GearFlanks.FlankA) {
                return WT;
            } else {
                return BT;
            }
        }

        public LTU[] BT
        {
            get
            {
                return flankBElements.Value;
            }
        }

        public int HG
        {
            get
            {
                return WT.Length;
            }
        }

        public void TG(UNN loads, double totalLoad, EBM contactLine, GearFlanks flank)
        {
            LTU[] elements = ST(flank);

            for (int index = 0; index < HG; ++index) {
                if (elements[index].FT(contactLine)) {
                    elements[index].XT(loads, totalLoad, contactLine);
                }
            }
        }

        public virtual FHU[,] RT(GearFlanks flank)
        {
            // The grid is FT rows by XT columns. Each data-group node of the flank lands at (PFQT,
            // NFQT), and a later node with the same position replaces an earlier one; an index out
            // of range throws IndexOutOfRangeException.
            FHU[,] nodes = new FHU[FT, XT];

            foreach (FHU node in JG) {
                if (node.ZRGT == flank) {
                    int row = node.PFQT;
                    int column = node.NFQT;

                    nodes[row, column] = node;
                }
            }

            // Only linear grids must be full; quadratic grids keep null positions, which OT and FG
            // skip.
            if (IT.QSV == ElementOrder.Linear) {
                if (nodes.Cast<FHU>().Any(node => node == null)) {
                    throw new InvalidOperationException("OrderedCentreNodes must all be valid.");
                }
            }

            return nodes;
        }

        public FHU[,] DG(GearFlanks flank)
        {
            if (flank == GearFlanks.FlankA) {
                return UG;
            } else {
                return EG;
            }
        }

        public FHU[,] UG
        {
            get
            {
                // Built once from JG and kept, so later changes to the nodes are not seen by this
                // grid.
                if (UT == null) {
                    UT = RT(GearFlanks.FlankA);
                }
                return UT;
            }
        }

        public FHU[,] EG
        {
            get
            {
                if (MT == null) {
                    MT = RT(GearFlanks.FlankB);
                }
                return MT;
            }
        }

        public System.Collections.Generic.List<FHU> JG
        {
            get
            {
                if (ET == null) {
                    // Cast<FHU> throws InvalidCastException if any node of PT.DGMG is not an FHU;
                    // the filtered list is kept for every later call.
                    var nodes = (from node in PT.DGMG.Cast<FHU>()
                                 where IsInDataGroup(node)
                                 select node).ToList();
                    ET = nodes;
                }

                return ET;
            }
        }

        public FHU QG(FHU node)
        {
            // Flank A maps to B, and any other flank maps to A.
            GearFlanks oppositeFlank = node.ZRGT == GearFlanks.FlankA
                ? GearFlanks.FlankB
                : GearFlanks.FlankA;

            // The node at the same row and column on the other flank; LTU reads it when its
            // compliance has TVV set.
            return DG(oppositeFlank)[node.PFQT, node.NFQT];
        }

        /// <summary>
        /// This returns the point unchanged; derived types may move it before RG looks for its
        /// element, and VT does not call it.
        /// </summary>
        protected virtual UZP KT(UZP point)
        {
            return point;
        }

        /// <summary>
        /// Calculates surface stress at given contact node.
        /// </summary>
        /// <param name="forces">Nodal force vector.</param>
        /// <param name="contactPoint">Contact node.</param>
        public double RG(VectorND forces, UZP contactPoint, GearFlanks flank)
        {
            UZP point = KT(contactPoint);

            LTU[] elements = ST(flank);

            for (int index = 0; index < HG; ++index) {
                if (elements[index].KT(point)) {
                    // NT is given the point's own coordinates as u and v.
                    return elements[index].NT(forces, point.QOA, point.ROA);
                }
            }

            // A point in no element gives zero stress.
            return 0.0;
        }

        /// <summary>
        /// Calculates surface stress at given contact node.
        /// </summary>
        /// <param name="forces">Nodal force vector.</param>
        /// <param name="contactPoint">Contact node.</param>
        public double RG(VectorND forces, OTU contactPoint, GearFlanks flank)
        {
            return RG(forces, contactPoint.QYV, flank);
        }

        /// <summary>
        /// Loads compliance data from specified XML element.
        /// </summary>
        public void KG(System.Xml.XmlElement element, GearFlanks flank)
        {
            // Both attribute names must be present; otherwise the method throws
            // InvalidDataException at its end.
            if (element.HasAttribute(StressCompliancesAttribute) && element.HasAttribute(StressComplianceIdsAttribute)) {
                System.IO.Stream complianceStream;

                if (!RQV.QD(element, StressCompliancesAttribute, out complianceStream)) {
                    throw new System.IO.InvalidDataException("Could not find stream for stress compliances");
                }

                System.IO.Stream idStream;

                if (!RQV.QD(element, StressComplianceIdsAttribute, out idStream)) {
                    throw new System.IO.InvalidDataException("Could not find stream for stress compliance IDs");
                }

                // Both streams are disposed when reading ends, also when an exception is thrown.
                using (complianceStream) {
                    using (idStream) {
                        System.IO.BinaryReader complianceReader = new System.IO.BinaryReader(complianceStream);
                        System.IO.BinaryReader idReader = new System.IO.BinaryReader(idStream);

                        // nonNullNodeCount, written by FG, says how many row/column pairs follow
                        // in the ID stream. Each pair matches one record in the compliance stream,
                        // read by the node's YFQT.
                        int nodeCount = HRV.ReadAttribute<int>(element, "nonNullNodeCount");
                        for (int index = 0; index < nodeCount; ++index) {
                            int row = idReader.ReadInt32();

                            int column = idReader.ReadInt32();

                            FHU node = DG(flank)[row, column];

                            node?.YFQT(complianceReader);
                        }
                    }
                }

                return;
            }
            throw new System.IO.InvalidDataException("Unable to read stress compliance data");
        }

        /// <summary>
        /// Writes compliance data to XML element.
        /// </summary>
        public void FG(System.Xml.XmlElement element, GearFlanks flank)
        {
            QTV dataDocument = HRV.HG(element.OwnerDocument);

            // The compression level comes from DQV.LYY.VTQG.
            System.IO.Compression.CompressionLevel compression = DQV.LYY.VTQG;

            // The two streams are registered under the attribute names that KG later looks up.
            System.IO.Stream complianceStream = dataDocument.EG().DT("Stress Compliances", compression, false, element, StressCompliancesAttribute, false, false);
            System.IO.BinaryWriter complianceWriter = new System.IO.BinaryWriter(complianceStream);
            System.IO.Stream idStream = dataDocument.EG().DT("Stress Compliance IDs", compression, false, element, StressComplianceIdsAttribute, false, false);
            System.IO.BinaryWriter idWriter = new System.IO.BinaryWriter(idStream);

            int nodeCount = 0;
            // Positions are visited in row-major order over CT rows and XT columns. Empty
            // positions write nothing, so the ID stream is what tells KG which node each
            // compliance record belongs to.
            for (int row = 0; row < CT; ++row) {
                for (int column = 0; column < XT; ++column) {
                    FHU node = DG(flank)[row, column];

                    if (node != null) {
                        ++nodeCount;
                        idWriter.Write(row);
                        idWriter.Write(column);
                        foreach (byte value in node.BFQT()) {
                            complianceWriter.Write(value);
                        }
                    }
                }
            }
            // The count is stored after all nodes are written, as the number KG reads back.
            HRV.NT(element, "nonNullNodeCount", nodeCount);
        }


        /// <summary>
        /// Returns the name of the compliance.
        /// </summary>
        public override string ToString()
        {
            return PT.Name;
        }

        private bool IsInDataGroup(FHU node)
        {
            // A node belongs to the group when its FYET equals the data group AT.
            return node.FYET == AT;
        }
    }
}
