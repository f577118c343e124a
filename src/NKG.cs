/*
 * Runs a gear tooth's stress and fatigue analysis and draws its results with OpenGL. NKG makes one
 * SKG per contact result and one WKG for residual stress. FT then chains progress steps: an
 * optional residual stress analysis, the stress histories, the total stresses, an optional
 * additional-properties and Findley step, and a final ready flag. The drawing and range methods
 * read the total stresses, or the QCG fatigue results for the fatigue result types. They share a
 * static cache of contour options keyed by result type, so a range set by YT is seen by later
 * drawing. WKG gets its residual stresses either from an FE solve on the flank nodes or node by
 * node from the tooth profile, using the model and cached 2D mesh kept by its base YKG.
 */
namespace CALLEMEX
{
    using OpenTK.Graphics.OpenGL;
    using CALLEMEX.Gears;
    using CALLEMEX.Gears.LTCA;
    using CALLEMEX.Geometry;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.MathUtility;
    using CALLEMEX.CALLEMEXDevTools.Enums;
    using CALLEMEX.UtilityGUI;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Holds one analysis run; FT must complete its steps before NT, YT or the result properties
    /// are used.
    /// </summary>
    public sealed class NKG
    {
        /// <summary>
        /// One SKG per contact result passed to the constructor, in enumeration order;
        /// CalculateTotalStresses concatenates their HG arrays in this order.
        /// </summary>
        private readonly List<SKG> contactStressHistories = new List<SKG>();
        /// <summary>
        /// Filled by CalculateTotalStresses: every history state, then the residual state last when
        /// residual stress is enabled; stepIndex in NT and YT indexes this array.
        /// </summary>
        private AVO[] totalStresses;
        private readonly WKG residualStressAnalysis;
        private readonly DZU analysisSettings;
        private readonly WRU gearModel;
        /// <summary>
        /// Stays null until CalculateFindleyStress runs, which only happens when the HXXT setting
        /// is on; CT reports whether it is set.
        /// </summary>
        private QCG fatigueResults;

        /// <summary>
        /// The constructor runs no analysis; it only wraps the contact results, and an empty
        /// sequence is accepted here but makes FT throw.
        /// </summary>
        public NKG(WRU model, IEnumerable<RDU> contactResults, DZU settings)
        {
            // The tooth's stresses are analysed on the set's TIFF FE model of the gear.
            if (model == null)
                throw new GearAnalysisException(GTU.WVU.Format(settings.QTGT.Name));
            this.analysisSettings = settings;
            this.gearModel = model;
            this.residualStressAnalysis = new WKG(model);
            // The WKG above is created whether or not residual stress is enabled; FT decides later
            // whether its steps run.
            foreach (RDU rdu in contactResults)
            {
                this.contactStressHistories.Add(new SKG(model, rdu));
            }
        }

        /// <summary>
        /// Set only by MarkResultsReady, so it turns true only once the FT chain reaches its last
        /// step.
        /// </summary>
        public bool KT { get; private set; }

        /// <summary>Why the set's loaded tooth contact gave no results: its meshes' RJC (the features the licence
        /// refuses, or the analysis's error).</summary>
        public string NoContactResultsReason { get; set; }


        /// <summary>
        /// Static, so all instances share one options object per result type; changes made by YT
        /// persist until RT clears the cache.
        /// </summary>
        private static readonly Dictionary<TIFFResultType, ContourRangeOptions> ContourOptionsCache = new Dictionary<TIFFResultType, ContourRangeOptions>();

        /// <summary>
        /// Returns the cached options for the result type, creating and storing them on first use
        /// with the type's measurement base and transparency off.
        /// </summary>
        public static ContourRangeOptions QT(TIFFResultType resultType)
        {
            ContourRangeOptions options;
            if (!ContourOptionsCache.TryGetValue(resultType, out options))
            {
                options = new ContourRangeOptions()
                {
                    MeasurementBase = HHU.TT(resultType),
                    SupportsTransparency = false
                };
                ContourOptionsCache[resultType] = options;
            }
            return options;
        }

        /// <summary>
        /// Empties the shared cache, so the next QT call for each result type builds fresh options
        /// and drops any auto range set by YT.
        /// </summary>
        public static void RT()
        {
            ContourOptionsCache.Clear();
        }


        /// <summary>
        /// Becomes true as soon as CalculateFindleyStress assigns the QCG, before its IT call runs.
        /// </summary>
        public bool CT { get { return fatigueResults != null; } }

        /// <summary>
        /// Builds the step list from the settings; the step order guarantees that total stresses
        /// exist before the Findley step and that additional properties come just before it.
        /// </summary>
        public void FT(TaskProgress parentProgress)
        {
            // The stress history is that of the loaded tooth contact; with none there is nothing to analyse.
            if (this.contactStressHistories.Count == 0)
                throw new GearAnalysisException("The loaded tooth contact analysis has no results" + (string.IsNullOrEmpty(NoContactResultsReason) ? "." : ": " + NoContactResultsReason));
            ETM settings = gearModel.MFW.UZFT.BKXT;
            bool flag = settings.SFXT;
            bool flag2 = settings.HXXT;
            // Counts the steps added below: three always (history, total stresses, ready), one for
            // residual stress, and two for additional properties plus Findley. With both flags
            // set, that gives 6.
            int num = 3;
            if (flag)
            {
                num++;
            }
            if (flag2)
            {
                num += 2;
            }
            // The progress child is disposed when FT returns, after all steps have been queued on
            // it.
            using (TaskProgress progress = parentProgress.CreateNewTask("Task", (long)num, false, false, false))
            {
                // The residual step must come before the total stresses, because
                // CalculateTotalStresses reads the residual stress that this step stores in
                // WKG.FT.
                if (flag)
                {
                    progress.ContinueWith("Perform residual stress analysis", new Action<TaskProgress>(residualStressAnalysis.RT));
                }
                progress.ContinueWith("Calculate stress history", new Action<TaskProgress>(CalculateStressHistory)).ContinueWith("Calculate total stresses", new Action<TaskProgress>(CalculateTotalStresses));
                if (flag2)
                {
                    // VT fills the NT and OT arrays that CalculateFindleyStress passes to the QCG,
                    // so VT has to be queued before it.
                    progress.ContinueWith("Calculate additional material properties", new Action<TaskProgress>(residualStressAnalysis.VT)).ContinueWith("Calculate Findley stress", new Action<TaskProgress>(CalculateFindleyStress));
                }
                progress.ContinueWith("Results ready", new Action<TaskProgress>(MarkResultsReady));
            }
        }

        /// <summary>
        /// Sums the lengths of every history's HG array, plus one for the residual state when it is
        /// enabled; this equals the final length of totalStresses.
        /// </summary>
        private int StressStateCount
        {
            get
            {
                int num = this.contactStressHistories.Select(delegate (SKG history) { return history.HG.Length; }).Sum();
                if (this.residualStressAnalysis.XT)
                {
                    num++;
                }
                return num;
            }
        }

        private THO MeshModel
        {
            get
            {
                return this.gearModel.UTRT;
            }
        }


        /// <summary>
        /// Copies each history state through YJT into a new list and, with residual stress,
        /// combines every copy with the residual state through HRT before appending the residual
        /// state itself.
        /// </summary>
        private void CalculateTotalStresses(TaskProgress parentProgress)
        {
            // Matches the progress increments made below. For 10 history states with residual
            // stress on, StressStateCount is 11, giving 21 increments: 10 copies, 10 additions and
            // 1 append.
            int num = this.residualStressAnalysis.XT ? this.StressStateCount * 2 - 1 : this.StressStateCount;
            using (TaskProgress progress = parentProgress.CreateNewTask("Calculating total stress state", (long)num, true, false, false))
            {
                var l = new List<AVO>();
                foreach (AVO avo in contactStressHistories.SelectMany((Func<SKG, IEnumerable<AVO>>)(history => (IEnumerable<AVO>)history.HG)))
                {
                    AVO item = avo.YJT();
                    l.Add(item);
                    progress.IncrementProgress(1);
                }
                if (residualStressAnalysis.XT)
                {
                    AVO res = ResidualStresses;
                    // This runs before the residual state is appended, so HRT is never applied to
                    // the residual state itself.
                    l.ForEach(delegate (AVO stress)
                    {
                        stress.HRT(res);
                        progress.IncrementProgress(1);
                    });
                    l.Add(res);
                    progress.IncrementProgress(1);
                }
                // Replaces any earlier array, so rerunning FT rebuilds the totals from the
                // histories rather than adding to them.
                totalStresses = l.ToArray();
            }
        }


        /// <summary>
        /// The FEM method converts the residual result with YJT, and every other method with WUT;
        /// each branch reads WKG.FT, which is set by WKG.RT.
        /// </summary>
        private AVO ResidualStresses
        {
            get
            {
                if (residualStressAnalysis.AT != CALLEMEX.Gears.GearDesigns.Cylindrical.ResidualStressCalculationMethod.FEM)
                {
                    return residualStressAnalysis.FT.WUT();
                }
                return residualStressAnalysis.FT.YJT();
            }
        }

        /// <summary>
        /// Draws each element that passes ShouldDrawElement as a polygon whose vertices are
        /// coloured by their result value, with an optional black outline.
        /// </summary>
        public void NT(int stepIndex, bool drawEdges, TIFFResultType resultType, DrawingLayer layer, TIFFDrawingViewType viewType)
        {
            ContourRangeOptions options = QT(resultType);
            VVP colorGradientForChart = GetColorGradient(layer, options);
            // Culling and lighting are off while drawing, so both faces show and the per-vertex
            // colours are used unlit; both are enabled again at the end whatever their earlier
            // state was.
            OpenTK.Graphics.OpenGL.GL.Disable(EnableCap.CullFace);
            OpenTK.Graphics.OpenGL.GL.Disable(EnableCap.Lighting);
            foreach (ONO ono in this.MeshModel.LTYT.TC.VE)
            {
                bool flag = this.ShouldDrawElement(stepIndex, resultType, viewType, options, ono);
                if (flag)
                {
                    using (new QVM.HVM(PrimitiveType.Polygon))
                    {
                        foreach (LNO lno in ono.AG)
                        {
                            // Each vertex gets its own colour from the gradient, so within a
                            // polygon colours vary between nodes.
                            double value = this.GetResultValue(stepIndex, resultType, lno);
                            System.Drawing.Color color = colorGradientForChart.get_XT(value);
                            OpenTK.Graphics.OpenGL.GL.Color3(color);
                            QZP position = ((SIO)lno).ET;
                            QVM.DG(ref position);
                        }
                    }
                    // The outline reuses the element's node positions in the same order, drawn as
                    // a closed loop.
                    if (drawEdges)
                    {
                        OpenTK.Graphics.OpenGL.GL.Color3(System.Drawing.Color.Black);
                        using (new QVM.HVM(PrimitiveType.LineLoop))
                        {
                            OpenTK.Graphics.OpenGL.GL.LineWidth(0.1f);
                            VUV.QD<QZP>(ono.AG.Select<LNO, QZP>((Func<LNO, QZP>)(node => ((SIO)node).ET)), delegate (QZP point) { QVM.DG(ref point); });
                        }
                    }
                }
            }
            OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.Lighting);
            OpenTK.Graphics.OpenGL.GL.Enable(EnableCap.CullFace);
        }


        /// <summary>
        /// An element is drawn only if every node passes the KWP.XT check against the plotted
        /// contour range (applied only when the options have non-opaque elements outside that
        /// range), and, for sectioned views, every node lies in the view.
        /// </summary>
        private bool ShouldDrawElement(int stepIndex, TIFFResultType resultType, TIFFDrawingViewType viewType, ContourRangeOptions options, ONO element)
        {
            bool flag = true;
            if (options.HasSomeNonOpaqueElementsToDrawOutsideContourRange)
            {
                DoubleRange doubleRange = options.ContourValueRangeThatWillBePlotted();
                flag = element.AG.Select((Func<LNO, double>)(node => this.GetResultValue(stepIndex, resultType, node))).All(delegate (double value)
                {
                    return KWP.XT(value, doubleRange.Min, doubleRange.Max, false);
                });
            }
            // One node outside the section rejects the whole element, so elements that straddle
            // the boundary are left out.
            if (flag && viewType != TIFFDrawingViewType.FullView)
            {
                foreach (LNO lno in element.AG)
                {
                    QZP position = ((SIO)lno).ET;
                    double num = this.GetSectionBoundary(ref position);
                    if (!this.IsInView(ref position, viewType, num))
                    {
                        flag = false;
                        break;
                    }
                }
            }
            return flag;
        }



        private double SecondaryLayerOpacity
        {
            get
            {
                return 0.25;
            }
        }

        /// <summary>
        /// The default layer is drawn fully opaque, and any other layer at the 0.25 secondary
        /// opacity.
        /// </summary>
        private VVP GetColorGradient(DrawingLayer layer, ContourRangeOptions options)
        {
            return options.GetColorGradientForChart(false,
                layer == default(DrawingLayer) ? 1 : SecondaryLayerOpacity);
        }


        /// <summary>
        /// Fatigue result types read the QCG arrays at JT - 1, so a node whose JT is 1 reads
        /// element 0; von Mises reads the total stress of the given step.
        /// </summary>
        private double GetResultValue(int stepIndex, TIFFResultType resultType, SIO node)
        {
            // Von Mises needs only the total stresses; every other type throws until the Findley
            // step has run.
            if (!CT && resultType != TIFFResultType.VonMisesStress)
            {
                throw new GearAnalysisException("Fatigue Results are not calculated");
            }
            double result;
            switch (resultType)
            {
                case TIFFResultType.CrackInitRiskFactor:
                    result = this.fatigueResults.FT[node.JT - 1];
                    break;
                case TIFFResultType.MaxNormalStress:
                    result = this.fatigueResults.QT[node.JT - 1];
                    break;
                case TIFFResultType.MaxShearAmplitude:
                    result = this.fatigueResults.RT[node.JT - 1];
                    break;
                case TIFFResultType.FindleyStress:
                    result = this.fatigueResults.KT[node.JT - 1];
                    break;
                case TIFFResultType.VonMisesStress:
                    Vector6D vector6D = this.totalStresses[stepIndex].SJT(node.JT - 1);
                    result = vector6D.VonMisesStress;
                    break;
                default:
                    throw JMV.EG<TIFFResultType>(resultType);
            }
            return result;
        }

        /// <summary>
        /// Sets the cached options' automatic contour limits to the minimum and maximum of the
        /// result over the nodes in view, so later NT and TG calls for this type use that range.
        /// </summary>
        public void YT(int stepIndex, TIFFResultType resultType, TIFFDrawingViewType viewType)
        {
            ContourRangeOptions options = QT(resultType);
            options.MeasurementBase = HHU.TT(resultType);
            options.SupportsTransparency = false;
            DoubleRange doubleRange = GetResultRange(stepIndex, resultType, viewType);
            options.SetMinimumValueForContourAuto(doubleRange.Min);
            options.SetMaximumValueForContourAuto(doubleRange.Max);
        }

        /// <summary>
        /// Scans the first WOW entries of the mesh's node list by position i, using i directly as
        /// the index into the result arrays.
        /// </summary>
        private DoubleRange GetResultRange(int stepIndex, TIFFResultType resultType, TIFFDrawingViewType viewType)
        {
            if (!CT && resultType != TIFFResultType.VonMisesStress)
            {
                throw new GearAnalysisException("Fatigue Results are not calculated");
            }
            // The range is built outward from (0, 0) as values are folded in with ExpandToInclude.
            var result = new DoubleRange(0, 0);
            List<LNO> lnos = gearModel.UTRT.LTYT.TC.OE.ToList();
            for (int i = 0; i < MeshModel.WOW; i++)
            {
                QZP position = ((SIO)lnos[i]).ET;
                double num = this.GetSectionBoundary(ref position);
                if (this.IsInView(ref position, viewType, num))
                {
                    switch (resultType)
                    {
                        case TIFFResultType.FindleyStress:
                            result.ExpandToInclude(this.fatigueResults.KT[i]);
                            break;
                        case TIFFResultType.CrackInitRiskFactor:
                            result.ExpandToInclude(this.fatigueResults.FT[i]);
                            break;
                        case TIFFResultType.MaxNormalStress:
                            result.ExpandToInclude(this.fatigueResults.QT[i]);
                            break;
                        case TIFFResultType.MaxShearAmplitude:
                            result.ExpandToInclude(this.fatigueResults.RT[i]);
                            break;
                        case TIFFResultType.VonMisesStress:
                            Vector6D vector6D = this.totalStresses[stepIndex].SJT(i);
                            result.ExpandToInclude(vector6D.VonMisesStress);
                            break;
                        default:
                            throw JMV.EG<TIFFResultType>(resultType);
                    }
                }
            }
            return result;
        }


        /// <summary>
        /// Gives the ROA value separating the upper and lower sections at this node's QOA, from the
        /// main profile's JR and QR points.
        /// </summary>
        private double GetSectionBoundary([In] [CEG] ref QZP position)
        {
            GSM u = this.gearModel.SPRT.MainProfile;
            UZP jr = u.JR;
            UZP qr = u.QR;
            // The boundary depends only on the absolute value of QOA, so it is mirrored on both
            // sides. For example, with JR = (ROA 10, QOA 2), QR = (ROA 3, QOA -1) and a node with
            // QOA 1: 10 + (2 - 1) / 1 * 3 = 13. QR.QOA must be non-zero for the result to be
            // finite.
            return jr.ROA + (Math.Abs(jr.QOA) - Math.Abs(position.QOA)) / -qr.QOA * qr.ROA;
        }

        /// <summary>
        /// Nodes exactly on the boundary count as both upper and lower, and nodes with QOA 0 count
        /// as both left and right.
        /// </summary>
        private bool IsInView([In] [CEG] ref QZP position, TIFFDrawingViewType viewType, double boundary)
        {
            switch (viewType)
            {
                case TIFFDrawingViewType.FullView:
                    return true;
                case TIFFDrawingViewType.UpperSectionFull:
                    return position.ROA >= boundary;
                case TIFFDrawingViewType.LowerSectionFull:
                    return position.ROA <= boundary;
                case TIFFDrawingViewType.LowerSectionLeftSide:
                    return position.ROA <= boundary && position.QOA <= 0;
                case TIFFDrawingViewType.LowerSectionRightSide:
                    return position.ROA <= boundary && position.QOA >= 0;
                default:
                    throw JMV.EG<TIFFDrawingViewType>(viewType);
            }
        }

        /// <summary>
        /// Returns the mesh model's VQEG result on each read.
        /// </summary>
        public PNM HG
        {
            get
            {
                return this.MeshModel.VQEG();
            }
        }

        /// <summary>
        /// Always uses full opacity, unlike NT, whose opacity depends on the layer.
        /// </summary>
        public GJE TG(TIFFResultType resultType)
        {
            VVP colorGradientForChart = QT(resultType).GetColorGradientForChart(false, 1.0);
            return new VEE(colorGradientForChart, HHU.P(resultType), HHU.TT(resultType));
        }



        /// <summary>
        /// Runs every history's RT with the same progress object, in list order.
        /// </summary>
        private void CalculateStressHistory(TaskProgress progress)
        {
            this.contactStressHistories.ForEach(delegate (SKG history) { history.RT(progress); });
        }

        private void CalculateFindleyStress(TaskProgress progress)
        {
            // Needs totalStresses and the arrays filled by VT, which the FT step order provides.
            this.fatigueResults = new QCG(this.totalStresses, residualStressAnalysis.NT, residualStressAnalysis.OT);
            this.fatigueResults.IT(progress, this.analysisSettings.UZFT.YKXT);
        }

        /// <summary>
        /// Last queued step; reaching it sets KT.
        /// </summary>
        private void MarkResultsReady(TaskProgress progress)
        {
            this.KT = true;
        }

    }


    /// <summary>
    /// Residual stress for the tooth, plus the per-node material values NT and OT that feed the
    /// Findley calculation.
    /// </summary>
    public sealed class WKG : YKG
    {
        private readonly ETM stressSettings;
        private AVO residualStress;
        private double[] primaryMaterialProperties;
        private double[] secondaryMaterialProperties;

        /// <summary>
        /// Keeps the stress settings object, so XT and AT reflect that object's current SFXT and
        /// NFXT values.
        /// </summary>
        public WKG(WRU model) : base(model)
        {
            this.stressSettings = model.MFW.UZFT.BKXT;
        }

        public AVO FT
        {
            get
            {
                return this.residualStress;
            }
            private set
            {
                this.residualStress = value;
            }
        }

        public bool XT
        {
            get
            {
                return this.stressSettings.SFXT;
            }
        }

        public CALLEMEX.Gears.GearDesigns.Cylindrical.ResidualStressCalculationMethod AT
        {
            get
            {
                return this.stressSettings.NFXT;
            }
        }


        /// <summary>
        /// With the FEM method, solves an FE load case that constrains the flank nodes and loads
        /// the nodes; otherwise, each node's stress comes from its place on the profile.
        /// </summary>
        public override void RT(TaskProgress parentProgress)
        {
            if (this.stressSettings.NFXT == CALLEMEX.Gears.GearDesigns.Cylindrical.ResidualStressCalculationMethod.FEM)
            {
                using (TaskProgress progress = parentProgress.CreateNewTask("Residual Stress Analysis", 4L, true, false, false))
                {
                    // These locals are declared outside the step lambdas so each step can see what
                    // the previous step assigned.
                    BOO feModel = null;
                    PSN solver = null;
                    PHO loadCase = null;
                    progress.ContinueWith("Creating FE Model", () =>
                    {
                        feModel = this.BT.UTRT.LTYT;
                        ((LLO<POO>)feModel.FGT).get_DUT(1).XTT = 1.0;
                    }).ContinueWith("Applying Boundary Conditions", () =>
                    {
                        solver = new PSN(feModel, new RNO());
                        loadCase = this.KT(0);
                        solver.AT(loadCase);
                    }).ContinueWith("Preparing for Analysis", new Action<TaskProgress>(solver.IT)).ContinueWith("Processing Results", () =>
                    {
                        // The residual stress is the list from the first results entry of the
                        // solved load case.
                        this.FT = VUV.DG<AVO>((IReadOnlyList<AVO>)((FHO)loadCase).TD.First<KeyValuePair<ResultsType, List<AVO>>>().Value);
                    });
                }
            }
            else
            {
                // The progress total is the 2D mesh node count, and the loop increments it once
                // per node, including nodes it skips.
                using (TaskProgress progress = parentProgress.CreateNewTask("Calculating Residual Stresses", (long)((YIN)ZT).AT.TG, true, false, false))
                {
                    // Sized to the FE model's node count and given the FE model's PM, so it can be
                    // indexed by the same one-based node IDs as the other stress states.
                    AVO avo = AVO.OJT(this.BT.UTRT.WOW, DataType.Static);
                    avo.PM = this.BT.UTRT.LTYT.PM;
                    foreach (ENN item in ((YIN)ZT).AT)
                    {
                        // On abort, this returns before FT is assigned, so FT keeps its earlier
                        // value.
                        if (progress.IsAborting)
                        {
                            return;
                        }
                        Proflare profile = this.BT.SPRT;
                        QZP qzp;
                        QZP position = item.FAUG;
                        // FM yields a value from the node position and an output point; nodes
                        // whose output point equals QZP.KOA get no entry.
                        double num = profile.FM(ref position, out qzp);
                        if (!qzp.Equals(QZP.KOA))
                        {
                            double num2 = this.stressSettings.RXXT(num);
                            double num3 = this.stressSettings.JXXT(num2);
                            UZP uzp = UZP.COA;
                            // When RXXT's result is near zero (below 1E-08), the direction comes
                            // from the main profile at the parameter found for the point; a NaN
                            // parameter leaves the default UZP.COA.
                            if (Math.Abs(num2) < 1E-08)
                            {
                                double num4 = profile.MainProfile.BD(JZP.WT(ref qzp));
                                if (!double.IsNaN(num4))
                                {
                                    uzp = profile.MainProfile.LQ(num4).LUUG();
                                }
                            }
                            else
                            {
                                // Otherwise the direction comes from the offset between the
                                // profile point and the node, with its QOA negated before LUUG.
                                position = item.FAUG;
                                EZP offset = QZP.HVIT(ref qzp, ref position);
                                UZP global = JZP.EG(ref offset);
                                uzp = new UZP(global.ROA, -global.QOA).LUUG();
                            }
                            if (!uzp.SEUG)
                            {
                                UZP uzp2 = UZP.SOIT(num3, uzp);
                                // Written at ID CQWT + 1. Only the first two of six components are
                                // set, the second always non-positive through -Math.Abs; the other
                                // four are zero.
                                avo.KQT(item.CQWT + 1, new double[]
                                {
                                    uzp2.QOA,
                                    -Math.Abs(uzp2.ROA),
                                    0.0,
                                    0.0,
                                    0.0,
                                    0.0
                                });
                            }
                        }
                        progress.IncrementProgress(1);
                    }
                    this.FT = avo;
                }
            }
        }

        /// <summary>
        /// Ignores the index. It constrains every node typed as inner or outer flank contact,
        /// attaches the loads from CT(0) and sets CD and KD.
        /// </summary>
        protected override PHO KT(int loadCaseIndex)
        {
            PHO pHO = new PHO();
            // AsParallel without ordering returns constraints in no fixed order, but the foreach
            // below adds them to the load case one at a time on the calling thread.
            ParallelQuery<KHO> parallelQuery = from node in ((YIN)ZT).AT.AsParallel<ENN>()
                                               where node.REMG.Contains(NodeType.InnerFlankContact) || node.REMG.Contains(NodeType.OuterFlankContact)
                                               select CreateNodeConstraint(node);
            foreach (KHO T in parallelQuery)
            {
                pHO.PD(T);
            }
            pHO.OD(CT(0));
            pHO.CD = true;
            pHO.KD = true;
            return pHO;
        }


        /// <summary>
        /// Builds one constraint per node that fixes Tx and Ty. For CQWT 4 at ROA 2 and QOA 3, the
        /// item IDs are [5, 5] and the values are [2, -3].
        /// </summary>
        private static KHO CreateNodeConstraint(ENN node)
        {
            DegreeOfFreedomType[] array = new DegreeOfFreedomType[]
            {
                DegreeOfFreedomType.Tx,
                DegreeOfFreedomType.Ty
            };
            // Repeats the node's one-based ID once for each degree of freedom, so both entries
            // point at the same node.
            int[] itemIDs = (from index in new int[array.Length]
                             select node.CQWT + 1).ToArray<int>();
            double[] values = new double[]
            {
                node.FAUG.ROA,
                -node.FAUG.QOA
            };
            return new KHO(itemIDs, array, values, 0.0);
        }

        /// <summary>
        /// Ignores the index. It gives every mesh node a load from GetLoadValue and drops any load
        /// whose magnitude is 1E-12 or less.
        /// </summary>
        protected override UHO CT(int loadCaseIndex)
        {
            UHO uHO = new UHO();
            ParallelQuery<TTO> parallelQuery = from pair in (from node in ((YIN)ZT).AT.AsParallel<ENN>()
                                                             select this.PairWithLoadValue(node))
                                               where Math.Abs(pair.Item2) > 1E-12
                                               select new TTO(pair.Item1.CQWT + 1, pair.Item2);
            foreach (TTO load in parallelQuery)
            {
                uHO.TT((HTO)load);
            }
            return uHO;
        }

        /// <summary>
        /// Maps the node position through the profile's AM, then the settings' RXXT and EXXT, in
        /// that order.
        /// </summary>
        private double GetLoadValue(ENN node)
        {
            QZP position = node.FAUG;
            return this.stressSettings.EXXT(this.stressSettings.RXXT(this.BT.SPRT.AM(ref position)));
        }

        public double[] NT
        {
            get
            {
                return this.primaryMaterialProperties;
            }
            private set
            {
                this.primaryMaterialProperties = value;
            }
        }

        public double[] OT
        {
            get
            {
                return this.secondaryMaterialProperties;
            }
            private set
            {
                this.secondaryMaterialProperties = value;
            }
        }
        /// <summary>
        /// Reallocates both arrays at the mesh node count, then fills them in parallel; each node
        /// writes only its own CQWT slot, so CQWT values must be distinct and below that count.
        /// </summary>
        public void VT(TaskProgress parentProgress)
        {
            using (TaskProgress progress = parentProgress.CreateNewTask("Calculating Additional Properties", (long)((YIN)ZT).AT.TG, true, false, false))
            {
                this.NT = new double[((YIN)ZT).AT.TG];
                this.OT = new double[((YIN)ZT).AT.TG];
                ((YIN)ZT).AT.AsParallel<ENN>().ForAll(delegate (ENN node)
                {
                    // The count is raised before the node is computed, so the progress can reach
                    // its total slightly ahead of the last results.
                    progress.IncrementProgress(1);
                    this.CalculateAdditionalProperties(node);
                });
            }
        }

        /// <summary>
        /// Shares its first steps with GetLoadValue (AM, then RXXT), then branches through VXXT
        /// into XXXT for NT and FXXT for OT, where FXXT also takes the raw AM value.
        /// </summary>
        private void CalculateAdditionalProperties(ENN node)
        {
            QZP position = node.FAUG;
            double num = this.BT.SPRT.AM(ref position);
            double num2 = this.stressSettings.RXXT(num);
            double num3 = this.stressSettings.VXXT(num2);
            this.NT[node.CQWT] = this.stressSettings.XXXT(num3);
            this.OT[node.CQWT] = this.stressSettings.FXXT(num3, num);
        }

        private Tuple<ENN, double> PairWithLoadValue(ENN node)
        {
            return Tuple.Create<ENN, double>(node, this.GetLoadValue(node));
        }
    }



    /// <summary>
    /// Base for analyses of one gear model; subclasses build their FE load cases through KT and CT
    /// and may override RT to run the analysis.
    /// </summary>
    public abstract class YKG : IDisposable
    {
        private readonly WRU model;
        /// <summary>
        /// Per-instance store; ZT keeps the 2D mesh in it under the key "Gear2DMesh".
        /// </summary>
        private readonly HGV cache = new HGV();
        protected YKG(WRU model)
        {
            this.model = model;
        }

        protected HGV YT
        {
            get
            {
                return this.cache;
            }
        }

        protected WRU BT
        {
            get
            {
                return this.model;
            }
        }

        /// <summary>
        /// Looks up the 2D mesh through the cache's LT, passing a factory that builds the mesh with
        /// DNRT and calls OT on its AT before returning it.
        /// </summary>
        protected HPN ZT
        {
            get
            {
                return ((MGV<string, object>)this.YT).LT<HPN>("Gear2DMesh", delegate ()
                {
                    HPN mesh = this.BT.DNRT();
                    ((YIN)mesh).AT.OT();
                    return mesh;
                });
            }
        }

        /// <summary>
        /// Does nothing unless a subclass overrides it; WKG overrides it with the residual stress
        /// analysis.
        /// </summary>
        public virtual void RT(TaskProgress progress)
        {
        }

        protected abstract PHO KT(int loadCaseIndex);
        protected abstract UHO CT(int loadCaseIndex);
        /// <summary>
        /// Holds no resources to release; the body is empty.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
