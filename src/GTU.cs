/*
 * Runs a gear mesh load distribution analysis and gathers its results over a set of roll angles.
 * Each roll angle has its own RTU analysis held in VXQT. Most result properties combine these
 * analyses: they take ranges, means, peak-to-peak spreads and counts, or build per-angle series
 * that OVV pairs with a gear. WXW drives a run: it checks for issues, calls VDO, solves roll angle
 * 0 first and the rest in parallel, then records the outcome in the JDGT, MDGT, EDGT and RJC
 * flags. Derived values are memoised either in Cache under string keys or in private fields, and
 * IOO clears both kinds.
 */
namespace CALLEMEX
{
    using CALLEMEX.Gears;
    using CALLEMEX.Gears.LTCA;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.MathUtility;
    using CALLEMEX.NodalAnalysis;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.ModelValidation;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.Utility.Translation;
    using CALLEMEX.UtilityGUI;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;

    [Description("Gear Mesh Load Distribution Analysis")]
    public abstract class GTU : DKG
    {
        /// <summary>
        /// Backing store for VXQT, one analysis per roll angle; it stays null until something
        /// assigns VXQT.
        /// </summary>
        private RTU[] analysesAtSingleRotation;
        /// <summary>
        /// Lazily built union of each analysis's MIQT range; IOO resets it.
        /// </summary>
        private DoubleRange combinedRange;
        /// <summary>
        /// Per-angle CLV values memoised by FAQT; this is a field, not a Cache entry, so only IOO
        /// clears it.
        /// </summary>
        private List<double> cachedClvValues;
        [BJV("IsAdvancedLTCA")]
        private bool isAdvancedLtca;
        /// <summary>
        /// Shared by QCQT, which stores the contact surface under this key, and IOO, which checks
        /// the key before releasing the surfaces.
        /// </summary>
        private const string ContactSurfaceCacheKey = "ContactSurface";

        public abstract int RVV { get; }

        public abstract int KVV { get; }

        public abstract GFV CVV { get; }

        public abstract GearFlanks XVV { get; }

        public abstract double IVV { get; }

        /// <summary>
        /// Called by WXW with the mesh index and mesh count, before the per-angle contact analyses
        /// are solved.
        /// </summary>
        public abstract void VDO(TaskProgress P, int TT, int GT);

        public abstract GFV PVV { get; }

        public abstract GFV[] NVV(JCU P);

        /// <summary>
        /// Pairs one value per roll angle with the given gear; every XAQT…ZAQT wrapper and SAQT
        /// route through it.
        /// </summary>
        public abstract List<UZP> OVV(List<double> P, PHU TT, bool GT = true);

        /// <summary>
        /// Factory that Cache.LT calls the first time QCQT is read.
        /// </summary>
        protected abstract CJG VVV();

        /// <summary>
        /// When true, UAQT reverses its sorted result list.
        /// </summary>
        public abstract bool LVV { get; }

        public abstract string BVV { get; }

        public abstract List<UZP> SVV(PHU P, bool TT = true);

        public abstract string HLV { get; }

        public abstract string TLV { get; }

        public abstract GFV GLV { get; }

        /// <summary>
        /// Issues collected here are filtered by WOL.CT in WXW, and any that remain stop the run.
        /// </summary>
        protected abstract IEnumerable<UVL> ULV();

        public abstract double JLV(JCU P);

        /// <summary>
        /// Memo for TPQT, where -1 means not yet computed; IOO resets it to -1.
        /// </summary>
        private int firstIndexWithMoreTeethInContact = -1;

        protected GTU(CCU P, ITU TT) : base(P, TT)
        {
        }

        protected GTU(System.Xml.XmlElement P, CCU TT, ITU GT) : base(P, TT, GT)
        {
        }

        [ParameterDescription("Gear Name")]
        public static readonly TranslatableString1Parameter VVU = "Stiffness not known for {0}. In order to run the analysis go to the FE Model database and generate the stiffness.";
        [ParameterDescription("Gear Name")]
        public static readonly TranslatableString1Parameter LVU = "Deflection from bending is not included for {0}.";
        [ParameterDescription("Gear Set Name")]
        public static readonly TranslatableString1Parameter WVU = "Gear Set {0} does not have an FE Model specified.";

        /// <summary>
        /// Chooses the GSV or TSV issue list from UUGT.QTGT depending on QTGT.OVQT and drops the
        /// issues WOL.CT accepts. It returns the negation of VUV.TG on what is left, which is the
        /// same test WXW uses to mark a run as failed.
        /// </summary>
        public bool QXQT(out IReadOnlyList<UVL> P)
        {
            IEnumerable<UVL> issues = QTGT.OVQT ? UUGT.QTGT.GSV : UUGT.QTGT.TSV;
            P = issues.Where((issue) => !WOL.CT(issue)).ToList();
            return !VUV.TG(P);
        }

        public ITU QTGT => (ITU)base.QTGT;

        [SFL("Load Case Name")]
        public string YDW => QTGT.DDGT.Name;

        public RQU UUGT => MFW.UUGT;

        [SFL("Actual Total Contact Ratio", MeasurementType.Dimensionless)]
        public double RXQT => QIQT.Average();

        /// <summary>
        /// While JDGT is false the results are not ready, so the eight result properties are added
        /// to the base list. ELV and RLV would throw if they were read in that state.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                if (!JDGT)
                {
                    yield return () => RXQT;
                    yield return () => ELV;
                    yield return () => TIQT;
                    yield return () => RLV;
                    yield return () => LXQT;
                    yield return () => WXQT;
                    yield return () => AIQT;
                    yield return () => OXQT;
                }
            }
        }

        /// <summary>
        /// True only for advanced analysis with a UUGT present, and only when UUGT.MFRT accepts
        /// both gears' MFW.
        /// </summary>
        public bool KXQT
        {
            get
            {
                if (!AXQT || UUGT == null)
                {
                    return false;
                }
                return UUGT.MFRT(ITGT.MFW) && UUGT.MFRT(PTGT.MFW);
            }
        }

        public RHU CXQT => ITGT.EXQT;

        public RHU FXQT => PTGT.EXQT;

        public int LCQT => CXQT.LCQT;

        /// <summary>
        /// Memoised under a Cache key with RVV entries. Each entry i is coefficient ×
        /// ln((2i+1)/(2i−1)), where the coefficient is 2(1 − KWP.RT(DWHT)) / (π·ELO) of gear ITGT.
        /// For example, i=1 gives coefficient × ln 3 ≈ 1.099 × coefficient and i=2 gives
        /// coefficient × ln(5/3) ≈ 0.511 × coefficient. Entry 0 is never written and stays 0, and
        /// an RVV of 1 or less leaves no computed entries.
        /// </summary>
        public double[] XXQT
        {
            get
            {
                double[] factors;
                if (Cache.FT("InfluenceFactorsForContactDeflection", out factors) == false)
                {
                    double coefficient = 2 * (1 - KWP.RT(ITGT.SDV.DWHT)) /
                               (Math.PI * ITGT.SDV.ELO);
                    int count = RVV;
                    double[] values = new double[count];
                    for (int i = 1; i < count; ++i)
                    {
                        double T = 2 * i;
                        double value = coefficient * Math.Log((T + 1) / (T - 1));
                        values[i] = value;
                    }
                    Cache["InfluenceFactorsForContactDeflection"] = factors = values;
                }
                return factors;
            }
        }

        public virtual bool FVV => false;

        /// <summary>
        /// Contact surfaces are released only when analyses exist and a surface was actually built
        /// and cached. Each surface is copied to a local because a foreach variable cannot be
        /// passed by ref to QVM.HU.
        /// </summary>
        public override void IOO()
        {
            if (VXQT != null)
            {
                if (Cache.PT(ContactSurfaceCacheKey))
                {
                    foreach (HWM surface in QCQT.TG.Values)
                    {
                        HWM surfaceToRelease = surface;
                        QVM.HU(ref surfaceToRelease);
                    }
                }
            }
            base.IOO();
            // These three memos live in fields rather than Cache, so base.IOO does not reset them
            // and they must be cleared here.
            cachedClvValues = null;
            combinedRange = null;
            firstIndexWithMoreTeethInContact = -1;
        }

        [SFL("Analysis Name")]
        public string DXW
        {
            get
            {
                if (!AXQT)
                {
                    return "Basic LTCA";
                }
                return "Advanced LTCA";
            }
        }

        [SFL("Is Advanced LTCA?", MeasurementType.Dimensionless)]
        public bool AXQT
        {
            get
            {
                return isAdvancedLtca;
            }

            // Only a real change of value calls QTGT.Cache.AT(), so assigning the current value
            // again leaves the shared cache alone.
            set
            {
                if (isAdvancedLtca != value)
                {
                    isAdvancedLtca = value;
                    QTGT.Cache.AT();
                }
            }
        }

        /// <summary>
        /// Returns false without UUGT. Otherwise it asks the UUGT of ITGT when P is ITGT.MFW, and
        /// the UUGT of PTGT for any other P, about flank XVV.
        /// </summary>
        public bool IXQT(JCU P)
        {
            if (UUGT == null)
            {
                return false;
            }
            bool result = P == ITGT.MFW ? ITGT.UUGT.TFQT(XVV) : PTGT.UUGT.TFQT(XVV);
            return result;
        }

        public GearFlanks PXQT => XVV;

        /// <summary>
        /// FlankB maps to FlankA, and every other value maps to FlankB.
        /// </summary>
        public GearFlanks NXQT
        {
            get
            {
                if (PXQT == GearFlanks.FlankB)
                {
                    return GearFlanks.FlankA;
                }
                return GearFlanks.FlankB;
            }
        }

        /// <summary>
        /// Memoised count with three cases. Advanced analysis with UUGT present and QTGT.OVQT false
        /// takes UUGT.LBV(XVV), QTGT.OVQT true gives 1, and everything else, including advanced
        /// analysis without UUGT, takes PLG.LYY.IEUT. Many loops index VXQT up to this count, so
        /// they rely on it matching the array length.
        /// </summary>
        [SFL("Number of Roll Angles", MeasurementType.Dimensionless)]
        public virtual int AVV
        {
            get
            {
                const string key = "NumberOfRollAngles";
                int count;
                if (Cache.FT(key, out count) == false)
                {
                    if (AXQT && UUGT != null && !QTGT.OVQT)
                    {
                        count = UUGT.LBV(XVV);
                    }
                    else if (QTGT.OVQT)
                    {
                        count = 1;
                    }
                    else
                    {
                        count = PLG.LYY.IEUT;
                    }
                    Cache[key] = count;
                }
                return count;
            }
        }

        [NamedObjectList("Load Distribution Analyses at Single Rotation")]
        public IReadOnlyList<RTU> OXQT => VXQT == null ? null : new List<RTU>(VXQT);

        public RTU[] VXQT
        {
            get
            {
                return analysesAtSingleRotation;
            }
            set
            {
                analysesAtSingleRotation = value;
            }
        }

        [SFL("Minimum Force Per Unit Length", MeasurementType.ForcePerUnitLength)]
        public double LXQT => YXQT.Min;

        [SFL("Maximum Force Per Unit Length", MeasurementType.ForcePerUnitLength)]
        public double WXQT => YXQT.Max;

        /// <summary>
        /// Memoised range of strip loads per unit length. Analyses whose range is null are skipped
        /// until a first non-null range seeds the result, and later ones widen it through
        /// ExpandToInclude. With no analyses, null is cached.
        /// </summary>
        public DoubleRange YXQT
        {
            get
            {
                const string key = "StripLoadsPerUnitLengthRange";
                DoubleRange range = null;
                if (Cache.FT(key, out range) == false)
                {
                    foreach (RTU analysis in VXQT)
                    {
                        if (range == null)
                        {
                            range = analysis.YXQT;
                            continue;
                        }
                        if (analysis.YXQT != null)
                        {
                            range.ExpandToInclude(analysis.YXQT);
                        }
                    }
                    Cache[key] = range;
                }
                return range;
            }
        }

        /// <summary>
        /// Series combination of the two gears' stiffnesses, kA·kB/(kA+kB); for example 2 and 3
        /// give 6/5 = 1.2.
        /// </summary>
        [SFL("Estimated Mesh Stiffness (Bending) From FE Model", MeasurementType.MeshStiffness, UVL.StillExperimental)]
        public double BXQT
        {
            get
            {
                double stiffnessA = SXQT;
                double stiffnessB = ZXQT;
                return stiffnessA * stiffnessB / (stiffnessA + stiffnessB);
            }
        }

        /// <summary>
        /// Computed once by EstimateGearBStiffnessPerUnitLength and then served from Cache.
        /// </summary>
        public double ZXQT => Cache.LT<double>("EstimatedGearBStiffnessPerUnitLengthFromFEModel", EstimateGearBStiffnessPerUnitLength);

        public double SXQT => Cache.LT<double>("EstimatedGearAStiffnessPerUnitLengthFromFEModel", EstimateGearAStiffnessPerUnitLength);

        /// <summary>
        /// Fraction of all grid points in the force-per-unit-length results whose MT exceeds TT.
        /// For example, a 4×5 grid with 5 points above the threshold gives 0.25.
        /// </summary>
        public double HAQT(JCU P, double TT, bool GT)
        {
            YOM results = QCQT.NT(P, ContactResultType.ForcePerUnitLength, NVV(P), GT);
            int count = 0;
            for (int i = 0; i != results.QCIT; ++i)
            {
                for (int j = 0; j != results.RCIT; ++j)
                {
                    if (results.JCIT[i, j].MT > TT)
                    {
                        ++count;
                    }
                }
            }
            return count / (double)(results.QCIT * results.RCIT);
        }

        /// <summary>
        /// Fraction of the QCIT first-index positions whose VUV.PD slice has at least one point
        /// with MT above TT.
        /// </summary>
        public double TAQT(JCU P, double TT, bool GT)
        {
            YOM results = QCQT.NT(P, ContactResultType.ForcePerUnitLength, NVV(P), GT);
            int count = 0;
            for (int i = 0; i != results.QCIT; ++i)
            {
                if (VUV.PD(results.JCIT, i).Any(point => point.MT > TT))
                {
                    ++count;
                }
            }
            return count / (double)results.QCIT;
        }

        /// <summary>
        /// Same as TAQT, but it counts over the RCIT positions using the VUV.HU slices.
        /// </summary>
        public double GAQT(JCU P, double TT, bool GT)
        {
            YOM results = QCQT.NT(P, ContactResultType.ForcePerUnitLength, NVV(P), GT);
            int count = 0;
            for (int i = 0; i != results.RCIT; ++i)
            {
                if (VUV.HU(results.JCIT, i).Any(point => point.MT > TT))
                {
                    ++count;
                }
            }
            return count / (double)results.RCIT;
        }

        public List<LSD> DAQT => VXQT.Select((analysis) => analysis.GNQT).ToList();

        /// <summary>
        /// Built by VVV on first access; IOO looks for this key before it releases the surfaces.
        /// </summary>
        public CJG QCQT => Cache.LT<CJG>(ContactSurfaceCacheKey, VVV);

        public virtual double WVV => 1;

        public virtual bool YVV => true;

        /// <summary>
        /// Flattens every angle's SPQT results, sorts them with ATU.AVQT, reverses them when LVV is
        /// set, and caches the list. With no analyses it returns a fresh empty list that is not
        /// cached, so a later run is not masked.
        /// </summary>
        public List<ATU> UAQT()
        {
            const string key = "LoadedContactLineResultsSorted";
            List<ATU> sortedResults;
            if (Cache.FT(key, out sortedResults) == false)
            {
                if (VXQT == null)
                {
                    return new List<ATU>();
                }
                List<ATU> results = VXQT.SelectMany((analysis) => analysis.SPQT).ToList();
                ATU.AVQT(results);
                if (LVV)
                {
                    results.Reverse();
                }
                Cache[key] = sortedResults = results;
            }
            return sortedResults;
        }

        public FOV MAQT(JCU P, ContactResultType TT, bool GT, string DT)
        {
            // The export path comes from the analysis settings CDGT and the name in DT.
            string filePath = JAQT(QTGT.MFW.CDGT, DT);
            return EAQT(P, TT, GT, filePath);
        }

        /// <summary>
        /// The results are fetched when the command is created, but the file is written only when
        /// the command runs. Nothing is written if the results are null or the path is blank, and
        /// the description is empty when there are no results.
        /// </summary>
        public FOV EAQT(JCU P, ContactResultType TT, bool GT, string DT)
        {
            YOM results = QCQT == null ? null : QCQT.ST(P, TT, this, GT);
            FOV command = new FOV(() =>
            {
                if (results != null && string.IsNullOrWhiteSpace(DT) == false)
                {
                    QAQT(results, DT);
                }
            });
            command.CommandDescription = results == null ? string.Empty : DT;
            return command;
        }

        /// <summary>
        /// Builds the export path. For example, with YHGT "out", an empty BHGT and a name "X" from
        /// IQV.PT, the path is out/X Data/Surface Data.txt. A non-empty BHGT keeps the folder as
        /// YHGT and gives the file name "B - X - Surface Data.txt". An empty YHGT places the folder
        /// under TBO.XT as "RUNNA X Data Export".
        /// </summary>
        public static string JAQT(JRG P, string TT)
        {
            string name = IQV.PT(TT);
            string folder = P.YHGT;
            if (!string.IsNullOrEmpty(folder))
            {
                if (string.IsNullOrEmpty(P.BHGT))
                {
                    folder = Path.Combine(folder, name + " Data") + Path.DirectorySeparatorChar;
                }
            }
            else
            {
                folder = Path.Combine(TBO.XT, "RUNNA " + name + " Data Export");
            }
            string fileName = "Surface Data.txt";
            if (!string.IsNullOrEmpty(P.BHGT))
            {
                fileName = P.BHGT + " - " + name + " - " + fileName;
            }
            // For an existing folder HEV.FT picks the file path; otherwise the folder is created
            // first and the plain name is used.
            if (Directory.Exists(folder))
            {
                return HEV.FT(folder, fileName);
            }
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// Writes the results' exportable text grid as tab-separated text; the StreamWriter
        /// replaces any existing file.
        /// </summary>
        public static void QAQT(YOM P, string TT)
        {
            string[,] data = P.ExportableTextArrayData;
            using (StreamWriter writer = new StreamWriter(TT))
            {
                writer.Write(VUV.XD(data, '\t'));
            }
        }

        /// <summary>
        /// Checks only the first analysis to decide whether gear ITGT has results.
        /// </summary>
        public bool RAQT => VXQT != null && VXQT[0].OPQT != null;

        public bool KAQT => VXQT != null && VXQT[0].VPQT != null;

        /// <summary>
        /// Returns false for any gear that is neither ITGT nor PTGT.
        /// </summary>
        public bool CAQT(PHU P)
        {
            if (P == ITGT)
            {
                return RAQT;
            }
            if (P == PTGT)
            {
                return KAQT;
            }
            return false;
        }

        public List<double> FAQT()
        {
            if (cachedClvValues == null)
            {
                cachedClvValues = VXQT.Select((analysis) => analysis.CLV()).ToList();
            }
            return cachedClvValues;
        }

        public List<UZP> XAQT(PHU P) => OVV(IIQT, P);

        public List<UZP> AAQT(PHU P) => OVV(QIQT, P);

        public List<UZP> IAQT(PHU P) => OVV(JIQT, P);

        public List<UZP> PAQT(PHU P) => OVV(CIQT, P);

        public List<UZP> NAQT(PHU P) => OVV(RIQT, P);

        public List<UZP> OAQT(PHU P) => OVV(FAQT(), P);

        /// <summary>
        /// Each of these six wrappers takes one component of the per-angle deflection vectors from
        /// KIQT.
        /// </summary>
        public List<UZP> VAQT(PHU P) => OVV(KIQT(P).Select(deflection => deflection.X).ToList(), P);

        public List<UZP> LAQT(PHU P) => OVV(KIQT(P).Select(deflection => deflection.Y).ToList(), P);

        public List<UZP> WAQT(PHU P) => OVV(KIQT(P).Select(deflection => deflection.Z).ToList(), P);

        public List<UZP> YAQT(PHU P) => OVV(KIQT(P).Select(deflection => deflection.ThetaX).ToList(), P);

        public List<UZP> BAQT(PHU P) => OVV(KIQT(P).Select(deflection => deflection.ThetaY).ToList(), P);

        public List<UZP> ZAQT(PHU P) => OVV(KIQT(P).Select(deflection => deflection.ThetaZ).ToList(), P);

        public List<UZP> SAQT(PHU P)
        {
            return OVV(HIQT(P.MFW), P);
        }

        /// <summary>
        /// Gear ITGT.MFW gets each angle's XLV; any other gear gets NPQT.
        /// </summary>
        public List<double> HIQT(JCU P)
        {
            return VXQT.Select((analysis) => P != ITGT.MFW ? analysis.NPQT : analysis.XLV).ToList();
        }

        /// <summary>
        /// Peak-to-peak spread of XLV over all roll angles.
        /// </summary>
        [SFL("Peak-to-Peak Moment About Centre", MeasurementType.Moment)]
        public double TIQT => KWP.MT(VXQT.Select((analysis) => analysis.XLV)).Spread;

        public void VDO()
        {
            VDO(TaskProgress.NullTaskProgress, VTGT, QTGT.Meshes.Count);
        }

        public PHU ITGT => (PHU)base.ITGT;

        public PHU PTGT => (PHU)base.PTGT;

        public virtual double DLV => DDGT.LBQT;

        public void WXW()
        {
            WXW(TaskProgress.NullTaskProgress);
        }

        /// <summary>
        /// Roll angle 0 is solved alone first because every other angle is seeded with
        /// VXQT[0].FPQT. The remaining angles run in parallel, and the task is sized AVV−1 to give
        /// one step per remaining angle.
        /// </summary>
        private void PerformLoadedToothContactAnalysis(TaskProgress progress, int meshIndex, int meshCount)
        {
            Exception failure = null;
            using (TaskProgress task = progress.CreateNewTask($"Performing Loaded Tooth Contact Analysis (Mesh {meshIndex + 1} of {meshCount})", AVV - 1, true, false, false))
            {
                XYO progressLock = new XYO();
                if (task.IsAborting)
                {
                    throw new UserAbortedException();
                }
                VXQT[0].LPQT();
                OHV.GT.MT(1, AVV, (index, loopState) =>
                {
                    // IncrementProgress is called from parallel workers, so access to it is
                    // serialised through progressLock.
                    lock (progressLock)
                    {
                        task.IncrementProgress(1);
                    }
                    try
                    {
                        if (task.IsAborting)
                        {
                            throw new UserAbortedException();
                        }
                        using (new NLP(1))
                        {
                            VXQT[index].LPQT(VXQT[0].FPQT);
                        }
                    }
                    catch (Exception exception)
                    {
                        // A worker's exception, an abort included, is stored and the loop is
                        // stopped. It is rethrown after the progress task has been disposed.
                        failure = exception;
                        loopState.Stop();
                    }
                });
            }
            if (failure != null)
            {
                throw failure;
            }
        }

        /// <summary>
        /// Does nothing once EDGT is set. A status flag, or any issues left after WOL.CT filtering,
        /// mark the run as failed; issue messages are joined into RJC. If DDGT.STRT is false the
        /// run is marked done with no results, so JDGT stays false. Otherwise it calls VDO, solves
        /// every angle, sets JDGT, runs the MLV hook and marks the run done. A
        /// GearAnalysisException records its message and marks the run done. An abort leaves EDGT
        /// false so that WXW can run again. Any other exception escapes and skips base.BFV.
        /// </summary>
        public void WXW(TaskProgress P, int? TT = null, int? GT = null)
        {
            if (EDGT)
            {
                return;
            }
            JDGT = false;
            if (Status.EHGT)
            {
                MDGT = true;
                EDGT = true;
                return;
            }
            MDGT = false;
            List<UVL> issues = ULV().Where((issue) => !WOL.CT(issue)).ToList();
            if (VUV.TG(issues))
            {
                MDGT = true;
                RJC = LJV.HG(issues.Select(WOL.FT), " ");
            }
            if (MDGT == false)
            {
                if (DDGT.STRT == false)
                {
                    EDGT = true;
                }
                else
                {
                    try
                    {
                        using (TaskProgress task = P.CreateNewTask("Task", 2, false, false, false))
                        {
                            // TT is passed on as the mesh index and GT as the mesh count; both
                            // default to VTGT and the number of meshes.
                            VDO(task, TT ?? VTGT, GT ?? QTGT.Meshes.Count);
                            PerformLoadedToothContactAnalysis(task, TT ?? VTGT, GT ?? QTGT.Meshes.Count);
                        }
                        JDGT = true;
                        MLV();
                        EDGT = true;
                    }
                    catch (GearAnalysisException exception)
                    {
                        RJC = exception.Message;
                        MDGT = true;
                        EDGT = true;
                    }
                    catch (UserAbortedException exception)
                    {
                        RJC = exception.Message;
                        MDGT = true;
                        EDGT = false;
                    }
                }
            }
            base.BFV();
        }

        /// <summary>
        /// Overridable hook that runs after a successful solve, before EDGT is set.
        /// </summary>
        protected virtual void MLV()
        {
        }

        /// <summary>
        /// Peak-to-peak FPQT over the first AVV angles; for example 1.0, 1.4 and 0.9 give 0.5. It
        /// throws until results are ready.
        /// </summary>
        public virtual double ELV
        {
            get
            {
                if (JDGT == false)
                {
                    throw new InvalidOperationException("Attempt to access results when not ready");
                }
                double value = EIQT(0).FPQT;
                double maximum = value;
                double minimum = value;
                for (int i = 1; i < AVV; i++)
                {
                    value = EIQT(i).FPQT;
                    maximum = Math.Max(maximum, value);
                    minimum = Math.Min(minimum, value);
                }
                return maximum - minimum;
            }
        }

        /// <summary>
        /// Returns the analysis whose KLV is closest to P. On ties the earlier one wins, and with
        /// no analyses it returns null.
        /// </summary>
        public RTU DIQT(double P)
        {
            double smallestDifference = double.PositiveInfinity;
            RTU closest = null;
            foreach (RTU analysis in VXQT)
            {
                double difference = Math.Abs(analysis.KLV - P);
                if (difference < smallestDifference)
                {
                    smallestDifference = difference;
                    closest = analysis;
                }
            }
            return closest;
        }

        [WUL]
        public double UIQT(PHU P, GearFlanks TT, StressResultsType GT)
        {
            return YIQT.LT(P.MFW, TT, GT);
        }

        [WUL]
        public double UIQT(PHU P, StressResultsType TT)
        {
            return YIQT.LT(P.MFW, TT);
        }

        /// <summary>
        /// Memoised in a field, seeded from the first analysis's range and widened by each later
        /// one.
        /// </summary>
        public DoubleRange MIQT
        {
            get
            {
                if (combinedRange == null)
                {
                    foreach (RTU analysis in VXQT)
                    {
                        if (combinedRange == null)
                        {
                            combinedRange = analysis.MIQT;
                            continue;
                        }
                        combinedRange.ExpandToInclude(analysis.MIQT);
                    }
                }
                return combinedRange;
            }
        }

        /// <summary>
        /// Throws unless AXQT is set; otherwise it returns AccurateCalculation.
        /// </summary>
        public virtual DeflectionFromBendingOption QLV
        {
            get
            {
                if (AXQT == false)
                {
                    throw new InvalidOperationException("Should not be asked for if not Advanced LTCA");
                }
                return DeflectionFromBendingOption.AccurateCalculation;
            }
        }

        public RTU EIQT(int P)
        {
            return VXQT[P];
        }

        public List<double> JIQT => VXQT.Select(analysis => analysis.JIQT).ToList();

        public List<double> QIQT => VXQT.Select((analysis) => (double)analysis.QIQT).ToList();

        public List<double> RIQT => VXQT.Select((analysis) => analysis.RIQT).ToList();

        /// <summary>
        /// YPQT takes the position by ref, so each analysis gets a fresh copy of P.JVV and one call
        /// cannot change the start point of the next.
        /// </summary>
        public List<Vector6D> KIQT(PHU P) => VXQT.Select((analysis) =>
        {
            QZP position = P.JVV;
            return analysis.YPQT(ref position, P);
        }).ToList();

        public List<double> CIQT => VXQT.Select((analysis) => analysis.CIQT).ToList();

        /// <summary>
        /// Yields nothing when no analyses exist.
        /// </summary>
        public IEnumerable<double> FIQT
        {
            get
            {
                if (VXQT == null)
                {
                    yield break;
                }
                foreach (RTU analysis in VXQT)
                {
                    yield return analysis.FPQT;
                }
            }
        }

        /// <summary>
        /// Mean FPQT over the first AVV angles; for example 1.0, 1.4 and 0.9 give 1.1. An AVV of
        /// zero gives 0/0, which is NaN. It throws until results are ready.
        /// </summary>
        public virtual double RLV
        {
            get
            {
                if (JDGT == false)
                {
                    throw new InvalidOperationException("Attempt to access results when not ready");
                }
                double sum = 0;
                int count = 0;
                for (int i = 0; i < AVV; i++)
                {
                    sum += EIQT(i).FPQT;
                    count++;
                }
                return sum / count;
            }
        }

        /// <summary>
        /// Takes the ROA of each profile point from SVV, drops the final point, and builds a series
        /// labelled "TE" using PVV.Type.
        /// </summary>
        public FWP XIQT(PHU P, bool TT = true)
        {
            List<UZP> profile = SVV(P, TT);
            List<double> values = profile.Select((point) => point.ROA).ToList();
            values.RemoveAt(profile.Count - 1);
            FWP series = new FWP(values, "TE", PVV.Type);
            return series;
        }

        /// <summary>
        /// Computed once for gear ITGT and then served from Cache.
        /// </summary>
        [ExpandableProperty("Transmission Error Fourier Series")]
        public FWP AIQT => Cache.LT<FWP>("TransmissionErrorFourierSeries", CalculateTransmissionErrorFourierSeries);

        private double EstimateGearBStiffnessPerUnitLength()
        {
            // The FE stiffness of gear PTGT for flank XVV, scaled by WVV, which is 1 unless
            // overridden.
            return UUGT.ECRT(PTGT.MFW).EXQT.MFQT(XVV) * WVV;
        }

        private double EstimateGearAStiffnessPerUnitLength()
        {
            return UUGT.ECRT(ITGT.MFW).EXQT.MFQT(XVV) * WVV;
        }

        private FWP CalculateTransmissionErrorFourierSeries()
        {
            return XIQT(ITGT, true);
        }

        /// <summary>
        /// Memoised per-angle SFQT values; GPQT reads them to derive tooth indices.
        /// </summary>
        public List<double> UGTT
        {
            get
            {
                if (Cache.FT("NumberOfTeethInContact", out List<double> teethInContact) == false)
                {
                    List<double> values = new List<double>();
                    foreach (RTU analysis in VXQT)
                    {
                        values.Add(analysis.SFQT);
                    }
                    Cache["NumberOfTeethInContact"] = teethInContact = values;
                }
                return teethInContact;
            }
        }

        public List<double> IIQT
        {
            get
            {
                if (Cache.FT("TheoreticalNumberOfTeethInContact", out List<double> teethInContact) == false)
                {
                    List<double> values = new List<double>();
                    foreach (RTU analysis in VXQT)
                    {
                        values.Add(analysis.PLV);
                    }
                    Cache["TheoreticalNumberOfTeethInContact"] = teethInContact = values;
                }
                return teethInContact;
            }
        }

        /// <summary>
        /// Lookup key made by joining the gear's HYTT, the result type, Name and FVV; NIQT uses the
        /// same key on the contact surface table.
        /// </summary>
        public string PIQT(PHU P, ContactResultType TT)
        {
            string key = P.MFW.HYTT + TT.ToString() + Name + FVV.ToString();
            return key;
        }

        public HWM NIQT(PHU P, ContactResultType TT)
        {
            string key = PIQT(P, TT);
            return QCQT.TG[key];
        }

        [SFL("Maximum Contact Stress", MeasurementType = MeasurementType.Pressure)]
        public double SRGT
        {
            get
            {
                int index;
                return VIQT(ContactResultType.MaxPressure, out index);
            }
        }

        /// <summary>
        /// Reports CPQT of the winning analysis plus one, so it is 0 when VIQT finds no value above
        /// zero.
        /// </summary>
        [SFL("Index of Roll Angle with Maximum Contact Stress", MeasurementType = MeasurementType.Integer)]
        public int OIQT
        {
            get
            {
                int index;
                VIQT(ContactResultType.MaxPressure, out index);
                return index + 1;
            }
        }

        /// <summary>
        /// Maximum of EVQT(P) over every result of every angle. The search starts at 0, so values
        /// at or below zero are never reported and TT stays −1. The strict comparison keeps the
        /// first maximum found.
        /// </summary>
        public double VIQT(ContactResultType P, out int TT)
        {
            double maximum = 0;
            TT = -1;
            if (VXQT == null)
            {
                return maximum;
            }
            foreach (RTU analysis in VXQT)
            {
                foreach (ATU result in analysis.SPQT)
                {
                    if (result.EVQT(P) > maximum)
                    {
                        maximum = result.EVQT(P);
                        TT = analysis.CPQT;
                    }
                }
            }
            return maximum;
        }

        /// <summary>
        /// Largest SFQT over all angles, or 0 when there are none.
        /// </summary>
        public int ATMT
        {
            get
            {
                int maximum = 0;
                foreach (RTU analysis in VXQT)
                {
                    maximum = Math.Max(maximum, analysis.SFQT);
                }
                return maximum;
            }
        }

        /// <summary>
        /// Counts how many of the first AVV angles have exactly the maximum SFQT.
        /// </summary>
        public int LIQT
        {
            get
            {
                int count = 0;
                int maximum = ATMT;
                for (int i = 0; i != AVV; ++i)
                {
                    if (VXQT[i].SFQT == maximum)
                    {
                        ++count;
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// For example, AVV=10, ATMT=2 and LIQT=4 give 10·1 + 4 = 14.
        /// </summary>
        public int WIQT => AVV * (ATMT - 1) + LIQT;

        public NHU YIQT
        {
            get
            {
                const string key = "FilletStressResults";
                NHU results;
                if (Cache.FT(key, out results) == false)
                {
                    // Built from the backing array on first access and cached under the key above.
                    NHU created = new NHU(analysesAtSingleRotation.ToList());
                    Cache[key] = results = created;
                }
                return results;
            }
        }

        public VVP BIQT(PHU P, StressResultsType TT, bool GT)
        {
            // The combined range is used only when GT is set and both gears have results;
            // otherwise the gear's own range is used. Its bounds set the automatic limits of the
            // contour colour scale.
            DoubleRange range = GT && CAQT(ITGT) && CAQT(PTGT) ? SIQT(TT) : ZIQT(P, TT);
            ContourRangeOptions options = NHU.UT(TT);
            options.SetMinimumValueForContourAuto(range.Min);
            options.SetMaximumValueForContourAuto(range.Max);
            return options.GetColorGradientForChart(false, 1);
        }

        public DoubleRange ZIQT(PHU P, StressResultsType TT)
        {
            // The key includes the gear's full name and the stress type, so each pairing is cached
            // separately.
            string key = "Stress Range" + P.MFW.FullName + " Stress Result Type " + TT.ToString();
            DoubleRange range;
            if (Cache.FT(key, out range) == false)
            {
                double maximum = YIQT.LT(P.MFW, TT);
                double minimum = YIQT.WT(P.MFW, TT);
                DoubleRange created = new DoubleRange(minimum, maximum);
                Cache[key] = range = created;
            }
            return range;
        }

        public DoubleRange SIQT(StressResultsType P)
        {
            string key = "Combined Stress Range " + P.ToString();
            DoubleRange range;
            if (Cache.FT(key, out range) == false)
            {
                double maximum = YIQT.LT(P);
                double minimum = YIQT.WT(P);
                DoubleRange created = new DoubleRange(minimum, maximum);
                Cache[key] = range = created;
            }
            return range;
        }

        public bool HPQT => DDGT.UGRT > 0;

        /// <summary>
        /// First angle whose SFQT is higher than the previous angle's, or 0 if none is. For
        /// example, counts 2,2,3,3 give 2. Memoised in a field until IOO.
        /// </summary>
        public int TPQT
        {
            get
            {
                if (firstIndexWithMoreTeethInContact == -1)
                {
                    firstIndexWithMoreTeethInContact = 0;
                    for (int i = 1; i != AVV; ++i)
                    {
                        if (VXQT[i].SFQT > VXQT[i - 1].SFQT)
                        {
                            firstIndexWithMoreTeethInContact = i;
                            break;
                        }
                    }
                }
                return firstIndexWithMoreTeethInContact;
            }
        }

        /// <summary>
        /// Maps a running index P to a tooth index. The angle is (P+offset) mod length and the
        /// cycle is P div length. For example, length 10, offset 2 and P=13 give angle 5 and cycle
        /// 1. On the matching gear, which is ITGT when HPQT is true and PTGT when it is false,
        /// FlankA gives 1 and the other flank gives 2. On the opposite gear with UGTT[5]=3, FlankA
        /// gives 3−1−1=1 and the other flank gives 3−1=2. Here &amp;&amp; binds tighter than ||.
        /// </summary>
        public int GPQT(int P, PHU TT, GearFlanks GT)
        {
            int offset = TPQT;
            int rotationIndex = (P + offset) % VXQT.Length;
            int cycle = P / VXQT.Length;
            int toothIndex;
            if (HPQT && TT == ITGT || HPQT == false && TT == PTGT)
            {
                if (GT == GearFlanks.FlankA)
                {
                    toothIndex = cycle;
                }
                else
                {
                    toothIndex = cycle + 1;
                }
            }
            else if (GT == GearFlanks.FlankA)
            {
                toothIndex = (int)UGTT[rotationIndex] - cycle - 1;
            }
            else
            {
                toothIndex = (int)UGTT[rotationIndex] - cycle;
            }
            return toothIndex;
        }

        /// <summary>
        /// For each gear, it reports VVU as an error when the mesh has a UUGT but the gear has no
        /// EXQT data and YVV is true. When YVV is false it reports LVU through PXL.JT instead.
        /// </summary>
        protected void DPQT(HAL P)
        {
            foreach (PHU gear in NTGT.Cast<PHU>())
            {
                if (QTGT.MFW.UUGT != null && gear.UUGT.EXQT == null && YVV)
                {
                    PXL.ET(P, VVU, gear.Name);
                }
                else if (YVV == false)
                {
                    PXL.JT(P, LVU, gear.Name);
                }
            }
        }

        protected void UPQT(HAL P)
        {
            if (UUGT == null)
            {
                PXL.ET(P, WVU, QTGT.Name);
            }
        }

        /// <summary>
        /// Adds to the base status only when a run failed with a stored reason. The exact text
        /// "User Aborted." becomes the WXL.HPN item; any other reason is reported as an error item
        /// carrying RJC.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            if (MDGT && string.IsNullOrEmpty(RJC) == false)
            {
                if (RJC == "User Aborted.")
                {
                    PXL.JT(status, WXL.HPN);
                    return;
                }
                PXL.RT(status, StatusItemSeverity.Error, WXL.ZIN, RJC);
            }
        }
    }
}
