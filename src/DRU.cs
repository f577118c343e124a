using System.Collections.Generic;
using System.Linq;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Gears;
using CALLEMEX.Gears.FEModel.Conical;

namespace CALLEMEX
{
    /// <summary>
    /// A convenience class representing one profile. Collates many MRU classes together.
    /// </summary>
    public sealed class DRU : QQU
    {
        #region Constructors

        public DRU(SQU P, int TT) : base(P, TT) { }

        #endregion

        #region Properties

        /// <summary>
        /// The number of total layers.
        /// </summary>
        public int JG => KT.DXRT;

        public new SQU KT => (SQU)base.KT;

        public new RNU CT => (RNU)base.CT;

        private List<MRU> panels = null;

        /// <summary>
        /// The Profile mesh panels from tip-to-root.
        /// </summary>
        public List<MRU> QG
        {
            get
            {
                // Panels are built once on first read and kept. In second order the odd layers are
                // merged, so the layer count JG decides how many merged panels exist.
                if (panels == null)
                {
                    panels = new List<MRU>();
                    for (int layer = 0; layer < JG; layer++)
                    {
                        // every second element needs to be merged (quad plate)
                        bool merge = ((KT.QSV == ElementOrder.SecondOrder) && (layer % 2 != 0));
                        panels.Add(new MRU(KT, layer, RT, merge));
                    }
                }
                return (panels);
            }
        }

        /// <summary>
        /// The fillet nodes for each element layer.
        /// </summary>
        public List<ENN[,]> RG
        {
            get
            {
                // Each read returns a new list, but the arrays inside come from the cached panels.
                List<ENN[,]> nodes = new List<ENN[,]>();
                foreach (MRU panel in QG)
                {
                    nodes.Add(panel.AG);
                }
                return (nodes);
            }
        }

        /// <summary>
        /// The free nodes of each element layer.
        /// </summary>
        public List<ENN[,]> KG
        {
            get
            {
                List<ENN[,]> nodes = new List<ENN[,]>();
                foreach (MRU panel in QG)
                {
                    nodes.Add(panel.IG);
                }
                return (nodes);
            }
        }

        /// <summary>
        /// The designed nodes of each element layer.
        /// </summary>
        public List<ENN[,]> FG
        {
            get
            {
                List<ENN[,]> nodes = new List<ENN[,]>();
                foreach (MRU panel in QG)
                {
                    nodes.Add(panel.PG);
                }
                return (nodes);
            }
        }

        /// <summary>
        /// The nucleus nodes of each element layer.
        /// </summary>
        public List<ENN[,]> XG
        {
            get
            {
                List<ENN[,]> nodes = new List<ENN[,]>();
                foreach (MRU panel in QG)
                {
                    nodes.Add(panel.OG);
                }
                return (nodes);
            }
        }

        /// <summary>
        /// The number of interval nodes between the first and second layer.
        /// </summary>
        public int AG => KT.ZIRT - 1;

        /// <summary>
        /// The nodes in the first layer.
        /// </summary>
        public ENN[,] IG
        {
            get
            {
                // Each row holds FilletNodeCount entries followed by AG entries. Column 0 of PG is
                // read from the bottom row upward, so the fillet order is reversed.
                int fillCount = FilletNodeCount, width = fillCount + AG;
                ENN[,] layerNodes = new ENN[JG, width];

                // Fill in the internal layer of nodes.
                for (int layer = 0; layer < JG; layer++)
                {

                    // Load the top nodes save them
                    for (int index = 0; index < fillCount; index++)
                    {
                        int[] bounds = { QG[layer].PG.GetLength(1) - 1, QG[layer].PG.GetLength(0) - 1 };
                        layerNodes[layer, index] = QG[layer].PG[bounds[1] - index, 0];
                    }

                    // Load the interior nodes in.
                    for (int index = 0; index < AG; index++)
                    {
                        int[] bounds = { QG[layer].OG.GetLength(0) - 1, QG[layer].OG.GetLength(1) - 1 };
                        // Nucleus column 0 is skipped, so indices 1 to AG fill the rest. The last
                        // row of each panel is used here, while PG below uses row 0.
                        layerNodes[layer, index + fillCount] = QG[layer].OG[bounds[0], index + 1];
                    }
                }
                return (layerNodes);
            }
        }

        /// <summary>
        /// The nodes in the second layer.
        /// </summary>
        public ENN[,] PG
        {
            get
            {
                int fillCount = FilletNodeCount, width = fillCount + AG;
                ENN[,] layerNodes = new ENN[JG, width];

                // Fill in the internal layer of nodes.
                for (int layer = 0; layer < JG; layer++)
                {

                    // Load the top nodes save them
                    for (int index = 0; index < fillCount; index++)
                    {
                        int[] bounds = { QG[layer].IG.GetLength(1) - 1, QG[layer].IG.GetLength(0) - 1 };
                        // This matches IG above but reads each panel's IG arrays and the first
                        // nucleus row.
                        layerNodes[layer, index] = QG[layer].IG[bounds[1] - index, 0];
                    }

                    // Load the exterior nodes in
                    for (int index = 0; index < AG; index++)
                    {
                        layerNodes[layer, index + fillCount] = QG[layer].OG[0, index + 1];
                    }
                }
                return (layerNodes);
            }
        }

        /// <summary>
        /// The number of nodes filling the gap made by the fillet.
        /// </summary>
        private int FilletNodeCount
        {
            get
            {
                // Integer division applies. XFRT = 5 gives 5 in second order and 3 in first order,
                // and XFRT = 6 gives 7 and 4.
                if (KT.QSV != ElementOrder.FirstOrder)
                {
                    return 2 * (KT.XFRT / 2) + 1;
                }
                else
                {
                    return KT.XFRT / 2 + 1;
                }
            }
        }

        /// <summary>
        /// TT must be a valid row of P, and null entries are copied as they are.
        /// </summary>
        private ENN[] GetRow(ENN[,] P, int TT)
        {
            ENN[] row = new ENN[P.GetLength(1)];
            for (int column = 0; column < P.GetLength(1); column++)
            {
                row[column] = P[TT, column];
            }
            return (row);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets a node set for this flank.
        /// </summary>
        /// <param name="P">Flank A or B.</param>
        /// <remarks>
        /// Only suitable if the profile layer is made up of a single set (regardless of if the profile has decimation).
        /// That is the case for the convex flank / and the concave flank.
        /// </remarks>
        /// <returns>The node set.</returns>
        protected override NNN UT(GearFlanks P)
        {
            int rowIndex;
            // Flank B takes the first row of each fillet array and any other flank takes the last
            // row. Every fillet array must have the row count of the first one.
            if (P == GearFlanks.FlankB)
            {
                rowIndex = 0;
            }
            else
            {
                rowIndex = (RG[0].GetLength(0) - 1);
            }
            List<ENN> nodes = new List<ENN>();
            
            foreach (ENN[,] filletNodes in RG)
            {
                ENN[] edgeNodes = GetRow(filletNodes, rowIndex); // The nodes on the edge
                foreach (ENN node in edgeNodes)
                {
                    if (node != null)
                    {
                        nodes.Add(node);
                    }
                }
            }
            NNN nodeSet = new NNN();
            nodeSet.QT(nodes);

            nodeSet.KG = PT(P);
            return (nodeSet);
        }

        /// <summary>
        /// Gets a node set for this profile type.
        /// </summary>
        /// <param name="P">Convex or Concave.</param>
        /// <remarks>
        /// Only suitable if the profile layer is made up of a single set (regardless of if the profile has decimation).
        /// That is the case for the convex flank / and the concave flank.
        /// </remarks>
        /// <returns>The node set.</returns>
        protected override NNN MT(GearFlanks P)
        {
            List<ENN[,]> layers;
            // Flank B uses the free nodes and any other flank uses the designed nodes. The last
            // row is taken in both cases and null nodes are left out.
            if (P == GearFlanks.FlankB)
            {
                layers = KG;
            }
            else
            {
                layers = FG;
            }
            List<ENN> nodes = new List<ENN>();
            
            foreach (ENN[,] layerNodes in layers)
            {
                ENN[] edgeNodes = GetRow(layerNodes, (layerNodes.GetLength(0) - 1));
                foreach (ENN node in edgeNodes)
                {
                    if (node != null)
                    {
                        nodes.Add(node);
                    }
                }
            }
            NNN nodeSet = new NNN();
            nodeSet.QT(nodes);

            nodeSet.KG = IT(P);
            return (nodeSet);
        }
        #endregion
    }
}
