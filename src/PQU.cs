using System;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.NodalAnalysis;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// The FE model of one gear of a gear set FE model (QTGT), from which its bending and
    /// contact stiffness elements are built.
    /// </summary>
    public abstract class PQU : BRG
    {
        protected PQU(JCU gear, WQU gearSetModel) : base(gear, gearSetModel) { }

        protected PQU(XmlElement element, JCU gear, WQU gearSetModel) : base(gear, gearSetModel) { }

        public new WQU QTGT => (WQU)base.QTGT;

        /// <summary>Where the tooth is grounded when the local displacements are taken out of the
        /// bending compliance (compliance minus the compliance with that place grounded).</summary>
        public enum GroundingLocationForComplianceMinusComplianceWithGrounded
        {
            CentreLine,
            OppositeFlank,
            HalfwayFromCentreLineToActiveFlank,
            HalfwayFromCentreLineToOppositeFlank,
        }

        public static readonly TranslatableString1Parameter HUM = "The specified inner radius must not be greater than {0}.";

        /// <summary>The gear design the model is of.</summary>
        public JCU Gear => MFW;

        /// <summary>The prefix of the names of this gear's node groups.</summary>
        public string GXRT => MFW.Name;

        /// <summary>The name of the node group of the given flank.</summary>
        public virtual string AZV(GearFlanks P) => GXRT + P.ToString();

        /// <summary>Whether the model has a web; only gears that have one say so.</summary>
        public virtual bool BZV => false;

        /// <summary>Whether the rim is left out of the model; only gears that can leave it out say so.</summary>
        public virtual bool HSV => false;

        /// <summary>Number of radial elements in the web; none without a web.</summary>
        public virtual int SZV() => 0;

        /// <summary>Number of radial elements in the transition from the rim to the web; none without a web.</summary>
        public virtual int ZZV() => 0;

        /// <summary>Weight of a stiffness node; all nodes count fully unless a gear tapers them.</summary>
        protected virtual double LZV(FHU P) => 1;

        /// <summary>
        /// Checks a specified inner radius of the model before it is used (negative for an internal
        /// gear); the base refuses one that is not a finite length.
        /// </summary>
        protected virtual void EZV(double P)
        {
            if (double.IsNaN(P) || double.IsInfinity(P))
                throw new ArgumentException("The inner radius must be a finite length.");
        }

        /// <summary>Tells the gear set FE model that this gear's model has to be built again.</summary>
        public void LTV() => QTGT.LTV();

        /// <summary>Element order, as the gear set FE model sets it.</summary>
        public ElementOrder QSV => QTGT.QSV;

        [BJV("RootElementLayers")]
        private int rootLayers;

        [BJV("ConvexFlankElementRows")]
        private int convexFlankRows;

        [BJV("TipElementLayers")]
        private int tipLayers;

        /// <summary>Number of element layers across the face width (the axial layers the section
        /// is swept in); until it is set, the estimate WZV.</summary>
        public virtual int UZV { get => rootLayers > 0 ? rootLayers : WZV(); set => rootLayers = value; }

        /// <summary>Number of element rows in the convex flank.</summary>
        public virtual int DZV { get => convexFlankRows; set => convexFlankRows = value; }

        /// <summary>Number of element layers in the tip.</summary>
        public virtual int MZV { get => tipLayers; set => tipLayers = value; }

        [BJV("ElementsAcrossTooth")]
        private int elementsAcrossTooth;

        /// <summary>Number of elements across the tooth, from flank to flank; each half, from the
        /// centre line to a flank, takes XFRT / 2 of them.</summary>
        public int XFRT { get => elementsAcrossTooth; set => elementsAcrossTooth = value; }

        [BJV("FilletElementRows")]
        private int filletRows;

        /// <summary>Number of element rows in the fillet.</summary>
        public int AFRT { get => filletRows; set => filletRows = value; }

        /// <summary>Estimate of the number of element layers in the body under the teeth: the
        /// radial layers of the model (UZV), as the face width estimate WZV takes them.</summary>
        public virtual int AART => UZV;

        public CALLEMEXDevTools.VfxTools.VfxEnums.AnalyticSingularityMethod XXRT { get; set; }

        /// <summary>
        /// What an analysis does with the model's stress compliances (ILJG): whether they are
        /// worked out at all, kept once worked out (as selected), or worked out afresh every time.
        /// </summary>
        public sealed class StressComplianceAnalysis
        {
            public CALLEMEXDevTools.VfxTools.VfxEnums.ActionWhenPerformingAnalysis ILJG { get; set; } = CALLEMEXDevTools.VfxTools.VfxEnums.ActionWhenPerformingAnalysis.AlwaysRegenerate;
        }

        /// <summary>What an analysis does with this gear's stress compliances.</summary>
        public StressComplianceAnalysis RFRT { get; } = new StressComplianceAnalysis();

        /// <summary>
        /// Whether the flanks come from manufacturing data, which IZV then checks too.
        /// </summary>
        public virtual bool YZV => false;

        /// <summary>
        /// Checks that the model can be built: the gear design must be free of errors.
        /// </summary>
        public virtual void IZV()
        {
            if (MFW.Status.EHGT)
                throw new GearAnalysisException(MFW.Name + " has errors, so its FE model cannot be built.");
        }

        public abstract RHU GZV(XmlElement element);

        public abstract RHU GZV(KFV coordinates, KFV gearCoordinates, TaskProgress progress);

        public abstract void VZV(GearFlanks flank, TaskProgress progress);

        public abstract EZP JZV(double facePosition, double radius, GearFlanks flank);

        public abstract double QZV();

        protected abstract QQU[] RZV();

        /// <summary>The teeth of the model, in the order RZV makes them (tooth ids centred on zero).</summary>
        public QQU[] VFRT => Cache.LT("Teeth", RZV);

        /// <summary>The teeth of the model as a list.</summary>
        public System.Collections.Generic.IReadOnlyList<QQU> HXRT => VFRT;

        /// <summary>The first (left-most) tooth of the model, whose outer flank bounds it.</summary>
        public QQU LFRT => VFRT[0];

        /// <summary>The last (right-most) tooth of the model, whose outer flank bounds it.</summary>
        public QQU WFRT => VFRT[VFRT.Length - 1];

        /// <summary>The central tooth of the model, the one of id 0.</summary>
        public QQU BFRT => Array.Find(VFRT, tooth => tooth.RT == 0);

        /// <summary>The nodes of the bore, where the model is grounded.</summary>
        protected abstract NNN XZV();

        /// <summary>The 2D mesh of the central tooth.</summary>
        protected abstract HPN KZV(TaskProgress P, bool TT);

        /// <summary>The nodes of the bore, where the model is grounded (XZV, worked out once).</summary>
        public NNN IXRT => Cache.LT("BoreNodes", XZV);

        /// <summary>
        /// The nodes grounded when the local displacements are taken out of the bending compliance
        /// with the centre line grounded; a model without a centre line is grounded at its bore
        /// alone, as in the default reduction.
        /// </summary>
        public virtual NNN PZV => IXRT;

        public abstract int NZV(int index);

        /// <summary>The 3D mesh of the whole model (the modelled teeth and the rim).</summary>
        protected abstract BIN CZV(TaskProgress P);

        /// <summary>The 3D mesh of the model's single tooth section.</summary>
        protected abstract BIN FZV(TaskProgress P);

        /// <summary>The 3D mesh of the model, built once (CZV); its nodes are named after the gear.</summary>
        public BIN JXRT => Cache.LT("Mesh3D", () => CZV(TaskProgress.NullTaskProgress));

        /// <summary>Builds the model's 3D mesh, which numbers its nodes and ties each plane node to
        /// its nodes along the face width; done once.</summary>
        public void RXRT() => RXRT(TaskProgress.NullTaskProgress);

        public void RXRT(TaskProgress P) => Cache.LT("Mesh3D", () => CZV(P ?? TaskProgress.NullTaskProgress));

        /// <summary>Number of teeth modelled: the central tooth and the coupled teeth either side
        /// (JSV), no more than the gear has.</summary>
        public int SFRT => Math.Min(2 * QTGT.JSV + 1, MFW.SYO);

        private readonly CALLEMEX.Utility.Property.Overridable<int> rimElements = new CALLEMEX.Utility.Property.Overridable<int>();

        /// <summary>Number of elements around the rim where no teeth are modelled: as the
        /// central tooth's mesh gives it at its rim edge (QQU.QT).</summary>
        public virtual CALLEMEX.Utility.Property.Overridable<int> FFRT
        {
            get
            {
                rimElements.SetCalculatedValue(ZFRT.QT);
                return rimElements;
            }
        }

        /// <summary>The central tooth (of id 0), from which the other teeth are taken.</summary>
        public QQU ZFRT => BFRT;

        [BJV("TeethOnly")]
        private bool teethOnly;

        /// <summary>Whether only the teeth are meshed, without the body under them.</summary>
        public bool KFRT
        {
            get => teethOnly;
            set
            {
                if (teethOnly != value)
                {
                    teethOnly = value;
                    LTV();
                }
            }
        }

        /// <summary>Estimate of the number of element layers along the face width; without a
        /// rule of its own a model keeps the number it has.</summary>
        public virtual int WZV() => rootLayers;

        /// <summary>The plane (transverse) mesh of the central tooth, made once.</summary>
        public HPN MXRT(TaskProgress P) => Cache.LT("ToothMesh2D", () => KZV(P ?? TaskProgress.NullTaskProgress, false));

        /// <summary>The flank nodes of all modelled teeth, as the node group of the flank (AZV).</summary>
        public NNN MART(GearFlanks P)
        {
            var nodes = new NNN();
            foreach (QQU tooth in VFRT)
                nodes.QT(tooth.ZT(P));
            nodes.KG = AZV(P);
            return nodes;
        }

        /// <summary>The deck lines of the node group of the flank's nodes (MART).</summary>
        public string UART(GearFlanks P) => MART(P).FG();

        /// <summary>The deck lines of each modelled tooth's node groups: its flanks and fillets.</summary>
        public string HART
        {
            get
            {
                var deck = new System.Text.StringBuilder();
                foreach (QQU tooth in VFRT)
                {
                    foreach (GearFlanks flank in new[] { GearFlanks.FlankA, GearFlanks.FlankB })
                    {
                        NNN flankNodes = new NNN(tooth.ZT(flank)) { KG = tooth.PT(flank) };
                        deck.Append(flankNodes.FG());
                        NNN filletNodes = new NNN(flank == GearFlanks.FlankA ? tooth.NT : tooth.OT) { KG = tooth.IT(flank) };
                        deck.Append(filletNodes.FG());
                    }
                }
                return deck.ToString();
            }
        }

        /// <summary>The deck lines of the node group of the bore, where the gear is held and its
        /// pilot node is coupled.</summary>
        public string ZXRT => IXRT.FG();

        /// <summary>
        /// Works out the stress compliances of the flank P: for each node of the flank's stiffness
        /// grid (EXQT, central face width division), the stresses at the fillet nodes of both
        /// flanks (NXRT into LFQT, OXRT into WFQT) under a unit load along the node's line of
        /// action, with the bore held. GT is the model's stiffness (a handle with a solver of its
        /// own, or the matrix itself).
        /// </summary>
        protected void KART(GearFlanks P, TaskProgress TT, BOO GT)
        {
            BIN mesh = JXRT;
            FHU[,] nodes = EXQT.UFQT(0).DG(P);
            var held = new bool[GT.RT];
            foreach (ENN node in IXRT)
            {
                for (int r = 0; r < 3; r++)
                    held[3 * node.CQWT + r] = true;
            }

            // The elements at each fillet node, with the node's place in each.
            var fillets = new System.Collections.Generic.HashSet<ENN>(NXRT.Cast<ENN>().Concat(OXRT.Cast<ENN>()).Where(node => node != null));
            var around = new System.Collections.Generic.Dictionary<ENN, System.Collections.Generic.List<Tuple<OIN, int>>>();
            foreach (OIN element in mesh.KT)
            {
                System.Collections.Generic.IReadOnlyList<ENN> corners = element.FT;
                for (int k = 0; k < corners.Count; k++)
                {
                    if (!fillets.Contains(corners[k]))
                        continue;
                    if (!around.TryGetValue(corners[k], out var list))
                        around[corners[k]] = list = new System.Collections.Generic.List<Tuple<OIN, int>>();
                    list.Add(Tuple.Create(element, k));
                }
            }

            EPO solver = GT.KT ?? EPO.FM();
            try
            {
                solver.XT(GT, held);
                using (TaskProgress task = (TT ?? TaskProgress.NullTaskProgress).CreateNewTask("Calculating stress compliances for " + MFW.Name, nodes.Length, true))
                {
                    foreach (FHU node in nodes)
                    {
                        if (task.IsAborting)
                            return;
                        if (node == null)
                            continue;
                        EZP direction = node.DVV;
                        double length = Math.Sqrt(direction.QOA * direction.QOA + direction.ROA * direction.ROA + direction.IOA * direction.IOA);
                        var load = new double[GT.RT];
                        load[3 * node.JDMG] = direction.QOA / length;
                        load[3 * node.JDMG + 1] = direction.ROA / length;
                        load[3 * node.JDMG + 2] = direction.IOA / length;
                        double[] displacements = solver.RT(load);

                        node.XFQT();
                        node.FFQT();
                        FilletStresses(node.LFQT, NXRT, around, displacements, mesh.PT);
                        FilletStresses(node.WFQT, OXRT, around, displacements, mesh.PT);
                        task.IncrementProgress(1);
                    }
                }
            }
            finally
            {
                if (GT.KT == null)
                    solver.Dispose();
            }
        }

        // The stress at each fillet node: the mean of its elements' stresses there.
        private static void FilletStresses(MathUtility.Vector6D[,] P, ENN[,] TT,
            System.Collections.Generic.Dictionary<ENN, System.Collections.Generic.List<Tuple<OIN, int>>> GT, double[] DT, GIP CT)
        {
            for (int row = 0; row < Math.Min(P.GetLength(0), TT.GetLength(0)); row++)
            {
                for (int column = 0; column < Math.Min(P.GetLength(1), TT.GetLength(1)); column++)
                {
                    ENN node = TT[row, column];
                    if (node == null || !GT.TryGetValue(node, out var elements))
                        continue;
                    var sum = new double[6];
                    foreach (Tuple<OIN, int> element in elements)
                    {
                        MathUtility.Vector6D stress = element.Item1.ST(DT, element.Item2, CT.ELO, CT.DWHT);
                        for (int c = 0; c < 6; c++)
                            sum[c] += stress[c] / elements.Count;
                    }
                    P[row, column] = new MathUtility.Vector6D(sum);
                }
            }
        }

        /// <summary>The FE model of the gear (its mesh and stiffness), made once.</summary>
        public THO QXRT => Cache.LT("FEModel", () => new THO(JXRT));

        /// <summary>The freedoms of each node of the solid mesh that its reductions keep: the
        /// three translations.</summary>
        public int QFRT => 3;

        /// <summary>All nodes of the model, as one set under the gear's name.</summary>
        public NNN GART() => JXRT.AT;

        /// <summary>The tooth of the given id (0 is the central tooth), or null.</summary>
        public QQU DART(int P) => Array.Find(VFRT, tooth => tooth.RT == P);

        /// <summary>The bending stiffness (stress compliance) model of the gear, once made or read.</summary>
        public RHU EXQT { get; set; }

        /// <summary>The flank stiffness model of the gear (EXQT), as the gear set FE model checks it.</summary>
        public RHU FlankStiffness => EXQT;

        /// <summary>Builds the gear's FE model and reduces it to its flank stiffness (EXQT), in SI units.</summary>
        public void GenerateStiffnesses(TaskProgress progress)
        {
            IZV();
            EXQT = GZV(null, null, progress ?? TaskProgress.NullTaskProgress);
        }

        /// <summary>Reads the saved flank stiffness of the gear.</summary>
        public void ReadData(XmlElement element) => EXQT = GZV(element);

        public void ClearStiffnesses() => EXQT = null;

        /// <summary>Marks the stress compliances of the flank (both for Worst) as not calculated.</summary>
        public void ClearStressInfluenceCoefficients(GearFlanks flank)
        {
            if (EXQT == null) return;
            if (flank != GearFlanks.FlankB) EXQT.ZCQT = false;
            if (flank != GearFlanks.FlankA) EXQT.SCQT = false;
        }

        public void GenerateInfluenceCoefficients(GearFlanks flank, TaskProgress progress) => VZV(flank, progress);

        /// <summary>Whether the stress compliances of the flank are ready.</summary>
        public bool TFQT(GearFlanks P) => EXQT != null && EXQT.TFQT(P);

        /// <summary>Whether the stress compliances of flank A are ready (held by EXQT).</summary>
        public bool ZCQT
        {
            get => EXQT != null && EXQT.ZCQT;
            set => EXQT.ZCQT = value;
        }

        /// <summary>Whether the stress compliances of flank B are ready (held by EXQT).</summary>
        public bool SCQT
        {
            get => EXQT != null && EXQT.SCQT;
            set => EXQT.SCQT = value;
        }

        /// <summary>Number of node layers along the face width (UZV element layers; the linear
        /// order has a mid layer in each element, as NZV counts them).</summary>
        public int DXRT => QSV == ElementOrder.Quadratic ? UZV + 1 : 2 * UZV + 1;

        /// <summary>Number of flank nodes across the profile (DZV element rows, with mid nodes
        /// for the linear order).</summary>
        public int UXRT => QSV == ElementOrder.Quadratic ? DZV + 1 : 2 * DZV + 1;

        /// <summary>The fillet nodes of flank A of the central tooth by face width row (the element
        /// layer boundaries) and position along the fillet.</summary>
        public ENN[,] NXRT => Cache.LT("FilletGridA", () => FilletGrid(BFRT.NT));

        /// <summary>The fillet nodes of flank B of the central tooth, as NXRT.</summary>
        public ENN[,] OXRT => Cache.LT("FilletGridB", () => FilletGrid(BFRT.OT));

        /// <summary>The fillet node grid of flank A (true) or flank B (false).</summary>
        public ENN[,] PXRT(bool P) => P ? NXRT : OXRT;

        /// <summary>Number of fillet nodes along the fillet in each face width row.</summary>
        public int WXRT => NXRT.GetLength(1);

        /// <summary>Number of face width rows of the fillet grid.</summary>
        public int RART => NXRT.GetLength(0);

        /// <summary>Face width position of each row of the fillet grid.</summary>
        public double[] QART => Cache.LT("FilletRowPositions", () =>
        {
            var positions = new double[RART];
            for (int row = 0; row < RART; row++)
            {
                for (int column = 0; column < WXRT; column++)
                {
                    if (NXRT[row, column] != null)
                    {
                        positions[row] = NXRT[row, column].FAUG.IOA;
                        break;
                    }
                }
            }
            return positions;
        });

        // Places each fillet node by its layer and plane index (DIIT, set when the node groups
        // are taken from the mesh); mid layers of the linear order fall between the rows.
        private ENN[,] FilletGrid(NNN P)
        {
            int layerStep = QSV == ElementOrder.Quadratic ? 1 : 2;
            var placed = P.Where(node => node?.DIIT != null && node.DIIT[0] % layerStep == 0).ToList();
            int columns = placed.Select(node => node.DIIT[1]).DefaultIfEmpty(-1).Max() + 1;
            var grid = new ENN[UZV + 1, columns];
            foreach (ENN node in placed)
            {
                if (node.DIIT[0] / layerStep <= UZV)
                    grid[node.DIIT[0] / layerStep, node.DIIT[1]] = node;
            }
            return grid;
        }

        private CALLEMEX.Utility.Property.Overridable<double> innerDiameter = new CALLEMEX.Utility.Property.Overridable<double>();

        /// <summary>Inner (bore) diameter of the model: twice the inner radius QZV unless
        /// overridden.</summary>
        public CALLEMEX.Utility.Property.Overridable<double> PFRT
        {
            get
            {
                innerDiameter.SetCalculatedValue(2 * Math.Abs(QZV()));
                return innerDiameter;
            }
            set
            {
                EZV((double)value / 2);
                innerDiameter = value;
                LTV();
            }
        }

        /// <summary>
        /// The deck lines that give the gear's material its density, so that its elements carry
        /// their mass; the material number is the one the gear's mesh is written with.
        /// </summary>
        public string TART
        {
            get
            {
                HIN deck = QTGT.GIRT;
                int material = deck.ZT.IndexOf(JXRT.PT) + 1;
                if (material == 0)
                {
                    deck.ZT.Add(JXRT.PT);
                    material = deck.ZT.Count;
                }
                // Density in mass per cubed length unit of the deck.
                double density = MFW.SDV.GWHT * Math.Pow(deck.IT.Scale, 3);
                return "MP,DENS," + material + "," + QEV.RT(density) + Environment.NewLine;
            }
        }

        public abstract PNM OZV { get; }
    }
}
