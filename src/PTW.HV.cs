namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Xml;
    using System.ComponentModel;
    using Gears;
    using Gears.LTCA;
    using Geometry;
    using MastaAPIUtility;
    using MastaAPIUtility.UnitsAndMeasurements;
    using MathUtility;
    using NodalAnalysis;
    using CALLEMEXDevTools.VfxTools.VfxEnums;
    using Utility;
    using Utility.Property;
    using Utility.Translation;

    [Description("Cylindrical Meshed Gear Load Distribution Analysis")]
    public sealed class GHU
      : DynamicReportableProperty
      , OEV
    {
        private readonly RDU meshAnalysis;
        private readonly Boolean useSecondGear;
        private ZJU contactCharts;
        private GQU contactChartsText;

        /// <summary>
        /// Initializes a new instance of the <see cref="GHU"/> class. 
        /// </summary>
        /// <param name="analysis">The mesh analysis.</param>
        /// <param name="secondGear">if set to <c>true</c> [use second gear].</param>
        public GHU(RDU analysis, Boolean secondGear)
        {
            this.meshAnalysis = analysis;
            useSecondGear = secondGear;
        }

        /// <summary>
        /// Gets the contact patch.
        /// </summary>
        /// <param name="resultType">The result type.</param>
        /// <param name="minimumPitch">The minimum pitch.</param>
        /// <param name="minimumProfile">The minimum profile.</param>
        [WUL(ApiName = "ContactPatch")]
        public TYP QCQT(ContactResultType resultType, Int32 minimumPitch, Int32 minimumProfile)
        {
            // Both overloads choose the first or second gear in the mesh the same way, through
            // useSecondGear.
            CJG contactResults = meshAnalysis.QCQT;
            DZU gear = useSecondGear ? meshAnalysis.ITGT.MFW : meshAnalysis.PTGT.MFW;
            FYP map = contactResults.YT(gear, resultType);
            TYP result = JOM.GT(map, minimumPitch, minimumProfile, default(ClipExtrapolatedPointMethod));
            return result;
        }

        /// <summary>
        /// Gets the contact patch convex hull.
        /// </summary>
        /// <param name="resultType">The resultType.</param>
        /// <param name="option">if set to <c>true</c> [option].</param>
        [WUL(ApiName = "ContactPatch")]
        public TYP QCQT(ContactResultType resultType, Boolean option)
        {
            CJG contactResults = meshAnalysis.QCQT;
            DZU gear = useSecondGear ? meshAnalysis.ITGT.MFW : meshAnalysis.PTGT.MFW;
            TYP result = contactResults.OT(gear, resultType, option);
            return result;
        }

        [WUL]
        public void RCQT(ContactResultType resultType, Boolean option, String filePath)
        {
            // The extension is always forced to .txt before the report is written; KCQT called
            // directly keeps the path as passed.
            filePath = Path.ChangeExtension(filePath, ".txt");
            KCQT(resultType, option, filePath);
        }

        public void KCQT(ContactResultType resultType, Boolean option, String filePath)
        {
            DZU gear = useSecondGear ? meshAnalysis.ITGT.MFW : meshAnalysis.PTGT.MFW;
            AOV contactReport = (AOV)meshAnalysis.EAQT(gear, resultType, option, filePath);
            contactReport.Perform();
        }

        [SFL("Name")]
        public string Name
        {
            get
            {
                if (useSecondGear)
                    return meshAnalysis.ITGT.Name;
                else
                    return meshAnalysis.PTGT.Name;
            }
        }

        [Description("The unsigned nominal torque not including the Application and Dynamic Factors")]
        [SFL("Nominal Torque", MeasurementType.Torque)]
        public Double ICDT
        {
            get
            {
                if (!useSecondGear)
                    return this.meshAnalysis.DDGT.WBQT;
                else
                    return this.meshAnalysis.DDGT.LBQT;
            }
        }

        [Description("The unsigned torque used as input into the analysis. This is equal to the Nominal Torque multiplied by the Application and Dynamic Factors.")]
        [SFL("Torque (Scaled by Application and Dynamic Factors)", MeasurementType.Torque)]
        public Double TZO
        {
            get
            {
                if (!useSecondGear)
                    return this.meshAnalysis.WBQT;
                else
                    return this.meshAnalysis.LBQT;
            }
        }

        public DZU BNL
        {
            get
            {
                return !useSecondGear ? this.meshAnalysis.PTGT.MFW : this.meshAnalysis.ITGT.MFW;
            }
        }

        [SFL("Is Loaded on Tip?")]
        public Boolean CCQT
        {
            get
            {
                // Reports true as soon as any tip node on any contact line carries more force per
                // unit length than the TSQT threshold. This relies on the force array and the node
                // list having the same order and length.
                foreach (PDU contactLine in meshAnalysis.UAQT().Cast<PDU>())
                {
                    Double[] forces = contactLine.KVQT(ContactResultType.ForcePerUnitLength);
                    // Which node flag counts as tip depends on which gear this report is for; see
                    // IsTipNode.
                    Boolean[] isTip = contactLine.IHRT.DT.Select<QYU.NWU, Boolean>(IsTipNode).ToArray<Boolean>();
                    for (Int32 index = 0; index < forces.Length; ++index)
                    {
                        if (isTip[index] && forces[index] > meshAnalysis.TSQT)
                            return true;
                    }
                }
                return false;
            }
        }

        [SFL("Maximum Von Mises Root Stress (Tension)", MeasurementType.StressStiffnessPressure)]
        public Double FCQT
        {
            get
            {
                // Tension results use PXQT and compression results use NXQT. The same pairing
                // holds in the three properties below.
                return this.meshAnalysis.YIQT.LT((JCU)this.BNL, meshAnalysis.PXQT, StressResultsType.VMS);
            }
        }

        [SFL("Maximum Principal Root Stress (Tension)", MeasurementType.StressStiffnessPressure)]
        public Double XCQT
        {
            get
            {
                return this.meshAnalysis.YIQT.LT((JCU)this.BNL, meshAnalysis.PXQT, StressResultsType.UVV);
            }
        }

        [SFL("Maximum Von Mises Root Stress (Compression)", MeasurementType.StressStiffnessPressure)]
        public Double ACQT
        {
            get
            {
                return this.meshAnalysis.YIQT.LT((JCU)this.BNL, meshAnalysis.NXQT, StressResultsType.VMS);
            }
        }

        [SFL("Maximum Principal Root Stress (Compression)", MeasurementType.StressStiffnessPressure)]
        public Double ICQT
        {
            get
            {
                return this.meshAnalysis.YIQT.LT((JCU)this.BNL, meshAnalysis.NXQT, StressResultsType.UVV);
            }
        }

        [ExpandableProperty("Contact Charts")]
        public ZJU PCQT
        {
            get
            {
                // The charts are built lazily once and then cached; later changes to the analysis
                // are not picked up.
                if (contactCharts == null)
                {
                    GDU gear = useSecondGear ? meshAnalysis.ITGT : meshAnalysis.PTGT;
                    contactCharts = new ZJU(meshAnalysis, gear);
                }
                return contactCharts;
            }
        }

        [ExpandableProperty("Contact Charts As Text File", PropertyRestrictions.ReadOnly)]
        public GQU NCQT
        {
            get
            {
                if (contactChartsText == null)
                {
                    GDU gear = useSecondGear ? meshAnalysis.ITGT : meshAnalysis.PTGT;
                    contactChartsText = new GQU(meshAnalysis, gear);
                }
                return contactChartsText;
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                    yield return property;

                // The chart properties are hidden unless JDGT holds and QTGT is not a face gear
                // set's load distribution analysis.
                if (!(meshAnalysis.JDGT && !(meshAnalysis.QTGT is FaceGearSetLoad_mTE)))
                {
                    yield return () => this.PCQT;
                    yield return () => this.NCQT;
                }

                // Root stress properties are hidden when the flag for this gear is false: KAQT for
                // the first gear, RAQT for the second.
                if (!(!useSecondGear ? meshAnalysis.KAQT : meshAnalysis.RAQT))
                {
                    yield return () => this.FCQT;
                    yield return () => this.XCQT;
                    yield return () => this.ACQT;
                    yield return () => this.ICQT;
                }
            }
        }

        /// <summary>
        /// Returns a string which represents the object instance.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Returns node.FT for the first gear, otherwise node.CT.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private Boolean IsTipNode(QYU.NWU node)
        {
            return !useSecondGear ? node.FT : node.CT;
        }
    }

    [Description("Gear Bending Stiffness")]
    public abstract class RHU : PTU
    {
        [BJV("FlankAStressCompliancesReady")]
        private Boolean flankAStressCompliancesReady;

        [BJV("FlankBStressCompliancesReady")]
        private Boolean flankBStressCompliancesReady;

        private readonly KFV coordinateSystem;
        private readonly KFV gearCoordinateSystem;

        private List<VTU> faceWidthPositions;

        public abstract VTU HVV(Int32 facePosition);

        /// <summary>
        /// Initializes a new instance of the <see cref="RHU"/> class. 
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="coordinates">The coordinate system.</param>
        /// <param name="gearCoordinates">The gear coordinate system.</param>
        /// <param name="progress">The progress.</param>
        protected RHU(PQU data, KFV coordinates, KFV gearCoordinates, TaskProgress progress)
          : base(data)
        {
            // Order matters: the coordinate systems must be stored before the reduction, and CGMG
            // and FGMG run on the reduced model. An abort inside ReduceStiffness returns early,
            // yet the two calls below still run.
            coordinateSystem = coordinates;
            gearCoordinateSystem = gearCoordinates;
            Name = MPN.WTMG;
            ReduceStiffness(progress);
            // The face width positions of the flank nodes just placed, as a saved model rebuilds them.
            YCQT();
            CGMG(gearCoordinateSystem);
            FGMG(gearCoordinateSystem, coordinateSystem);
        }

        [ParameterDescription("Gear Name")]
        private static readonly TranslatableString1Parameter StiffnessReductionMessage = (TranslatableString1Parameter)"Performing Stiffness Reduction for {0}";
        [ParameterDescription("Gear Name")]
        private static readonly TranslatableString1Parameter LocalDeflectionReductionMessage = (TranslatableString1Parameter)"Performing Stiffness Reduction to Remove Local Deflections for {0}";

        /// <summary>
        /// Initializes a new instance of the <see cref="RHU"/> class. 
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="element">The XML element.</param>
        protected RHU(PQU data, XmlElement element)
          : base(data, element)
        {
            // Face width positions are rebuilt before loading, since UFQT(0) must already exist to
            // receive the saved compliances.
            YCQT();
            // Saved compliances are read only for flanks flagged ready, which matches what YGO
            // writes.
            if (ZCQT)
                UFQT(0).KG(element["FlankAStressCompliances"], GearFlanks.FlankA);
            if (SCQT)
                UFQT(0).KG(element["FlankBStressCompliances"], GearFlanks.FlankB);
        }

        protected override void YGO(XmlElement element, Boolean flag)
        {
            base.YGO(element, flag);
            // Each flank's compliances are written only when that flank is flagged ready, which
            // keeps saving and loading symmetric.
            if (ZCQT)
            {
                XmlElement xmlElement = HRV.WT(element, "FlankAStressCompliances");
                UFQT(0).FG(xmlElement, GearFlanks.FlankA);
            }
            if (SCQT)
            {
                XmlElement xmlElement = HRV.WT(element, "FlankBStressCompliances");
                UFQT(0).FG(xmlElement, GearFlanks.FlankB);
            }
        }

        /// <summary>
        /// Gets number of circumferential divisions.
        /// </summary>
        public Int32 VCQT
        {
            get { return UFQT(0).CT; }
        }

        public Int32 LCQT
        {
            // One less than the number of face width positions; with five positions this gives 4.
            get { return WCQT.Count - 1; }
        }

        /// <summary>
        /// Gets the face width positions.
        /// </summary>
        public List<VTU> WCQT
        {
            get { return faceWidthPositions; }
            set { faceWidthPositions = value; }
        }

        public void YCQT()
        {
            WCQT = new List<VTU>();
            foreach (VTU unit in BCQT().Select((Int32 position) => HVV(position)))
                WCQT.Add(unit);
        }

        /// <summary>
        /// Changes the flank.
        /// </summary>
        /// <param name="flank">The flank.</param>
        public void IBV(GearFlanks flank)
        {
            foreach (VTU unit in WCQT)
                unit.OT(flank);
        }

        /// <summary>
        /// Finds the face positions which have gear flanks assigned.
        /// </summary>
        public List<Int32> BCQT()
        {
            List<Int32> facePositions = new List<Int32>();
            // The where clause reads facePositions while the loop adds to it, so each FYET is kept
            // once. For FYET values 2, 0, 2, 1 the result is 0, 1, 2 after sorting.
            IEnumerable<FHU> enumerable = from p in DGMG.Cast<FHU>()
                                          where !facePositions.Contains(p.FYET)
                                          select p;
            foreach (FHU node in enumerable)
            {
                facePositions.Add(node.FYET);
            }

            facePositions.Sort();
            return facePositions;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [flankA stiffness stress compliances ready].
        /// </summary>
        public Boolean ZCQT
        {
            get { return this.flankAStressCompliancesReady; }
            set { this.flankAStressCompliancesReady = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [flankB stiffness stress compliances ready].
        /// </summary>
        public Boolean SCQT
        {
            get { return flankBStressCompliancesReady; }
            set { flankBStressCompliancesReady = value; }
        }

        /// <summary>
        /// Gets the stress matrix.
        /// </summary>
        /// <param name="division">The division.</param>
        /// <param name="flank">Face compliance flank.</param>
        public FHU[,] HFQT(Int32 division, GearFlanks flank)
        {
            return UFQT(division).DG(flank);
        }

        /// <summary>
        /// Determines whether [face compliance flank enable] [the specified flank].
        /// </summary>
        public Boolean TFQT(GearFlanks flank)
        {
            // Any value other than FlankA is treated as FlankB.
            switch (flank)
            {
                case GearFlanks.FlankA:
                    return ZCQT;
                case GearFlanks.FlankB:
                    return SCQT;
                default:
                    return SCQT;
            }
        }

        /// <summary>
        /// Gets the globalised stiffness matrix.
        /// </summary>
        /// <param name="stiffnessMatrix">The stiffness matrix.</param>
        /// <param name="edge">The load edge.</param>
        /// <param name="division">The division index.</param>
        /// <param name="flank">The flank.</param>
        public void GFQT(UNN stiffnessMatrix, EBM edge, Int32 division, GearFlanks flank)
        {
            GFQT(stiffnessMatrix, 1.0, edge, division, flank);
        }

        /// <summary>
        /// Gets the globalised stiffness matrix.
        /// </summary>
        /// <param name="stiffnessMatrix">The stiffness matrix.</param>
        /// <param name="scale">The scale.</param>
        /// <param name="edge">The load edge.</param>
        /// <param name="division">The division index.</param>
        /// <param name="flank">The flank.</param>
        public void GFQT(UNN stiffnessMatrix, Double scale, EBM edge, Int32 division, GearFlanks flank)
        {
            // A zero scale adds nothing, so the assembly into the matrix is skipped.
            if (scale != 0.0)
                UFQT(division).TG(stiffnessMatrix, scale, edge, flank);
        }

        /// <summary>
        /// Calulates the stress matrix.
        /// </summary>
        public void DFQT()
        {
            WCQT.ForEach(unit => unit.LT());
        }

        /// <summary>
        /// Gets the face width division by index.
        /// </summary>
        /// <param name="division">The division.</param>
        /// <returns>A division of the tooth.</returns>
        public VTU UFQT(Int32 division)
        {
            // Returns null when no position has this division, and every caller then dereferences
            // it, so the division must exist.
            IEnumerable<VTU> source = WCQT.Where((VTU unit) => unit.AT == division);

            return source.FirstOrDefault<VTU>();
        }

        /// <summary>
        /// Gets the bending stress concentration factor.
        /// </summary>
        /// <param name="flank">The flank.</param>
        /// <returns>The resultant stress concentration factor.</returns>
        public Double MFQT(GearFlanks flank)
        {
            // The factor is worked out on division 0 only.
            VTU middleface = UFQT(0);

            // Two edges are built on the stress grid: toe to heel at mid-height, and bottom to top
            // at mid-circumference. Integer halving picks the lower middle index when the count is
            // even.
            UZP lowertoewhereloadisapplied = middleface.DG(flank)[0, middleface.XT / 2].QYV;
            UZP lowerheelwhereloadisapplied = middleface.DG(flank)[VCQT - 1, middleface.XT / 2].QYV;
            UZP lowerfacewhereloadisapplied = middleface.DG(flank)[middleface.FT / 2, 0].QYV;
            UZP upperfacewhereloadisapplied = middleface.DG(flank)[middleface.FT / 2, middleface.XT - 1].QYV;

            EBM toeload = new EBM(lowertoewhereloadisapplied, lowerheelwhereloadisapplied);
            EBM faceload = new EBM(lowerfacewhereloadisapplied, upperfacewhereloadisapplied);

            MatrixMxN globalinvk = YSL.DenseMatrix;
            Double result = 0;

            List<EBM> belist = new List<EBM>();
            belist.Add(toeload);
            belist.Add(faceload);

            foreach (EBM edge in belist)
            {
                VectorND unitloadsolution;

                // A fresh unit-load vector is built for each edge, so the two solutions do not add
                // together.
                UNN unitloadycp = new UNN(((IAN)YSL).WOW, 3);
                GFQT(unitloadycp, edge, 0, flank);

                try
                {
                    unitloadsolution = VectorND.SOIT(globalinvk, unitloadycp.OMMG());
                }
                catch (StiffnessSolveException e)
                {
                    // When NBO.P is set the original solver exception is written out and rethrown
                    // unchanged; otherwise it is wrapped as a gear analysis exception.
                    if (NBO.P)
                    {
                        CALLEMEXConsole.WriteLine(e.Message);
                        throw;
                    }
                    throw new GearAnalysisException(e.Message, e);
                }

                // The edge is split into 20 slices, and the stress each slice gives under the unit
                // load is summed.
                Int32 projectedslices = 20;
                List<UZP> loadlist = edge.XE(projectedslices);
                Double totalforce = loadlist.Sum((UZP loadwidth) => middleface.RG(unitloadsolution, loadwidth, flank));

                // Each edge adds 0.5 / (totalforce · BM), so the result averages the two edges.
                // For example, totalforce 4 and BM 2 give 0.0625 from that edge. A total force of
                // zero gives an infinite scale.
                Double scale = 1.0 / totalforce;
                result += scale * 0.5 / edge.BM;
            }
            return result;
        }

        /// <summary>
        /// Gets the stress.
        /// </summary>
        /// <param name="globalSolution">The global solution.</param>
        /// <param name="loadWidth">The load width.</param>
        /// <param name="division">The division.</param>
        /// <param name="flank">The face compliance flank.</param>
        public EZP EFQT(VectorND globalSolution, OTU loadWidth, Int32 division, GearFlanks flank)
        {
            return UFQT(division).VT(globalSolution, loadWidth, flank);
        }

        /// <summary>
        /// Gets the stress.
        /// </summary>
        /// <param name="globalSolution">The global solution.</param>
        /// <param name="loadWidth">The load width.</param>
        /// <param name="division">The division.</param>
        /// <param name="flank">The face compliance flank.</param>
        public Double JFQT(VectorND globalSolution, OTU loadWidth, Int32 division, GearFlanks flank)
        {
            return UFQT(division).RG(globalSolution, loadWidth, flank);
        }

        /// <summary>
        /// The counter runs across all slices, flank A then flank B per slice, so DGMG must hold
        /// exactly one FHU per flank node in that same order, or the cast and indexing go out of
        /// step.
        /// </summary>
        public void QFQT()
        {
            var j = 0;
            foreach (QQU slice in LVQT.HXRT)
            {
                AssignFlankNodes(slice, GearFlanks.FlankA, ref j);
                AssignFlankNodes(slice, GearFlanks.FlankB, ref j);
            }

            // Orders the nodes by each node's JDMG, which AssignFlankNodes has just set.
            RSO.GT<JPN, Int32>(DGMG, node => node.JDMG);
        }

        private void AssignFlankNodes(QQU slice, GearFlanks flank, ref Int32 index)
        {
            NNN flankNodes = flank == GearFlanks.FlankA ? slice.WT : slice.YT;
            foreach (ENN flankNode in flankNodes)
            {
                FHU element = (FHU)DGMG[index];
                element.FYET = slice.RT;
                element.JDMG = flankNode.CQWT;
                element.LJIT = flankNode.FAUG;
                // Only entries 0, 1 and 3 of DIIT are read; entry 3 equal to 1 sets VFQT and any
                // other value clears it.
                Int32[] indices = flankNode.DIIT;
                Int32 firstIndex = indices[0];
                Int32 secondIndex = indices[1];
                Int32 flag = indices[3];
                element.VFQT = flag == 1;
                element.PFQT = firstIndex;
                element.NFQT = secondIndex;
                element.ZRGT = flank;
                ++index;
            }
        }

        private void ReduceStiffness(TaskProgress progress)
        {
            LVQT.RXRT(progress);
            NNN groundedDofs = new NNN();
            groundedDofs.QT(LVQT.IXRT);
            NNN activeDofs = new NNN();

            // Generate the full active DOF set

            foreach (QQU slice in LVQT.HXRT)
            {
                // When the gear is reduced to the centre line and an analytic singularity method
                // is chosen, the slice's LT DOFs stand in for the flank A set (WT); flank B DOFs
                // are always active.
                if (GVV && LVQT.XXRT != default(AnalyticSingularityMethod))
                    activeDofs.QT(slice.LT);
                else
                    activeDofs.QT(slice.WT);
                activeDofs.QT(slice.YT);
            }
            // Add stiffness to all active DOFs to ensure they are all solvable
            CQW(activeDofs.TG, 3, 0);

            BOO sharedMatrix = LVQT.QXRT.LTYT;

            var reductionGroundingTasks = new Dictionary<ReductionGroundingType, VNN>();
            reductionGroundingTasks.Add(ReductionGroundingType.DefaultReduction, new VNN(groundedDofs.ST, activeDofs.ST));

            // Add Centre Line centre of compression reduction as required
            if (GVV)
            {
                reductionGroundingTasks.Add(ReductionGroundingType.ReductionWithCentreLineGrounded, new VNN(LVQT.PZV.ST, activeDofs.ST));
            }

            using (var memorymappedFile = sharedMatrix.JGT())
            {
                // Both reduction tasks run in parallel over one memory-mapped copy of the shared
                // stiffness matrix. Each task creates its own solver and multiplier, so no solver
                // state is shared between threads; the final flag passes whether the process is
                // 64-bit.
                OHV.GT.ET(reductionGroundingTasks, (reductionGroundingTask, loopState) =>
                {
                    // Break stops scheduling further tasks but does not interrupt one already
                    // running; the abort checks after the loop keep a partly reduced result from
                    // being used.
                    if (progress.IsAborting)
                        loopState.Break();

                    // Create an individual progress bar for the reduction
                    TranslatableString1Parameter message = reductionGroundingTask.Key == ReductionGroundingType.DefaultReduction ? StiffnessReductionMessage : LocalDeflectionReductionMessage;
                    using (TaskProgress reductionTask = progress.CreateNewTask(
                        message.Format(LVQT.MFW.Name),
                        1,
                        true,
                        false,
                        false))
                    using (EPO matrixSolver = EPO.FM())
                    using (BOO lessMessyMatrixMultiplierX = BOO.ZTT(memorymappedFile, matrixSolver))
                    {
                        reductionGroundingTask.Value.DT(lessMessyMatrixMultiplierX, LVQT.QFRT, reductionTask);
                    }
                }, Environment.Is64BitProcess);
            }

            if (progress.IsAborting)
                return;

            // With the AsSelected action the default reduction result is not combined here and YSL
            // is left untouched; only the flank nodes are assigned below.
            Boolean intelligentDegreeOfFreedomReduction = LVQT.RFRT.ILJG == ActionWhenPerformingAnalysis.AsSelected;

            if (!intelligentDegreeOfFreedomReduction)
            {
                NodalMatrix factoredNodalMatrix = reductionGroundingTasks[ReductionGroundingType.DefaultReduction].UT;
                if (progress.IsAborting)
                    return;

                // The centre-line grounded result is merged into the default one, so YSL holds
                // both reductions only when GVV is true.
                NodalMatrix combinedNodalMatrix = factoredNodalMatrix.ADUG();

                if (GVV)
                {
                    if (progress.IsAborting)
                        return;

                    NodalMatrix factoredNodalMatrixCentreLineReduced = reductionGroundingTasks[ReductionGroundingType.ReductionWithCentreLineGrounded].UT;
                    combinedNodalMatrix = NodalMatrix.HVIT(combinedNodalMatrix, factoredNodalMatrixCentreLineReduced.ADUG());
                }
                YSL = combinedNodalMatrix;
            }
            if (progress.IsAborting)
                return;

            // Flank nodes are assigned last, after YSL is set, and only when the run was not
            // aborted.
            QFQT();
        }

        private enum ReductionGroundingType
        {
            DefaultReduction,
            ReductionWithCentreLineGrounded
        }

        /// <summary>
        /// Determines if gear is reduced to the tip
        /// </summary>
        public virtual bool TVV => true;

        /// <summary>
        /// Determines if gear is reduced to centre line
        /// </summary>
        public virtual bool GVV => false;
    }

    [Description("Gear Contact Stiffness")]
    public abstract class XHU : PTU
    {
        private Boolean option;
        private Int32 facePositionIndex;
        private GearFlanks flank;

        /// <summary>
        /// Initializes a new instance of the <see cref="XHU"/> class. 
        /// </summary>
        /// <param name="data">The data.</param>
        protected XHU(PQU data)
          : base(data)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XHU"/> class. 
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="element">The XML element.</param>
        protected XHU(PQU data, XmlElement element)
          : base(data, element)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XHU"/> class. 
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="gearFlank">The flank.</param>
        /// <param name="faceWidthIndex">Face width index.</param>
        /// <param name="positionIndex">Facewidth position index.</param>
        /// <param name="optionValue">if set to <c>true</c> [option].</param>
        protected XHU(PQU data, GearFlanks gearFlank, Int32 faceWidthIndex, Int32 positionIndex, Boolean optionValue)
          : base(data)
        {
            // Registers face width index DOFs, one per node, with no offset.
            CQW(faceWidthIndex, 1, 0);
            CTV(true);
            Name = MPN.WTMG;
            LVQT = data;
            VRL = optionValue;
            SFQT = positionIndex;
            ZRGT = gearFlank;
        }

        /// <summary>
        /// The nodes of the element as finite element nodes (position and global number).
        /// </summary>
        public List<ENN> KRY => DGMG.Select(node => node.MDMG).ToList();

        public Boolean VRL
        {
            get { return this.option; }
            set { this.option = value; }
        }

        public Int32 SFQT
        {
            get { return facePositionIndex; }
            set { facePositionIndex = value; }
        }

        public GearFlanks ZRGT
        {
            get { return this.flank; }
            set { this.flank = value; }
        }

        /// <summary>
        /// Adds contact normals.
        /// </summary>
        /// <param name="bending">The bending.</param>
        public void HXQT(RHU bending)
        {
            TXQT(bending);
        }

        /// <summary>
        /// Adds contact normals.
        /// </summary>
        /// <param name="bending">The bending.</param>
        public void TXQT(RHU bending)
        {
            foreach (IHU contactElement in DGMG.Cast<IHU>())
                contactElement.UXQT(bending);
        }

        /// <summary>
        /// Lets go of the element's nodes and compliances.
        /// </summary>
        public void Dispose()
        {
            DGMG.Clear();
            YSL = null;
        }
    }
}
