using System;
using System.Linq;
using System.Xml;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.CALLEMEXDevTools.VfxTools;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Gears;
using CALLEMEX.Gears.FEModel.Conical;
using System.Collections.Generic;
using CALLEMEX.Utility.Property;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Represents a finite element model of a conical gear.
    /// </summary>
    [Description("Conical Gear FE Model")]
    public sealed class SQU : PQU
    {
        #region Constructors

        public SQU(RNU P,CRU TT) : base((JCU)P,(WQU)TT) { }

        /// <summary>
        /// Loads a model from an existing xml data descritpion.
        /// </summary>
        /// <param name="P">The xml data description the object is to be loaded from.</param>
        public SQU(XmlElement P, RNU TT, CRU GT) : base(P,(JCU)TT,(WQU)GT) { }

        #endregion Constructors

        #region Overrides

        public override RHU GZV(XmlElement P)
        {
            return new TGU(this, P);
        }

        public override RHU GZV(KFV P, KFV TT, TaskProgress GT)
        {
            return new TGU(this, P, TT, GT);
        }

        /// <summary>
        /// Generates the flank surface data.
        /// </summary>
        /// <param name="P">The flank.</param>
        /// <param name="TT">TaskProgress.</param>
        public override void VZV(GearFlanks P, TaskProgress TT)
        {
            // A null progress is replaced so the abort check below can always be read.
            if (TT == null)
            {
                TT = TaskProgress.NullTaskProgress;
            }

            using (BOO pointer = QXRT.LTYT.EGT())
            {
                KART(P, TT, pointer);
            }

            // Nothing is flagged after an abort. A flank is marked only when the setting is not
            // AlwaysRegenerate. Any flank other than FlankA sets the flank B flag.
            if (TT.IsAborting == false)
            {
                if (RFRT.ILJG != CALLEMEXDevTools.VfxTools.VfxEnums.ActionWhenPerformingAnalysis.AlwaysRegenerate)
                {
                    if (P == GearFlanks.FlankA)
                    {
                        ZCQT = true;
                    }
                    else
                    {
                        SCQT = true;
                    }
                }
            }
        }

        public new CRU QTGT => (CRU)base.QTGT;

        public HRU NIRT(FlankDataSource P, GearFlanks TT)
        {
            if (P == FlankDataSource.MacroDesign)
            {
                ERU source = PrimarySource;
                return new TRU(MFW,source.EPRT.GT, MFW.MRCT(TT));
            }
            else
            {
                return new GRU(MFW, QTGT.IPRT, MFW.MRCT(TT));
            }
        }

        private ERU PrimarySource
        {
            get
            {
                return (ERU)JTGT[0];
            }
        }

        public new RNU MFW => (RNU)base.MFW;

        /// <summary>
        /// The first flank geometry.
        /// </summary>
        /// <value>The flank A geometry.</value>
        public HRU VIRT => Cache.LT("FlankAGeometry", CreateFlankAGeometry);

        /// <summary>
        /// The second flank geometry.
        /// </summary>
        /// <value>The flank B geometry.</value>
        public HRU LIRT => Cache.LT("FlankBGeometry", CreateFlankBGeometry);

        /// <summary>
        /// Returns a point on the toe profile, at the face width index P.
        /// </summary>
        /// <param name="P">The row index.</param>
        /// <param name="TT">The flank the point is for.</param>
        /// <returns>The 3D point on the toe curve that is on the row specified.</returns>
        public QZP WIRT(int P, GearFlanks TT)
        {
            QZP flankBPoint = LIRT.AT[0, P];
            QZP flankAPoint = VIRT.AT[0, P];
            QZP shiftedFlankAPoint = JZP.JT(ref flankAPoint, MFW.YYRT);
            // The flank A point is shifted by YYRT before it is averaged with flank B. For flank A
            // the result is shifted back by -YYRT, so both flanks get the same midpoint in their
            // own frame. P must be a valid column of both flank grids.
            QZP midPoint = QZP.EYDG(QZP.FUCT(ref flankBPoint, ref shiftedFlankAPoint), 2d);
            if (TT != GearFlanks.FlankB)
            {
                return (JZP.JT(ref midPoint, -MFW.YYRT));
            }
            else
            {
                return (midPoint);
            }
        }

        public HRU YIRT(GearFlanks P)
        {
            if (P == GearFlanks.FlankB)
            {
                return (LIRT);
            }
            else
            {
                return (VIRT);
            }
        }

        public override EZP JZV(double P, double TT, GearFlanks GT)
        {
            HRU geometry = YIRT(GT);
            return (geometry.FT(P, TT));
        }

        /// <summary>
        /// Returns a suitable value to which to extend the tip and root profiles,
        /// beyond their max and min face width.
        /// </summary>
        /// <returns>The extension length.</returns>
        public override double QZV()
        {
            // Conical mesh always rectangular, so we need to extend the profiles a fair chunk past the tip root, because the root profile is so long.
            // Conical profiles blow up at the root, hence need to extend it more.
            if (MFW.NAGT)
                return 1.5d * MFW.XJL.ROA;
            else
                return 1.8d * MFW.XJL.ROA;
        }

        private DRU ConvexProfile => (DRU)base.LFRT;

        private DRU ConcaveProfile => (DRU)base.WFRT;

        /// <summary>
        /// The radius of the first convex profile panel's flank-A boundary end less half of PFRT (a diameter, 2 |QZV| unless overridden).
        /// </summary>
        public double BIRT
        {
            get
            {
                double radius = ConvexProfile.QG[0].UG - 0.5d * OverridableBase<double>.TGUG(PFRT);
                return radius;
            }
        }

        public override void IZV()
        {
            base.IZV();

            // Base validation runs first. The manufacturing checks apply only when NPRT is false
            // and the flank source is Manufacturing. An unset or faulty config stops meshing with
            // a GearDesignException.
            if (QTGT.NPRT == false && QTGT.CPRT == FlankDataSource.Manufacturing)
            {
                if (QTGT.IPRT == null)
                {
                    throw new GearDesignException("Cannot create FE model as no manufacturing config is selected");
                }
                else if (QTGT.IPRT.Status.EHGT == true)
                {
                    throw new GearDesignException("Cannot create FE model as selected manufacturing config has errors");
                }
            }
        }

        public int ZIRT
        {
            get
            {
                // Second order puts 5 nodes across an element edge and first order puts 3. DRU.AG
                // uses this value minus one.
                if (QSV != ElementOrder.FirstOrder)
                {
                    return (5);
                }
                else
                {
                    return (3);
                }
            }
        }

        protected override BIN CZV(TaskProgress P)
        {
            // Node lists are indexed by the row of each interior node array, so every array from
            // ENN.VJUG must have at most DXRT rows. When KFRT is true the lists stay empty and
            // only profile elements are made.
            this.interiorNodesByRow = new List<ENN>[DXRT];

            for (int u = 0; u < this.interiorNodesByRow.Length; u++)
            {
                interiorNodesByRow[u] = new List<ENN>();
            }

            // Reading these four properties forces each profile's panel list (QG) to be built
            // before interior rows are derived from the convex and concave profiles.
            foreach (DRU profile in VFRT.Cast<DRU>())
            {
                List<ENN[,]> nodes = profile.RG;
                nodes = profile.KG;
                nodes = profile.FG;
                nodes = profile.XG;
            }

            // The order is the convex flank first, then the shifted rows, then the concave flank.
            // The bore and outer node sets skip the first and last entries because they belong to
            // the profiles.
            this.interiorNodeRows = new List<ENN[,]>();

            if (KFRT == false)
            {
                double max = SFRT / 2 * MFW.YYRT; // max
                double min = (-SFRT / 2 - 1) * MFW.YYRT; // min
                interiorNodeRows.Add(ConvexProfile.IG); // this is the inter nodes for the convex flank
                int nodesAlongFaceWidth = QSV == ElementOrder.FirstOrder
                    ? OverridableBase<int>.TGUG(FFRT)
                    : OverridableBase<int>.TGUG(FFRT) * 2;
                double spacing = XBP.FU(min - max) / nodesAlongFaceWidth; // space over nodes
                // With FFRT = 4 and second order there are 8 spacings, so u runs 1 to 7 and makes
                // 7 interior rows; u = 0 and u = 8 would repeat the convex and concave profile
                // nodes added before and after this loop.
                for (int u = 1; u < nodesAlongFaceWidth; u++) // starting with one 2 skip the external nodes.
                {
                    // every second element needs to be merged (quad plate - stress singularity)
                    bool merge = ((QSV == ElementOrder.SecondOrder) && (u % 2 != 0));

                    ENN[,] nodes = ENN.VJUG(ConvexProfile.IG, -spacing * u, merge);
                    for (int row = 0; row < nodes.GetLength(0); row++)
                    {
                        for (int column = 0; column < nodes.GetLength(1); column++)
                        {
                            if (nodes[row, column] != null)
                            {
                                this.interiorNodesByRow[row].Add(nodes[row, column]);
                            }
                        }
                    }
                    this.interiorNodeRows.Add(nodes);
                }
                interiorNodeRows.Add(ConcaveProfile.PG); // this is the inter nodes for the concave flank
            }

            // -- Make block.
            BIN block = new BIN();
            block.AT = new NNN();
            foreach (List<ENN> nodeRow in interiorNodesByRow)
            {
                block.AT.RT(nodeRow);
            }

            foreach (DRU profile in VFRT.Cast<DRU>())
            {
                AddElements(block, profile.RG);
                AddElements(block, profile.KG);
                AddElements(block, profile.FG);
                AddElements(block, profile.XG);
            }

            // Interior elements exist only when interior rows were built above under the same KFRT
            // test.
            if (KFRT == false)
            {
                AddElements(block, InteriorNodeRows);
            }

            // -- Boundary Conditions
            block.PT = (GIP)MFW.SDV;

            // -- Make named datum for the bore
            block.AT.KG = GXRT;
            // Progress advances one step only after the whole block is built, so an exception
            // leaves it unchanged.
            P.IncrementProgress(1);

            return block;
        }

        protected override QQU[] RZV()
        {
            int profileCount = SFRT;

            QQU[] profiles = new QQU[profileCount];

            for (int index = 0; index < profiles.Length; index++)
            {
                // Profile indices are centred on zero with integer division: SFRT = 5 gives -2 to
                // 2, and SFRT = 4 gives -2 to 1.
                profiles[index] = new DRU(this, index - SFRT / 2);
            }

            return (profiles);
        }

        private void AddElements(BIN P, List<ENN[,]> TT)
        {
            List<OIN> elements = BIN.HG(TT, QSV);

            foreach (OIN element in elements)
            {
                P.RT(element);
            }
        }

        protected override HPN KZV(TaskProgress P, bool TT)
        {
            throw new NotSupportedException();
        }

        protected override BIN FZV(TaskProgress P)
        {
            throw new NotSupportedException();
        }

        private List<ENN>[] interiorNodesByRow;

        public List<ENN>[] KRY
        {
            get
            {
                if (interiorNodesByRow == null)
                {
                    RXRT();
                }
                return (interiorNodesByRow);
            }
        }

        /// <summary>
        /// Rack Bore Node Set.
        /// </summary>
        private NNN CreateRackBoreNodeSet()
        {
            NNN nodeSet = new NNN();

            // Profiles run from last to first. Every profile needs at least one tip mesh, and each
            // tip mesh needs the row count of the first one.
            for (int u = VFRT.Length - 1; u >= 0; u--) // width
            {

                DRU profile = (DRU)VFRT[u];
                List<ENN[,]> tipMeshes = profile.XG; // last mesh (tip)
                for (int row = 0; row < tipMeshes[0].GetLength(0); row++) // nodes vertical in column
                {
                    for (int meshIndex = 0; meshIndex < tipMeshes.Count; meshIndex++) // profile
                    {
                        if (tipMeshes[meshIndex][row, profile.XG[meshIndex].GetLength(1) - 1] != null)
                        {
                            nodeSet.ET(tipMeshes[meshIndex][row, profile.XG[meshIndex].GetLength(1) - 1]); // nodes horizontal in row - almost nodes in row because slightly curved
                        }
                    }
                }
            }

            List<ENN[,]> interiorRows = InteriorNodeRows; // Interior rows.
            // The first and last interior entries are the convex and concave profile layers, which
            // are already covered by the tip meshes above.
            for (int rowIndex = 1; rowIndex < interiorRows.Count() - 1; rowIndex++) // skip external rows.
            {
                for (int row = 0; row < interiorRows[rowIndex].GetLength(0); row++)
                {
                    // The last colum could be nothing.
                    int lastColumn = interiorRows[rowIndex].GetLength(1) - 1;
                    if (interiorRows[rowIndex][row, lastColumn] != null)
                    {
                        nodeSet.ET(interiorRows[rowIndex][row, lastColumn]);
                    }
                }
            }
            nodeSet.KG = GXRT + "BORE"; // This is here only to appear nice in the GUI

            return (nodeSet);
        }

        /// <summary>
        /// Basically Nodes on the outside of the mesh along face width direction.
        /// </summary>
        private NNN CreateOuterNodeSet()
        {
            NNN nodeSet = new NNN();

            // This section collates the toe profile *****ALONG THE MESH*****, (ONLY AS A SINGLE ITEM)
            for (int u = VFRT.Length - 1; u >= 0; u--) // for pinion u = 0 is toe
            {
                DRU profile = (DRU)VFRT[u];
                ENN[,] outerLayer = profile.QG[0].OG; // The outer most layer (tip/root)
                for (int row = 0; row < outerLayer.GetLength(0); row++)
                {
                    // Because of the way EQD nodesets work - the node does never exist though, hence starting with the merge point
                    for (int column = 1; column < outerLayer.GetLength(1); column++)
                    {
                        // If you use the inner side instead the database will serialise all nodes to the second profile.
                        nodeSet.ET(outerLayer[row, column]); //- Nodes hanging of the top of the profile.
                    }
                }
            }

            // This section collates the fundamental profile (flank or root depending on the gear)
            ENN[,] fundamentalLayer = ((DRU)BFRT).QG[0].OG; // The outer most layer (tip/root)
            List<ENN[,]> interiorRows = InteriorNodeRows; // Interior rows.
            for (int rowIndex = 1; rowIndex < interiorRows.Count() - 1; rowIndex++) // skip extreme rows because these are already incorporated in vertical profiles
            {
                // Only the last (fundamental width - 1) columns are taken. For example, an
                // interior width of 9 and a fundamental width of 4 give columns 6, 7 and 8.
                for (int column = interiorRows[rowIndex].GetLength(1) - fundamentalLayer.GetLength(1) + 1; column < interiorRows[rowIndex].GetLength(1); column++) // the nodes on the very outside that stick out
                {
                    if (interiorRows[rowIndex][0, column] != null)
                    {
                        nodeSet.ET(interiorRows[rowIndex][0, column]);
                    }
                }
            }

            nodeSet.KG = GXRT + "BORE"; // This is here only to appear nice in the GUI

            return (nodeSet);
        }

        /// <summary>
        /// NAGT also selects the shorter profile extension in QZV.
        /// </summary>
        protected override NNN XZV()
        {
            if (MFW.NAGT == true)
            {
                return (CreateRackBoreNodeSet());
            }
            else
            {
                return (CreateOuterNodeSet());
            }
        }

        private List<ENN[,]> interiorNodeRows;

        /// <summary>
        /// The rows are built on first use and cleared by IOO unless DIRT is set.
        /// </summary>
        private List<ENN[,]> InteriorNodeRows
        {
            get
            {
                if (interiorNodeRows == null)
                {
                    RXRT();
                }

                return (interiorNodeRows);
            }
        }

        public override PNM OZV
        {
            get
            {
                // A new identity transform is returned on each call, with origin KOA and unit
                // scale.
                QZP origin = QZP.KOA;
                EZP scale = new EZP(1d, 1d, 1d);
                return new PNM(ref origin, ref scale);
            }
        }

        /// <summary>
        /// Resets the objects stored state to as close to a wew object as possible.
        /// </summary>
        /// <remarks>This method can incrementally revert internal objects, with the
        /// exception of a ForceClear that will revert the entire object to a new 
        /// state</remarks>
        public override void IOO()
        {
            base.IOO();

            if (QTGT.DIRT == false)
            {
                // Clearing both caches together lets the next read of KRY or InteriorNodeRows
                // rebuild them through RXRT.
                interiorNodesByRow = null;
                interiorNodeRows = null;
            }

        }

        /// <summary>
        /// Returns a unique key represending the manufacuring config of this model.
        /// </summary>
        /// <param name="P">The settings the key is built from.</param>
        /// <param name="TT">The flank.</param>
        /// <returns>The key.</returns>
        public string DPRT(HIN P, GearFlanks TT)
        {
            // Keys are compared as whole strings, so the order of the appended parts must stay
            // fixed.
            System.Text.StringBuilder key = new System.Text.StringBuilder();

            // Append the base.
            key.Append(FZN.QT);

            // Append the globals.
            key.Append(JXRT.LT(P));

            key.Append(this.MART(TT).FG());
            key.Append(this.GART().FG());

            // Append the manufacturing configs.
            key.Append(this.HART);

            // Append the gear pair
            key.Append(this.ZXRT);

            return key.ToString();
        }

        public override int NZV(int P)
        {
            if (QSV == ElementOrder.FirstOrder)
            {
                return (MZV);
            }
            else
            {
                // In second order, even rows hold 2 * MZV - 1 nodes and odd rows hold MZV. With
                // MZV = 3 that gives 5 and 3.
                if ((P % 2) == 0)
                {
                    return (2 * MZV - 1);
                }
                else
                {
                    return (MZV);
                }
            }
        }

        /// <summary>
        /// The number of element rows in the convex flank.
        /// </summary>
        public override int DZV
        {
            get
            {
                return base.DZV;
            }
            set
            {
                base.DZV = value;
            }
        }

        /// <summary>
        /// The number of element layers in the root.
        /// </summary>
        public override int UZV
        {
            get
            {
                return base.UZV;
            }
            set
            {
                base.UZV = value;
            }
        }

        /// <summary>
        /// The number of element layers in the tip.
        /// </summary>
        public override int MZV
        {
            get
            {
                return base.MZV;
            }
            set
            {
                base.MZV = value;
            }
        }

        /// <summary>
        /// Only manufacturing data reports true here, and only then does IZV check the
        /// manufacturing config.
        /// </summary>
        public override bool YZV => QTGT.CPRT == FlankDataSource.Manufacturing;

        private HRU CreateFlankAGeometry()
        {
            // Both flanks use the current data source, and each result is cached under its own
            // key.
            return NIRT(QTGT.CPRT, GearFlanks.FlankA);
        }

        private HRU CreateFlankBGeometry()
        {
            return NIRT(QTGT.CPRT, GearFlanks.FlankB);
        }
        #endregion Overrides
    }
}
