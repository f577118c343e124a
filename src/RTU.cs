/*
 * Finds how the mesh load is shared among the potentially loaded teeth at one roll-angle position.
 * LPQT runs a secant search on the transmission error until the summed tooth load matches the
 * mesh's target load. Each trial goes through BPQT, which builds per-tooth approach values and
 * then solves the contact problem. When LLV is true it uses a bounded Newton solve with cached
 * matrices, falling back to damped relaxation if that fails; otherwise it uses relaxation
 * directly. Totals are collected by WNQT and must be zeroed by OAV before each trial. After
 * convergence, LNQT can turn tooth loads into per-gear deflections and the influence results
 * stored in OPQT and VPQT.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.MathUtility.FunctionInterpolation;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

#endregion

namespace CALLEMEX {
    /// <summary>
    /// Base class for the load-distribution solve at one roll angle; subclasses supply the contact
    /// models, the limits used to seed the transmission error, and the solver choice.
    /// </summary>
    [Description("Gear Mesh Load Distribution At Rotation")]
    public abstract class RTU : HDV {
        /// <summary>
        /// Caps both the outer transmission-error loop in LPQT (through IPQT) and the Newton
        /// iterations in SolveNewton.
        /// </summary>
        private const               int               MaxIterations = 250;
        /// <summary>
        /// Potentially loaded teeth. Their order fixes how contact points are stacked into every
        /// load, residual and matrix vector used below.
        /// </summary>
        protected                   ATU[]             TLU;
        private                     List<ENN>         secondGearNodes;
        private                     List<ENN>         firstGearNodes;
        /// <summary>
        /// Cached block-diagonal matrix and combined flexibility matrix, both sized NLV by NLV;
        /// HOQT discards them so they are rebuilt for a new contact state.
        /// </summary>
        private                     MatrixMxN         bendingMatrix;
        private                     MatrixMxN         flexibilityMatrix;
        /// <summary>
        /// Built by EvaluateResidual and consumed by the next JacobianStep, which then clears it.
        /// </summary>
        private                     MatrixMxN         jacobian;
        /// <summary>
        /// Created on first Newton solve with bounds sized to NLV at that moment; HOQT resets it.
        /// </summary>
        private                     KRN               solver;
        /// <summary>
        /// Optional per-tooth values added to the transmission error in ZPQT; when non-null each
        /// must hold at least SFQT entries.
        /// </summary>
        private                     double[]          firstOffsets;
        private                     double[]          secondOffsets;
        private                     int               rollAngleIndex;
        private                     double            totalLoad;
        private                     GTU               mesh;
        private                     double            firstGearValue;
        private                     double            secondGearValue;
        private                     LGU[]             firstGearResults;
        private                     LGU[]             secondGearResults;
        private                     int               iterationCount;
        /// <summary>
        /// Current trial transmission error; LPQT overwrites it on every trial and sets it to 0.0
        /// when the search runs out of iterations.
        /// </summary>
        private                     double            transmissionError = 5E-5;
        /// <summary>
        /// Stopping tolerances for LPQT; they are scaled in place by 0.01 when EUGT.AXQT is set, so
        /// each such call tightens them further.
        /// </summary>
        private                     double            transmissionErrorTolerance = 1E-11;
        private                     double            loadTolerance = 1E-5;
        /// <summary>
        /// Flat indices of contact points whose trial load is zero or negative; their residual,
        /// Jacobian and step entries are zeroed so they stay out of the Newton update.
        /// </summary>
        private readonly            List<int>         inactiveIndices = new List<int>();
        private readonly            double            residualTolerance = 1E-10;
        private readonly            double            stepTolerance = 1E-12;
        /// <summary>
        /// Stores the zero-based roll-angle index and the owning mesh.
        /// </summary>
        protected RTU(GTU gearMesh, int index) {
            CPQT = index;
            EUGT = gearMesh;
        }
        /// <summary>
        /// Failure message filled with the zero-based roll-angle index through VLV.
        /// </summary>
        [ParameterDescription("Roll Angle Index")] protected static readonly TranslatableString1Parameter FLU =
            (TranslatableString1Parameter)"Could not calculate gear mesh load distribution for Roll angle {0}";
        [ParameterDescription("Gear Set")] private static readonly TranslatableString1Parameter SolverOptionHint =
            (TranslatableString1Parameter)"Try changing the option 'Use Jacobian Advanced LTCA Solver?' for {0} in the Cylindrical Gear Set Design Property Grid";
        /// <summary>
        /// Per-tooth offsets added to each tooth's approach value in ZPQT.
        /// </summary>
        public double[]                   QPQT {
            get {
                return firstOffsets;
            }
            set {
                firstOffsets = value;
            }
        }
        public double[] RPQT {
            get {
                return secondOffsets;
            }
            set {
                secondOffsets = value;
            }
        }
        public abstract double KLV {
            get;
        }
        protected abstract ContactInfluenceMethod FLV {
            get;
        }
        public abstract double ALV {
            get;
        }
        public abstract double ILV {
            get;
        }
        protected abstract bool LLV {
            get;
        }
        public abstract XHU WLV {
            get;
        }
        public abstract XHU YLV {
            get;
        }
        protected abstract bool BLV(PHU gear);
        protected abstract bool ZLV(PHU gear);
        [SFL("Mesh Stiffness", MeasurementType.MeshStiffness)] public double TTMT {
            get {
                return CLV();
            }
        }
        /// <summary>
        /// One-based index for display, derived from CPQT.
        /// </summary>
        [SFL("Index")] public int KPQT {
            get {
                return CPQT + 1;
            }
        }
        public int CPQT {
            get {
                return rollAngleIndex;
            }
            set {
                rollAngleIndex = value;
            }
        }
        [SFL("Transmission Error", MeasurementType.Distance)] public double FPQT {
            get {
                return transmissionError;
            }
            set {
                transmissionError = value;
            }
        }
        /// <summary>
        /// Summed tooth load of the last solve; WNQT adds to it, so OAV must reset it first.
        /// </summary>
        public double XPQT {
            get {
                return totalLoad;
            }
            set {
                totalLoad = value;
            }
        }
        /// <summary>
        /// Sum of each tooth's WOQT over all teeth.
        /// </summary>
        public double APQT {
            get {
                double result = 0.0;
                foreach (ATU tooth in SPQT) {
                    result += tooth.WOQT;
                }
                return result;
            }
        }
        public int IPQT {
            get {
                return MaxIterations;
            }
        }
        public GTU EUGT {
            get {
                return mesh;
            }
            set {
                mesh = value;
            }
        }
        /// <summary>
        /// Returns the first gear's results when the argument is the mesh's first gear, otherwise
        /// the second gear's.
        /// </summary>
        public LGU[] PPQT(JCU gear) {
            LGU[] result = (gear == EUGT.MFW.ITGT) ? OPQT : VPQT;
            return result;
        }
        public double XLV {
            get {
                return firstGearValue;
            }
            set {
                firstGearValue = value;
            }
        }
        public double NPQT {
            get {
                return secondGearValue;
            }
            set {
                secondGearValue = value;
            }
        }
        public LGU[] OPQT {
            get {
                return firstGearResults;
            }
            set {
                firstGearResults = value;
            }
        }
        public LGU[] VPQT {
            get {
                return secondGearResults;
            }
            set {
                secondGearResults = value;
            }
        }
        public void LPQT() {
            LPQT(double.NaN);
        }
        /// <summary>
        /// Secant search on transmission error so that the resulting load matches EUGT.DLV. Trace:
        /// previous 1e-5 gives load 1000, current 1.5e-5 gives 2000, target 1500, so next = 1e-5 +
        /// 500*0.5e-5/1000 = 1.25e-5, below the cap 4*1.5e-5. The loop ends when successive errors
        /// differ by no more than the tolerance, when the load is within the relative load
        /// tolerance, or after IPQT iterations.
        /// </summary>
        public void LPQT(double initialTransmissionError) {
            // Passed through to the tooth methods, which change their handling for RGU instances.
            bool isSpecialCase = this is RGU;
            int iteration = 0;
            double relaxation = 0.0;
            double targetLoad = EUGT.DLV;
            double previous;
            double current;
            // Without a given start, the search begins at ALV and 1.5 times that; a start below
            // ILV is replaced by ILV + ALV. Relaxation 0.1 is used only when AXQT is set.
            if (double.IsNaN(initialTransmissionError)) {
                relaxation = 0.1;
                previous = ALV;
                current = previous * 1.5;
            } else if (initialTransmissionError < ILV) {
                relaxation = 0.1;
                previous = ILV + ALV;
                current = previous * 1.5;
            } else {
                current = initialTransmissionError;
                previous = 1.05 * initialTransmissionError;
            }
            // The first point is solved alone to get a load for the secant; OAV clears the totals
            // because WNQT only adds to them.
            FPQT = previous;
            OAV();
            BPQT(FPQT, iteration, isSpecialCase, false);
            double previousLoad = XPQT;
            if (EUGT.AXQT) {
                transmissionErrorTolerance *= 0.01;
                loadTolerance *= 0.01;
            }
            // The load test is relative: with target 1500 and load tolerance 1e-5, any load within
            // 0.015 of the target stops the loop.
            while (Math.Abs(previous - current) > transmissionErrorTolerance && Math.Abs(targetLoad - previousLoad) > loadTolerance * targetLoad && iteration < IPQT) {
                FPQT = current;
                OAV();
                BPQT(FPQT, iteration, isSpecialCase, false);
                double currentLoad = XPQT;
                // Caps the secant step at four times the larger magnitude of the last two guesses.
                double limit = Math.Max(Math.Abs(previous), Math.Abs(current));
                double next;
                // The secant is skipped only when both loads are zero, meaning no contact at
                // either guess; the guess is then doubled to reach contact.
                if ((previousLoad != 0.0 && currentLoad != 0.0) || Math.Abs(previousLoad - currentLoad) > 0.0) {
                    next = previous + (targetLoad - previousLoad) * (current - previous) / (currentLoad - previousLoad);
                    next = Math.Min(next, 4.0 * limit);
                } else {
                    next = 2.0 * limit;
                }
                // Damped update mixing the secant result with the last guess; the weight on the
                // old guess grows to 0.75, 0.9 and 0.95 after 20, 40 and 100 iterations.
                if (EUGT.AXQT) {
                    next = relaxation * current + (1.0 - relaxation) * next;
                }
                previous = current;
                previousLoad = currentLoad;
                current = next;
                iteration++;
                if (iteration > 20) {
                    relaxation = 0.75;
                }
                if (iteration > 40) {
                    relaxation = 0.9;
                }
                if (iteration > 100) {
                    relaxation = 0.95;
                }
            }
            // Drops cached solver matrices so they are rebuilt for the next position.
            if (LLV) {
                HOQT();
            }
            // A zero transmission error marks that the search hit the iteration cap.
            if (iteration == IPQT) {
                FPQT = 0.0;
            }
            LNQT(true, true);
        }
        [SFL("Number of Potentially Loaded Teeth")] public int SFQT {
            get {
                return TLU.Length;
            }
        }
        public virtual int PLV {
            get {
                return TLU.Length;
            }
        }
        public virtual int NLV {
            get {
                int count = 0;
                foreach (ATU tooth in SPQT) {
                    count += tooth.RVV;
                }
                return count;
            }
        }
        protected virtual double OLV {
            get {
                return 1.0;
            }
        }
        /// <summary>
        /// Counts contact points in the first toothCount teeth, which is where that tooth's entries
        /// begin in the stacked vectors.
        /// </summary>
        public int WPQT(int toothCount) {
            int count = 0;
            for (int i = 0; i != toothCount; i++) {
                count += SPQT[i].RVV;
            }
            return count;
        }
        /// <summary>
        /// Minimum and maximum of all point loads; returns null when no tooth has any points.
        /// </summary>
        public DoubleRange MIQT {
            get {
                DoubleRange result = null;
                foreach (ATU tooth in SPQT) {
                    foreach (double load in tooth.DOQT) {
                        if (result == null) {
                            result = new DoubleRange(load, load);
                        } else {
                            result.ExpandToInclude(load);
                        }
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Sums each tooth's six-component contribution at the given point for the given gear.
        /// </summary>
        public Vector6D YPQT(in QZP point, PHU gear) {
            Vector6D result = new Vector6D();
            foreach (ATU tooth in TLU) {
                result = Vector6D.FUCT(result, tooth.YPQT(in point, gear));
            }
            return result;
        }
        /// <summary>
        /// Adds QWV over points with positive load only, then rounds to 9 decimals.
        /// </summary>
        public double RIQT {
            get {
                double result = 0.0;
                foreach (ATU tooth in TLU) {
                    for (int i = 0; i != tooth.RVV; i++) {
                        if (tooth.DOQT[i] > 0.0) {
                            result += tooth.QWV(i);
                        }
                    }
                }
                return Math.Round(result, 9);
            }
        }
        /// <summary>
        /// Ratio of the loaded QWV total to the summed JWV of all teeth.
        /// </summary>
        public double JIQT {
            get {
                return RIQT / CIQT;
            }
        }
        [SFL("Number of Loaded Teeth")] public int QIQT {
            get {
                return TLU.Count((ATU tooth) => tooth.GQB);
            }
        }
        public double CIQT {
            get {
                double total = 0.0;
                foreach (ATU tooth in TLU) {
                    total += tooth.JWV;
                }
                return total;
            }
        }
        public abstract double CLV();
        /// <summary>
        /// One contact solve at a fixed transmission error. It returns without work when there are
        /// no teeth and picks the Newton or relaxation path through LLV.
        /// </summary>
        public void BPQT(double offset, int iteration, bool isSpecialCase, bool finalise = true) {
            if (SFQT == 0) {
                return;
            }
            URM loads = ZPQT(offset);
            if (LLV) {
                UNQT(loads, isSpecialCase, finalise);
                return;
            }
            SolveByRelaxation(loads, iteration, isSpecialCase, finalise);
        }
        /// <summary>
        /// Builds each tooth's approach as the common offset plus that tooth's QPQT and RPQT
        /// entries when those arrays exist.
        /// </summary>
        protected URM ZPQT(double offset) {
            URM loads = new URM();
            for (int i = 0; i < SFQT; i++) {
                double value = offset;
                if (QPQT != null) {
                    value += QPQT[i];
                }
                if (RPQT != null) {
                    value += RPQT[i];
                }
                loads.GT(i, value);
            }
            return loads;
        }
        public ATU[] SPQT {
            get {
                return TLU;
            }
        }
        /// <summary>
        /// Returns a new list each call, so callers cannot change the tooth array through it.
        /// </summary>
        [NamedObjectList("Loaded Contact Lines")] public IReadOnlyList<ATU> HNQT {
            get {
                if (SPQT == null) {
                    return null;
                }
                return new List<ATU>(SPQT);
            }
        }
        public void TNQT() {
            foreach (ATU tooth in SPQT) {
                tooth.LOQT();
            }
        }
        public DoubleRange YXQT {
            get {
                DoubleRange result = null;
                foreach (ATU tooth in SPQT) {
                    foreach (double value in tooth.JVQT) {
                        if (result == null) {
                            result = new DoubleRange(value, value);
                        } else {
                            result.ExpandToInclude(value);
                        }
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Wraps a copy of the teeth with the roll-angle index passed as both of the two index
        /// arguments.
        /// </summary>
        public LSD GNQT {
            get {
                return new LSD(SPQT.ToList(), CPQT, CPQT, true);
            }
        }
        public int DNQT {
            get {
                return iterationCount;
            }
        }
        protected virtual string VLV {
            get {
                return RTU.FLU.Format(CPQT.ToString());
            }
        }
        /// <summary>
        /// Newton path. Teeth are first set up with their approach values, and the Newton solve is
        /// seeded from rigid interference. Any solver failure falls back to relaxation. A converged
        /// Newton result is still checked with the final residual and refined by relaxation,
        /// starting from the Newton loads, when the residual exceeds residualTolerance.
        /// </summary>
        public void UNQT(URM loads, bool isSpecialCase, bool finalise = true) {
            for (int i = 0; i < SFQT; i++) {
                SPQT[i].SWV(loads[i], isSpecialCase);
            }
            VectorND initialLoads = InitialLoads();
            VectorND solution = null;
            bool solvedByRelaxation = false;
            try {
                solution = SolveNewton(initialLoads, new DoubleRange(0.0, double.PositiveInfinity));
            } catch (GearAnalysisException) {
                SolveByRelaxation(loads, 0, isSpecialCase, finalise, null);
                solvedByRelaxation = true;
            } finally {
                // The Jacobian is only valid for the point it was built at, so it is cleared
                // whatever the outcome.
                jacobian = null;
            }
            if (!solvedByRelaxation) {
                VectorND residual = Residual(true);
                if (residual.MaximumAbsValue > residualTolerance) {
                    SolveByRelaxation(loads, 0, isSpecialCase, finalise, solution);
                } else {
                    // An accepted Newton solution is written back to the teeth before the totals
                    // are added up.
                    ApplyLoads(solution);
                    WNQT(true);
                }
            }
        }
        /// <summary>
        /// Starting loads for Newton: a point with positive interference (HYV minus IWV, e.g. 3e-6
        /// - 1e-6 = 2e-6) gets the load TYV gives for it; others start at zero. The index runs
        /// tooth by tooth to match the stacked layout.
        /// </summary>
        private VectorND InitialLoads() {
            VectorND loads = new VectorND(NLV);
            int index = 0;
            for (int i = 0; i < SFQT; i++) {
                for (int j = 0; j < SPQT[i].RVV; j++) {
                    double interference = SPQT[i].HYV(j) - SPQT[i].IWV(j);
                    if (interference > 0.0) {
                        loads[index] = SPQT[i].TYV(interference, j);
                    }
                    index++;
                }
            }
            return loads;
        }
        /// <summary>
        /// Runs the KRN solver with EvaluateResidual and JacobianStep as callbacks and every
        /// unknown bounded to zero or above, so loads cannot go negative.
        /// </summary>
        private VectorND SolveNewton(VectorND start, DoubleRange bounds) {
            if (solver == null) {
                solver = new KRN(EvaluateResidual, JacobianStep) {
                    NG = new DoubleRange[NLV].Select((DoubleRange unused) => bounds).ToArray()
                };
            }
            VectorND result = solver.ST(start, residualTolerance, stepTolerance, 0.0, MaxIterations, null, false, false);
            // Anything other than a converged status becomes a GearAnalysisException carrying the
            // roll-angle message, which UNQT catches to switch to relaxation.
            if (solver.YG != NewtonRaphsonStatus.ConvergedToSolutionAfterIteration) {
                throw new GearAnalysisException(VLV);
            }
            return result;
        }
        /// <summary>
        /// Block-diagonal matrix of each tooth's DVQT blocks, placed at the tooth's offset in the
        /// stacked layout.
        /// </summary>
        private MatrixMxN BendingMatrix {
            get {
                if (bendingMatrix == null) {
                    MatrixMxN matrix = new MatrixMxN(NLV, NLV);
                    int offset = 0;
                    for (int i = 0; i < SFQT; i++) {
                        matrix.CHUG(offset, offset, new MatrixMxN(SPQT[i].DVQT()));
                        offset += SPQT[i].RVV;
                    }
                    bendingMatrix = matrix;
                }
                return bendingMatrix;
            }
        }
        /// <summary>
        /// Combines the dense flexibility matrices of both contact models and applies the OLV
        /// factor; cached until HOQT.
        /// </summary>
        private MatrixMxN FlexibilityMatrix {
            get {
                if (flexibilityMatrix == null) {
                    flexibilityMatrix = MatrixMxN.FUCT(YLV.YSL.DenseMatrix, WLV.YSL.DenseMatrix);
                    flexibilityMatrix.HEY(OLV);
                }
                return flexibilityMatrix;
            }
        }
        /// <summary>
        /// Newton step callback. It relies on EvaluateResidual having just built the Jacobian for
        /// the same point. Inactive points have their Jacobian entries and residual zeroed before
        /// solving, and their step is forced to zero after.
        /// </summary>
        private VectorND JacobianStep(VectorND point, VectorND residual) {
            inactiveIndices.ForEach(delegate (int index) {
                jacobian.NHUG(index, 0.0);
                residual[index] = 0.0;
            });
            VectorND step = jacobian.JTUG<VectorND>(residual);
            // Clearing here makes sure a Jacobian is never reused for a later point.
            jacobian = null;
            inactiveIndices.ForEach(delegate (int index) {
                step[index] = 0.0;
            });
            return step;
        }
        /// <summary>
        /// Stacks each tooth's GVQT residual block in tooth order; isFinal is passed through to the
        /// teeth.
        /// </summary>
        private VectorND Residual(bool isFinal) {
            VectorND residual = new VectorND(NLV);
            int offset = 0;
            SPQT.ToList().ForEach(delegate (ATU tooth) {
                residual.CHUG(offset, 0, (MatrixMxN)tooth.GVQT(isFinal));
                offset += tooth.RVV;
            });
            return residual;
        }
        /// <summary>
        /// Residual callback. It applies the trial loads, rebuilds the Jacobian, and marks points
        /// with non-positive load inactive. Their residual entries are zeroed so they do not hold
        /// back convergence. The call order matters because the Jacobian and inactive set feed the
        /// following JacobianStep.
        /// </summary>
        private VectorND EvaluateResidual(VectorND loads) {
            ApplyLoads(loads);
            BuildJacobian();
            UpdateInactiveIndices(loads);
            VectorND result = Residual(false);
            inactiveIndices.ForEach(delegate (int index) {
                result[index] = 0.0;
            });
            return result;
        }
        private void UpdateInactiveIndices(VectorND loads) {
            inactiveIndices.Clear();
            for (int i = 0; i < loads.Length; i++) {
                if (loads[i] <= 0.0) {
                    inactiveIndices.Add(i);
                }
            }
        }
        /// <summary>
        /// Slices the stacked vector back into each tooth's loads and updates that tooth's derived
        /// state. Bending deflections are then recomputed for the two models that depend on load.
        /// </summary>
        private void ApplyLoads(VectorND loads) {
            int offset = 0;
            SPQT.ToList().ForEach(delegate (ATU tooth) {
                tooth.DOQT = loads.IYDG(offset, tooth.RVV).Data;
                tooth.GYV();
                if (FLV == ContactInfluenceMethod.LoveInfluenceMethod) {
                    tooth.SOQT();
                }
                tooth.TVQT();
                offset += tooth.RVV;
            });
            // VNQT throws for BasicISO and None, so it is only called for the two options it
            // handles.
            if (EUGT.QLV == DeflectionFromBendingOption.AccurateCalculation || EUGT.QLV == DeflectionFromBendingOption.EstimatedFromFEModel) {
                VNQT();
            }
        }
        /// <summary>
        /// Starts from the per-tooth contact blocks, then adds mesh flexibility when EUGT.YVV is
        /// set and the bending blocks for the Love method.
        /// </summary>
        private void BuildJacobian() {
            jacobian = BuildContactMatrix();
            if (EUGT.YVV) {
                jacobian.FUY(FlexibilityMatrix);
            }
            if (FLV == ContactInfluenceMethod.LoveInfluenceMethod) {
                jacobian.FUY(BendingMatrix);
            }
        }
        /// <summary>
        /// Places each tooth's ROQT block on the diagonal at that tooth's offset.
        /// </summary>
        private MatrixMxN BuildContactMatrix() {
            MatrixMxN matrix = new MatrixMxN(NLV, NLV);
            int offset = 0;
            SPQT.ToList().ForEach(delegate (ATU tooth) {
                matrix.CHUG(offset, offset, tooth.ROQT);
                offset += tooth.RVV;
            });
            return matrix;
        }
        /// <summary>
        /// Damped fixed-point iteration on tooth loads. Each pass recomputes every tooth's loads
        /// from its approach value and blends them with the previous pass. When EUGT.AXQT is set
        /// with a deflection option other than None or BasicISO, it also updates bending
        /// deflections. It converges when the largest load change is within 1e-8 of the load scale
        /// and the deflection change is within 1e-8; 2000 passes without that throws.
        /// </summary>
        private void SolveByRelaxation(URM loads, int iteration, bool isSpecialCase, bool finalise, VectorND initialLoads = null) {
            int toothCount = SFQT;
            // With AXQT set, deflection updates lock on the shared EUGT.UUGT object; otherwise a
            // private object is used.
            object syncRoot = (!EUGT.AXQT) ? new object() : EUGT.UUGT;
            // When seeded from a Newton result, the stacked vector is copied into each tooth after
            // FWV.
            if (initialLoads != null) {
                int index = 0;
                for (int i = 0; i < SFQT; i++) {
                    TLU[i].FWV();
                    for (int j = 0; j < SPQT[i].RVV; j++) {
                        SPQT[i].DOQT[j] = initialLoads[index];
                        index++;
                    }
                }
            } else {
                for (int k = 0; k < toothCount; k++) {
                    TLU[k].FWV();
                    // Previous loads are kept as a warm start only from outer iteration 10 onward,
                    // and only when present with a mean of at least 1 in magnitude; otherwise each
                    // tooth restarts from zeros.
                    if (iteration < 10 || TLU[k].DOQT.Length == 0 || Math.Abs(TLU[k].DOQT.Average()) < 1.0) {
                        TLU[k].DOQT = new double[TLU[k].RVV];
                    }
                }
            }
            int maxIterations = 2000;
            // Starting at infinity forces at least one deflection update when accurate deflections
            // are coupled in; otherwise the deflection test is satisfied from the start.
            double deflectionChange = (EUGT.AXQT && EUGT.QLV == DeflectionFromBendingOption.AccurateCalculation) ? double.PositiveInfinity : 0.0;
            iterationCount = 0;
            double relaxation = 0.0;
            double loadChange = 999.0;
            double maxLoad = 0.0;
            // With maxLoad 1000 the load change must fall to about 1e-5 before the loop can stop.
            while (iterationCount < maxIterations && (loadChange > 1E-08 * (1E-6 + maxLoad) || deflectionChange > 1E-08)) {
                loadChange = 0.0;
                maxLoad = 0.0;
                for (int l = 0; l < toothCount; l++) {
                    double[] previousLoads = (double[])TLU[l].DOQT.Clone();
                    TLU[l].RWV(loads[l], isSpecialCase);
                    if (TLU[l].DOQT.Length != 0) {
                        // Blends new and previous loads as (1 - relaxation) * new + relaxation *
                        // previous; the first pass uses relaxation 0, so it takes the new loads as
                        // they are.
                        TLU[l].DOQT = XBP.JM(TLU[l].DOQT, previousLoads, 1.0 - relaxation, relaxation);
                        loadChange = Math.Max(loadChange, XBP.TG(XBP.JM(previousLoads, TLU[l].DOQT, 1.0, -1.0)));
                        maxLoad = Math.Max(maxLoad, XBP.TG(TLU[l].DOQT));
                        if (FLV == ContactInfluenceMethod.LoveInfluenceMethod) {
                            TLU[l].SOQT();
                        }
                        // An infinite change means the iteration has diverged, so the solve for
                        // this roll angle is abandoned.
                        if (double.IsInfinity(loadChange)) {
                            throw new GearAnalysisException(VLV);
                        }
                    }
                }
                // Snapshots each tooth's two per-gear deflections so the freshly computed values
                // can be compared with and blended against them.
                if (EUGT.AXQT && EUGT.QLV != DeflectionFromBendingOption.None && EUGT.QLV != DeflectionFromBendingOption.BasicISO) {
                    List<double[]> firstDeflections = new List<double[]>();
                    List<double[]> secondDeflections = new List<double[]>();
                    for (int m = 0; m < toothCount; m++) {
                        firstDeflections.Add((double[])TLU[m].AOQT.Clone());
                        secondDeflections.Add((double[])TLU[m].NOQT.Clone());
                    }
                    lock (syncRoot) {
                        VNQT();
                        for (int n = 0; n < toothCount; n++) {
                            int nodeCount = SPQT[n].RVV;
                            for (int p = 0; p < nodeCount; p++) {
                                // Compares the new total deflection with the sum of the previous
                                // per-gear values, keeping the smallest absolute change found at
                                // any point.
                                deflectionChange = Math.Min(Math.Abs(TLU[n].UOQT[p] - (firstDeflections[n][p] + secondDeflections[n][p])), deflectionChange);
                                // Each gear's deflection is damped with the same weight as the
                                // loads, and the total is rebuilt as the sum of the two.
                                TLU[n].AOQT[p] = TLU[n].AOQT[p] * (1.0 - relaxation) + firstDeflections[n][p] * relaxation;
                                SPQT[n].NOQT[p] = TLU[n].NOQT[p] * (1.0 - relaxation) + secondDeflections[n][p] * relaxation;
                                SPQT[n].UOQT[p] = SPQT[n].AOQT[p];
                                SPQT[n].UOQT[p] += SPQT[n].NOQT[p];
                            }
                        }
                    }
                }
                iterationCount++;
                // Relaxation is 0.5 from the second pass when AXQT is set, then 0.75 after 20
                // passes and 0.975 after 30, whatever AXQT is.
                if (EUGT.AXQT) {
                    relaxation = 0.5;
                }
                if (iterationCount > 20) {
                    relaxation = 0.75;
                }
                if (iterationCount > 30) {
                    relaxation = 0.975;
                }
            }
            if (iterationCount == maxIterations) {
                throw new GearAnalysisException(VLV);
            }
            WNQT(finalise);
        }
        /// <summary>
        /// Lazily caches the first contact model's node list, which VNQT pairs with contact points
        /// in stacked order.
        /// </summary>
        public List<ENN> NNQT {
            get {
                if (firstGearNodes == null) {
                    firstGearNodes = YLV.KRY;
                }
                return firstGearNodes;
            }
        }
        public List<ENN> ONQT {
            get {
                if (secondGearNodes == null) {
                    secondGearNodes = WLV.KRY;
                }
                return secondGearNodes;
            }
        }
        /// <summary>
        /// Recomputes per-point bending deflections from current loads, as a first-gear part, a
        /// second-gear part and their sum in UOQT. The two options that need no such calculation
        /// throw instead.
        /// </summary>
        public void VNQT() {
            switch (EUGT.QLV) {
                case DeflectionFromBendingOption.BasicISO:
                case DeflectionFromBendingOption.None:
                throw new InvalidOperationException();
                case DeflectionFromBendingOption.EstimatedFromFEModel: {
                    int toothCount = SFQT;
                    for (int i = 0; i < toothCount; i++) {
                        int nodeCount = SPQT[i].RVV;
                        for (int j = 0; j < nodeCount; j++) {
                            ATU tooth = SPQT[i];
                            // Estimated option: each gear's part is load divided by that gear's
                            // stiffness factor times QWV. For example, load 100 with SXQT 1e4 and
                            // QWV 2 gives 0.005.
                            tooth.AOQT[j] = tooth.DOQT[j] / (EUGT.SXQT * tooth.QWV(j));
                            tooth.UOQT[j] = tooth.AOQT[j];
                            tooth.NOQT[j] = tooth.DOQT[j] / (EUGT.ZXQT * tooth.QWV(j));
                            tooth.UOQT[j] += tooth.NOQT[j];
                        }
                    }
                    break;
                }
                // Accurate option: loads are scattered into each model's force vector through
                // node.HOO, multiplied by the model's flexibility matrix and OLV, and read back at
                // the same entries.
                case DeflectionFromBendingOption.AccurateCalculation: {
                    int toothCount = this.SFQT;
                    List<int> gearIndices = new List<int> {
                        0,
                        1
                    };
                    foreach (int gearIndex in gearIndices) {
                        // Gear 0 must run first because it sets UOQT, which gear 1 then adds to.
                        List<ENN> nodes = (gearIndex == 0) ? this.NNQT : this.ONQT;
                        XHU contactModel = (gearIndex == 0) ? this.YLV : this.WLV;
                        VectorND forces = new VectorND(contactModel.WOW);
                        MatrixMxN flexibility = contactModel.YSL.DenseMatrix;
                        int offset = 0;
                        for (int i = 0; i < toothCount; i++) {
                            int nodeCount = this.SPQT[i].RVV;
                            for (int j = 0; j < nodeCount; j++) {
                                // Nodes are taken in the same tooth-then-point order as the loads,
                                // so node offset + j belongs to tooth i, point j.
                                ENN node = nodes[offset + j];
                                forces[node.HOO] = this.TLU[i].DOQT[j];
                            }
                            offset += nodeCount;
                        }
                        VectorND deflections = VectorND.SOIT(VectorND.SOIT(flexibility, forces), this.OLV);
                        offset = 0;
                        for (int k = 0; k < toothCount; k++) {
                            int nodeCount = this.SPQT[k].RVV;
                            for (int l = 0; l < nodeCount; l++) {
                                ENN node = nodes[offset + l];
                                double[] gearDeflections = (gearIndex == 0) ? this.SPQT[k].AOQT : this.SPQT[k].NOQT;
                                gearDeflections[l] = deflections[node.HOO];
                                this.SPQT[k].UOQT[l] = ((gearIndex == 0) ? gearDeflections[l] : (this.SPQT[k].UOQT[l] + gearDeflections[l]));
                            }
                            offset += nodeCount;
                        }
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Runs ZOQT on every tooth, then, for coupled accurate deflections, computes per-gear
        /// deflection fields. Influence results are rebuilt only when EUGT.QXQT succeeds, and only
        /// for the gears the flags and EUGT.IXQT select.
        /// </summary>
        public void LNQT(bool firstGear, bool secondGear) {
            foreach (ATU tooth in SPQT) {
                tooth.ZOQT();
            }
            if (EUGT.AXQT && EUGT.QLV == DeflectionFromBendingOption.AccurateCalculation) {
                YNQT(firstGear, secondGear);
                IReadOnlyList<UVL> messages;
                if (EUGT.QXQT(out messages)) {
                    if (firstGear && EUGT.IXQT(EUGT.ITGT.MFW)) {
                        OPQT = BuildResults(EUGT.ITGT);
                    }
                    if (secondGear && EUGT.IXQT(EUGT.PTGT.MFW)) {
                        VPQT = BuildResults(EUGT.PTGT);
                    }
                }
            }
        }
        /// <summary>
        /// Adds each tooth's load and per-gear values onto the running totals, so OAV must be
        /// called before a new solve. With finalise set, each tooth's ZOQT also runs.
        /// </summary>
        public void WNQT(bool finalise = true) {
            for (int i = 0; i < SFQT; i++) {
                XPQT += TLU[i].XPQT;
                XLV += SPQT[i].YWV(EUGT.ITGT.MFW);
                NPQT += SPQT[i].YWV(EUGT.PTGT.MFW);
                if (finalise) {
                    SPQT[i].ZOQT();
                }
            }
        }
        /// <summary>
        /// Zeroes the three totals that WNQT accumulates into.
        /// </summary>
        public void OAV() {
            XPQT = 0.0;
            XLV = 0.0;
            NPQT = 0.0;
        }
        public GearFlanks XVV {
            get {
                return EUGT.XVV;
            }
        }
        /// <summary>
        /// Fills the per-tooth deflection and force grids for the requested gears.
        /// </summary>
        public void YNQT(bool firstGear, bool secondGear) {
            if (firstGear) {
                ComputeGearDeflections(true);
            }
            if (secondGear) {
                ComputeGearDeflections(false);
            }
        }
        /// <summary>
        /// Builds SFQT + 1 result slots for the gear. BLV fills them in tooth order, while ZLV
        /// fills reversed results from the end (slot SFQT - i). When both hold, later writes
        /// replace earlier ones in the same slot.
        /// </summary>
        private LGU[] BuildResults(PHU gear) {
            CollectInfluences(gear, out List<Vector6D[,]> firstInfluences, out List<Vector6D[,]> secondInfluences);
            LGU[] results = new LGU[SFQT + 1];
            for (int i = 0; i != SFQT + 1; i++) {
                if (BLV(gear)) {
                    results[i] = BuildResult(gear, i, firstInfluences, secondInfluences, false);
                }
                if (ZLV(gear)) {
                    results[SFQT - i] = BuildResult(gear, i, firstInfluences, secondInfluences, true);
                }
            }
            return results;
        }
        /// <summary>
        /// Builds one slot's influence field. Slot k takes tooth k's own influence plus tooth k-1's
        /// other-side influence, transformed by one YYRT step with a sign set by direction. The
        /// last slot (k = SFQT) only holds tooth SFQT-1's other-side influence. With SFQT = 2: slot
        /// 0 = own(0), slot 1 = own(1) + other(0), slot 2 = other(1).
        /// </summary>
        private LGU BuildResult(PHU gear, int toothIndex, List<Vector6D[,]> firstInfluences, List<Vector6D[,]> secondInfluences, bool reversed) {
            LGU result = new LGU(toothIndex, gear.UUGT, gear, this);
            ENN[,] nodes;
            ENN[,] otherNodes;
            List<Vector6D[,]> influences, otherInfluences;
            int sign;
            // Reversed builds swap node grids and influence lists and flip the sign of the angular
            // step.
            if (reversed) {
                nodes = gear.UUGT.OXRT;
                otherNodes = gear.UUGT.NXRT;
                influences = secondInfluences;
                otherInfluences = firstInfluences;
                sign = 1;
            } else {
                nodes = gear.UUGT.NXRT;
                otherNodes = gear.UUGT.OXRT;
                influences = firstInfluences;
                otherInfluences = secondInfluences;
                sign = -1;
            }
            for (int i = 0; i < gear.UUGT.UZV + 1; i++) {
                for (int j = 0; j < gear.UUGT.WXRT; j++) {
                    // Grid points with no influence stay unset in the result.
                    if (toothIndex < SFQT) {
                        Vector6D influence = influences[toothIndex][i, j];
                        if (influence != null) {
                            QZP position = nodes[i, j].FAUG;
                            result.XT(i, j, ref position, new Vector6D(influence));
                            if (toothIndex != 0) {
                                EZP origin = EZP.ZVOT;
                                result.CT[i, j] = Vector6D.FUCT(result.CT[i, j], otherInfluences[toothIndex - 1][i, j].JRUG(ref origin, sign * gear.MFW.YYRT));
                            }
                        }
                    } else {
                        Vector6D otherInfluence = otherInfluences[toothIndex - 1][i, j];
                        if (otherInfluence != null) {
                            QZP otherPosition = otherNodes[i, j].FAUG;
                            result.XT(i, j, ref otherPosition, new Vector6D(otherInfluence));
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// For each tooth, weights every face's two influence grids (LFQT and WFQT) by the JZP.NT
        /// scalar of the face force stored in XOQT or POQT and the face's DVV. The weighted grids
        /// are summed into two per-tooth influence grids.
        /// </summary>
        private void CollectInfluences(PHU gear, out List<Vector6D[,]> firstInfluences, out List<Vector6D[,]> secondInfluences) {
            RHU model = (gear == EUGT.ITGT) ? EUGT.CXQT : EUGT.FXQT;
            FHU[,] faces = model.HFQT(0, EUGT.XVV);
            firstInfluences = new List<Vector6D[,]>();
            secondInfluences = new List<Vector6D[,]>();
            PQU grid = gear.UUGT;
            for (int i = 0; i < SFQT; i++) {
                ATU tooth = SPQT[i];
                firstInfluences.Add(new Vector6D[grid.UZV + 1, grid.WXRT]);
                secondInfluences.Add(new Vector6D[grid.UZV + 1, grid.WXRT]);
                for (int j = 0; j != grid.DXRT; j++) {
                    for (int k = 0; k != grid.UXRT; k++) {
                        EZP deflection = (gear == EUGT.ITGT) ? tooth.XOQT[j, k] : tooth.POQT[j, k];
                        FHU face = faces[j, k];
                        if (face != null) {
                            EZP direction = face.DVV;
                            // The same scale is applied to every grid point of this face.
                            double scale = JZP.NT(ref deflection, ref direction);
                            for (int l = 0; l != grid.UZV + 1; l++) {
                                for (int m = 0; m != grid.WXRT; m++) {
                                    // The first contribution to a point creates its vector; later
                                    // ones add to it in place.
                                    if (faces[j, k].LFQT[l, m] != null) {
                                        if (firstInfluences[i][l, m] == null) {
                                            firstInfluences[i][l, m] = Vector6D.SOIT(scale, face.LFQT[l, m]);
                                        } else {
                                            firstInfluences[i][l, m].FUY(face.LFQT[l, m], scale);
                                        }
                                        if (secondInfluences[i][l, m] == null) {
                                            secondInfluences[i][l, m] = Vector6D.SOIT(scale, face.WFQT[l, m]);
                                        } else {
                                            secondInfluences[i][l, m].FUY(face.WFQT[l, m], scale);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True when at least one tooth reports GQB.
        /// </summary>
        public bool SLV() {
            return SPQT.Any((ATU tooth) => tooth.GQB);
        }
        /// <summary>
        /// Releases the Newton solver and cached matrices, which are sized to the current contact
        /// point count; they are rebuilt on the next solve.
        /// </summary>
        public void HOQT() {
            if (LLV) {
                solver = null;
                jacobian = null;
                flexibilityMatrix = null;
                bendingMatrix = null;
            }
        }
        /// <summary>
        /// For each tooth i of one gear, loads the gear model with the contact forces of nearby
        /// teeth at positions relative to i. It solves for deflections and accumulates them into
        /// that tooth's grids. A second pass with shifted positions adds teeth on the other side
        /// when EUGT.LCQT is non-zero.
        /// </summary>
        private void ComputeGearDeflections(bool firstGear) {
            // Skips gears for which EUGT.UUGT.MFRT is false.
            if ((firstGear && !EUGT.UUGT.MFRT(EUGT.ITGT.MFW)) || (!firstGear && !EUGT.UUGT.MFRT(EUGT.PTGT.MFW))) {
                return;
            }
            RHU model = firstGear ? EUGT.CXQT : EUGT.FXQT;
            XHU contactModel = firstGear ? YLV : WLV;
            GearFlanks flank = XVV;
            for (int i = 0; i < SFQT; i++) {
                if (firstGear) {
                    // Fresh grids per tooth, so each call replaces earlier face deflections and
                    // forces for that gear.
                    SPQT[i].FOQT = new EZP[model.LVQT.DXRT, model.LVQT.UXRT];
                    SPQT[i].XOQT = new EZP[model.LVQT.DXRT, model.LVQT.UXRT];
                } else {
                    SPQT[i].IOQT = new EZP[model.LVQT.DXRT, model.LVQT.UXRT];
                    SPQT[i].POQT = new EZP[model.LVQT.DXRT, model.LVQT.UXRT];
                }
                // Three force entries per model node, matching the three components read back in
                // AccumulateDeflections.
                UNN forces = new UNN(model.WOW, 3);
                // Window of teeth within EUGT.LCQT of i; e.g. LCQT 1, i 2, SFQT 4 gives teeth 1 to
                // 3.
                int lastTooth = Math.Min(SFQT, i + EUGT.LCQT);
                int firstTooth = Math.Max(0, i - EUGT.LCQT);
                foreach (IHU node in contactModel.DGMG.Cast<IHU>()) {
                    // The gear and flank together fix which side is loaded. Here teeth
                    // i..lastTooth go at positions GXQT - i; the other combination uses teeth
                    // firstTooth..i at positions i - GXQT.
                    if (firstGear == (flank == GearFlanks.FlankB) && node.GXQT <= lastTooth && node.GXQT >= i) {
                        model.GFQT(forces, TLU[node.GXQT].DOQT[node.DXQT], node.EVV, node.GXQT - i, flank);
                    } else if (firstGear == (flank == GearFlanks.FlankA) && node.GXQT >= firstTooth && node.GXQT <= i) {
                        model.GFQT(forces, TLU[node.GXQT].DOQT[node.DXQT], node.EVV, i - node.GXQT, flank);
                    }
                }
                MatrixMxN flexibility = model.YSL.DenseMatrix;
                VectorND deflections = VectorND.SOIT(VectorND.SOIT(flexibility, forces.OMMG()), OLV);
                AccumulateDeflections(deflections, forces.OMMG(), i, 0, model.RIV);
                // The adjacent pass loads the teeth on the opposite side at positions shifted by
                // LCQT. With LCQT 1 and i 2, tooth 1 goes to position 0 and the result is
                // accumulated with offset 1.
                if (EUGT.LCQT != 0) {
                    UNN adjacentForces = new UNN(model.WOW, 3);
                    foreach (IHU node in contactModel.DGMG.Cast<IHU>()) {
                        if (firstGear == (flank == GearFlanks.FlankB) && node.GXQT >= firstTooth && node.GXQT < i) {
                            model.GFQT(adjacentForces, TLU[node.GXQT].DOQT[node.DXQT], node.EVV, EUGT.LCQT + (node.GXQT - i), flank);
                        } else if (firstGear == (flank == GearFlanks.FlankA) && node.GXQT <= lastTooth && node.GXQT > i) {
                            model.GFQT(adjacentForces, TLU[node.GXQT].DOQT[node.DXQT], node.EVV, EUGT.LCQT - (node.GXQT - i), flank);
                        }
                    }
                    VectorND adjacentDeflections = VectorND.SOIT(flexibility, adjacentForces.OMMG());
                    AccumulateDeflections(adjacentDeflections, adjacentForces.OMMG(), i, EUGT.LCQT, model.RIV);
                }
            }
        }
        /// <summary>
        /// Adds one load case's solved deflections and applied forces into tooth toothIndex's
        /// per-face grids for one gear. It then adds per-contact-node deflections into COQT or
        /// OOQT, transformed by the angle -offset * gear.YYRT.
        /// </summary>
        private void AccumulateDeflections(VectorND deflections, VectorND forces, int toothIndex, int offset, JCU gear) {
            RHU model = (gear == EUGT.ITGT.MFW) ? EUGT.CXQT : EUGT.FXQT;
            GearFlanks flank = EUGT.XVV;
            ATU tooth = SPQT[toothIndex];
            FHU[,] faces = model.HFQT(offset, flank);
            double angle = -offset * gear.YYRT;
            for (int i = faces.GetLowerBound(0); i <= faces.GetUpperBound(0); i++) {
                for (int j = faces.GetLowerBound(1); j <= faces.GetUpperBound(1); j++) {
                    FHU face = faces[i, j];
                    if (face != null) {
                        // When model.TVV is set, deflection is read from the face CFQT maps this
                        // face to, while force is still read from the face itself.
                        FHU source = model.TVV ? face.CFQT.QG(face) : face;
                        EZP deflection = new EZP(deflections[((IAN)model.YSL).ZYUG(source.MDMG, 0)], deflections[((IAN)model.YSL).ZYUG(source.MDMG, 1)], deflections[((IAN)model.YSL).ZYUG(source.MDMG, 2)]);
                        EZP force = new EZP(forces[((IAN)model.YSL).ZYUG(face.MDMG, 0)], forces[((IAN)model.YSL).ZYUG(face.MDMG, 1)], forces[((IAN)model.YSL).ZYUG(face.MDMG, 2)]);
                        int row = face.PFQT;
                        int column = face.NFQT;
                        // The gear argument selects which tooth grid pair receives the sums.
                        if (gear == EUGT.ITGT.MFW) {
                            tooth.FOQT[row, column] = EZP.FUCT(ref tooth.FOQT[row, column], deflection);
                            tooth.XOQT[row, column] = EZP.FUCT(ref tooth.XOQT[row, column], force);
                        } else {
                            tooth.IOQT[row, column] = EZP.FUCT(ref tooth.IOQT[row, column], deflection);
                            tooth.POQT[row, column] = EZP.FUCT(ref tooth.POQT[row, column], force);
                        }
                    }
                }
            }
            XHU contactModel = (gear == EUGT.ITGT.MFW) ? YLV : WLV;
            // Only contact nodes on this tooth are updated, indexed by their point number DXQT.
            foreach (IHU node in contactModel.DGMG.Cast<IHU>().Where((IHU candidate) => candidate.GXQT == toothIndex)) {
                EZP nodeDeflection = model.EFQT(deflections, node, offset, flank);
                if (gear == EUGT.ITGT.MFW) {
                    tooth.COQT[node.DXQT] = EZP.FUCT(ref tooth.COQT[node.DXQT], JZP.JT(ref nodeDeflection, angle));
                } else {
                    tooth.OOQT[node.DXQT] = EZP.FUCT(ref tooth.OOQT[node.DXQT], JZP.JT(ref nodeDeflection, angle));
                }
            }
        }
    }
}
