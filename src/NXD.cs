/*
 * Works out the axial-section tooth shape of a grinding worm from a gear flank's micro geometry,
 * and the worm point that grinds a chosen gear point. For each profile position,
 * CalculateProfilePoint searches every thread and pitch in range. For each pair it runs a
 * minimiser over the mesh angle, then a three-unknown Newton solve (SolveContact with
 * CreateContactFunction) that maps gear flank points through TransformToWorm. CalculateProfile
 * runs this in parallel over a grid of positions for each flank, and CalculatePointOfInterest
 * root-finds the position whose contact meets the target. BAV must run first, since it sets the
 * radius and face-width ranges that every solve reads; the two commands call it before
 * calculating. CIV clears the stored profiles, which then makes the chart report as invalid.
 */
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.MathUtility.FunctionInterpolation;
using CALLEMEX.UtilityGUI.Charts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace CALLEMEX
{
    [Description("Worm Grinding Cutter Calculation")]
    public sealed class NXD : KAD
    {
        private bool useDesignMode;
        private List<UZP> leftProfile;
        private List<UZP> rightProfile;
        private DoubleRange radiusRange;
        private DoubleRange faceWidthRange;
        private HWD pointOfInterest;
        private UGM microGeometry;
        private readonly XHV pointOfInterestChanged;
        private double wormRadius;
        private double wormAxialZ;
        /// <summary>
        /// Number of grid positions CalculateProfile solves for each flank; JVET changes it and
        /// discards both profiles.
        /// </summary>
        private int profileBandCount = 50;
        /// <summary>
        /// Holds UZP.COA until a point-of-interest run stores its result; CalculatePointOfInterest
        /// also returns COA when Brent gives NaN.
        /// </summary>
        private UZP pointOfInterestResult = UZP.COA;
        public NXD(JID P) : base(P)
        {
            // The action is handed to SSO.P in the VBET setter together with each new point of
            // interest.
            pointOfInterestChanged = new XHV(new Action(ResetPointOfInterest));
            CreateMicroGeometry();
        }
        public override void KIV()
        {
            base.KIV();
            // The micro geometry is rebuilt only when YAET.QJET is set, and only after the base
            // class has done its own work.
            if (YAET.QJET != null)
            {
                CreateMicroGeometry();
            }
        }
        private void CreateMicroGeometry()
        {
            // Design mode builds an OTM from YAET.BNL cast to JLU; otherwise a UGM is built from a
            // KGM cast.
            if (OBET)
            {
                microGeometry = new OTM((JLU)YAET.BNL);
            }
            else
            {
                microGeometry = new UGM((KGM)YAET.BNL);
            }
            microGeometry.IKL(true).QUET = OBET ? MicroGeometryDefinitionType.Design : MicroGeometryDefinitionType.Manufacturing;
            microGeometry.IKL(false).QUET = OBET ? MicroGeometryDefinitionType.Design : MicroGeometryDefinitionType.Manufacturing;
            // Must follow the assignment above, because YBET and BBET read the new micro geometry
            // through XBET.
            VBET = new HWD((KGM)XVET.YAET.BNL, YBET, BBET);
        }
        public UGM XBET => microGeometry;
        private List<UZP> CalculateProfile(bool leftFlank, TaskProgress progress)
        {
            var profile = new List<UZP>();
            // Positions run from the mapped RIV.HWO / 2 to the mapped radiusRange.Min, so BAV must
            // have set radiusRange first.
            double outer = MWET.HIXT(RIV.HWO / 2);
            double inner = MWET.HIXT(this.radiusRange.Min);
            DoubleRange range = new DoubleRange(inner, outer);
            var positions = range.GriddedValues(profileBandCount, false);
            using (var task = progress.CreateNewTask("Calculating Worm Profile ", profileBandCount, true, false, false))
                OHV.GT.ET(positions, (double position, ParallelLoopState state) =>
                {
                    // On abort, Break lets running iterations finish, so the profile can hold
                    // fewer than profileBandCount points.
                    if (task.IsAborting)
                        state.Break();
                    QZP gearPoint;
                    var point = CalculateProfilePoint(leftFlank, position, out gearPoint);
                    // Iterations run in parallel and append in the order they finish, so the
                    // shared list is locked for each add.
                    lock (profile)
                        profile.Add(point);
                    task.IncrementProgress(1);
                }, true);
            // Sorting by ROA puts the points in profile order again after the unordered parallel
            // adds.
            return profile.OrderByDescending(p => p.ROA).ToList();
        }
        private UZP CalculatePointOfInterest(TaskProgress progress)
        {
            bool leftFlank = pointOfInterest.ZRGT == Flank.Left;
            QZP gearPoint = XBET.HXL(pointOfInterest.JRV, pointOfInterest.OXV, leftFlank);
            double start = MWET.HIXT(JZP.YT(ref gearPoint));
            double outer = MWET.HIXT(RIV.HWO / 2);
            double inner = MWET.HIXT(this.radiusRange.Min);
            DoubleRange range = new DoubleRange(inner, outer).ExpandedToInclude(start);
            // Both checks below measure start against outer plus a share of the expanded range's
            // spread.
            if (start < range.Spread * 0.1 + outer)
            {
                range = new DoubleRange(inner, range.Min * 0.98);
            }

            if (start > range.Spread * 0.99 + outer)
            {
                range = new DoubleRange(XZET.HWO * 0.5, outer);
            }

            double target = pointOfInterest.OXV;
            // Each call reruns the full thread and pitch search in CalculateProfilePoint, and
            // compares JZP.YT of the matched gear point with the target OXV; args is not used.
            Func<double, object[], double> radiusError = delegate (double position, object[] args)
            {
                QZP point;
                this.CalculateProfilePoint(leftFlank, position, out point);
                return JZP.YT(ref point) - target;
            };
            // Brent root search over the chosen range, seeded with the mapped position of the gear
            // point.
            var solver = new IRN(new CRN(radiusError.Invoke), range, 1e-09, 1e-08)
            {
                FM = InterpolationMethods.Brent
            };
            solver.QD(start);
            double solution = solver.FU();
            // Only a non-NaN root is turned into a profile point; otherwise the method gives
            // UZP.COA.
            if (!double.IsNaN(solution))
            {
                QZP solutionGearPoint;
                UZP result = CalculateProfilePoint(leftFlank, solution, out solutionGearPoint);
                return result;
            }

            return UZP.COA;
        }
        private UZP CalculateProfilePoint(bool leftFlank, double position, out QZP gearPoint)
        {
            // Fixed at zero; it is passed on as origin to both the contact function and the index
            // arithmetic.
            double origin = 0.0;
            double clearance = XZET.NGUT;
            double toothWidth = XZET.ECJT;
            // Radius unknown is bounded from half of RIV's QWO up to radiusRange.Max.
            DoubleRange radialRange = new DoubleRange(((JYM)RIV).QWO / 2, this.radiusRange.Max);
            List<UZP> points = new List<UZP>();
            List<QZP> gearPoints = new List<QZP>();
            // Stays at its default when no thread or pitch gives a contact, and the result is then
            // (NaN, NaN).
            gearPoint = default(QZP);
            // Each pair is searched on its own: (2·ESD + 1) threads times QLET − RLET + 5 pitches,
            // e.g. ESD 1, RLET 0, QLET 2 gives 21 searches.
            for (int thread = -ESD; thread <= ESD; thread++)
            {
                for (int pitch = RLET - 2; pitch <= QLET + 2; pitch++)
                {
                    Func<double, object[], double> widthError = delegate (double angle, object[] args)
                    {
                        VectorND contact = SolveContact(leftFlank, position, origin, radialRange, thread, pitch, angle, 1e-09);
                        if (contact != null)
                        {
                            QZP surfacePoint = XBET.HXL(contact[0], contact[1], leftFlank);
                            QZP rotated = JZP.JT(ref surfacePoint, CLET * thread);
                            // Pitch index from the face position: origin 0, contact[0] 2.5 and DSD
                            // 1 give floor(−2.5) = −3, plus pitch 1 gives −2.
                            int index = (int)Math.Floor((origin - contact[0]) / DSD) + pitch;
                            double shift = Math.PI * 2 * index + (QSD * index * DSD + thread * CLET) * FSD;
                            double axialShift;
                            QZP wormPoint = TransformToWorm(out axialShift, contact[2] + shift / USD, in rotated);
                            double lead = (axialShift - origin) * QSD + (QSD * (axialShift - contact[0]) - contact[0] * QSD) * FSD;
                            double leadOffset = lead / USD / Math.PI / 2 * toothWidth;
                            double axial = wormPoint.IOA + angle * FSD / Math.PI / 2 * toothWidth - leadOffset;
                            // Least where the axial offset is largest, the point the gear's tooth
                            // envelopes the worm's at: toothWidth 2 and axial 1.5 give 0.5.
                            return toothWidth - Math.Abs(axial);
                        }

                        // When no contact is found the residual is the full tooth width, the same
                        // value as zero axial offset, so a failed solve is never taken as the
                        // least.
                        return toothWidth;
                    };
                    // The minimiser searches the tooth's whole pass through the mesh, ESD worm turns each way (the
                    // thread loop's bound), one part a turn (UE), and gives its best angle (CM off): the contact by
                    // the gear's root form lies more than half a turn from the axial section.
                    var rootFinder = new YRN(new CRN(widthError.Invoke), new DoubleRange(-Math.PI * 2 * ESD, Math.PI * 2 * ESD), 1e-09, 1e-09)
                    {
                        UE = 2 * ESD,
                        CM = false
                    };
                    double rootAngle = rootFinder.FU();
                    // A NaN angle skips this pair; no point is added for it.
                    if (!double.IsNaN(rootAngle))
                    {
                        // The contact is solved again at the chosen angle, with the looser
                        // tolerance 1e-08, to get the point that is stored.
                        VectorND contact = SolveContact(leftFlank, position, origin, radialRange, thread, pitch, rootAngle, 1e-08);
                        if (contact != null)
                        {
                            QZP surfacePoint = XBET.HXL(contact[0], contact[1], leftFlank);
                            QZP rotated = JZP.JT(ref surfacePoint, CLET * thread);
                            // Same index as in widthError, only with the terms swapped.
                            int index = pitch + (int)Math.Floor((origin - contact[0]) / DSD);
                            double shift = Math.PI * 2 * index + (QSD * index * DSD + thread * CLET) * FSD;
                            double axialShift;
                            QZP wormPoint = TransformToWorm(out axialShift, contact[2] + shift / USD, in rotated);
                            QZP turned = JZP.JT(ref wormPoint, rootAngle * FSD);
                            double lead = (axialShift - origin) * QSD + (QSD * (axialShift - contact[0]) - contact[0] * QSD) * FSD;
                            double leadOffset = lead / USD / Math.PI / 2 * toothWidth;
                            double axial = wormPoint.IOA + rootAngle * FSD / Math.PI / 2 * toothWidth - leadOffset;
                            // Moves the point outward by half the clearance size: left subtracts
                            // and right adds, so clearance 0.2 turns a left axial 1.0 into 0.9.
                            double flankAxial = leftFlank ? axial - 0.5 * Math.Abs(clearance) : axial + 0.5 * Math.Abs(clearance);
                            // gearPoints and points grow in step, so an index into one finds the
                            // matching entry in the other.
                            gearPoints.Add(XBET.HXL(contact[0], contact[1], leftFlank));
                            // When ROA is negative, the stored value is its size, and the axial
                            // gets a further FSD·clearance/2 shift (left 0.9 to 0.8 with FSD 1 and
                            // clearance 0.2).
                            if (turned.ROA < 0)
                            {
                                flankAxial -= leftFlank ? FSD * clearance / 2 : -FSD * clearance / 2;
                                points.Add(new UZP(flankAxial, Math.Abs(turned.ROA)));
                            }
                            else
                            {
                                points.Add(new UZP(flankAxial, turned.ROA));
                            }
                        }
                    }
                }
            }

            UZP result = new UZP(double.NaN, double.NaN);
            if (points.Count != 0)
            {
                // The point is chosen by VUV.JT keyed on QOA; IndexOf then gets its slot so the
                // paired gear point can be returned.
                result = VUV.JT(points, p => p.QOA);
                int selected = points.IndexOf(result);
                gearPoint = gearPoints[selected];
            }

            return result;
        }
        private VectorND SolveContact(bool leftFlank, double position, double origin, DoubleRange radialRange, int thread, int pitch, double angle, double tolerance)
        {
            // The rotation unknown is held within a quarter of Math.PI on either side of the angle
            // scaled by FSD, and the search starts at the middle of that window.
            DoubleRange rotationRange = new DoubleRange(-Math.PI / 4 + FSD * angle, Math.PI / 4 + FSD * angle);
            // The three unknowns are face position, radius and the rotation parameter, bounded in
            // that order by NG below.
            KRN solver = new KRN(CreateContactFunction(leftFlank, position, origin, thread, pitch, angle), tolerance, false);
            // Radius starts at the position mapped back through MWET.TIXT, the reverse of the HIXT
            // mapping used to build positions.
            double radius = MWET.TIXT(position);
            solver.NG = new DoubleRange[]
            {
                faceWidthRange,
                radialRange,
                rotationRange
            };
            solver.OG = true;
            VectorND solution = solver.ST(new VectorND(new double[]
            {
                faceWidthRange.Middle,
                radius,
                rotationRange.Middle
            }), 1e-08, 1e-09, 1e-09, 100, null, false, false);
            // Any status other than Success gives null, which callers treat as no contact.
            return solver.YG == NewtonRaphsonStatus.Success ? solution : null;
        }
        private DRN CreateContactFunction(bool leftFlank, double position, double origin, int thread, int pitch, double angle)
        {
            // One residual vector is made for each contact function and refilled on every
            // evaluation.
            var residual = new VectorND(3);
            return new DRN(delegate (VectorND parameters)
            {
                int index = (int)Math.Floor((origin - parameters[0]) / DSD) + pitch;
                double shift = Math.PI * 2 * index + (QSD * index * DSD + thread * CLET) * FSD;
                QZP surfacePoint = XBET.HXL(parameters[0], parameters[1], leftFlank);
                QZP rotated = JZP.JT(ref surfacePoint, CLET * thread);
                double axialShift;
                QZP wormPoint = TransformToWorm(out axialShift, parameters[2] + shift / USD, in rotated);
                QZP turned = JZP.JT(ref wormPoint, angle * FSD);
                // Residual 0 asks the turned worm point's QOA to equal the face position being
                // solved.
                residual[0] = turned.QOA - parameters[0];
                // Residual 1 asks JZP.YT of the worm point to equal the requested profile
                // position.
                residual[1] = JZP.YT(ref wormPoint) - position;
                // Residual 2 is zero when the worm point's QOA and ROA are in the ratio of the
                // tangent of angle·FSD.
                residual[2] = Math.Sin(angle * FSD) * wormPoint.ROA - wormPoint.QOA * Math.Cos(angle * FSD);
                return residual;
            });
        }
        private QZP TransformToWorm(out double axialShift, double rotation, in QZP point, double offset = 0)
        {
            // angle scales the rotation by USD and FSD; axial then moves with it by CHU: offset 0,
            // CHU 2 and angle 0.5 give axial −1.
            double angle = rotation * USD * this.FSD;
            double axial = offset - CHU * angle;
            double halfTurn = Math.PI;
            // The steps below act in sequence on one MZP, so reordering them changes the point
            // returned.
            var transform = new MZP(in point);
            transform.CT(-angle);
            transform.UT -= HDUT;
            transform.MT -= axial;
            transform.CT(-halfTurn);
            transform.KT(-DWET);
            transform.CT(-rotation);
            QZP result = MZP.ET(transform);
            // Callers use this axial travel in their lead terms, so it must be the value
            // subtracted from MT above.
            axialShift = axial;
            return result;
        }

        [SFL("Number of Profile Bands", new UVL[] { })]
        public int JVET
        {
            get => profileBandCount;
            set
            {
                // No range check is made; the value goes straight to GriddedValues on the next
                // profile run.
                profileBandCount = value;
                CIV();
                onPropertyChanged();
            }
        }

        [SFL("Use Design Mode Micro Geometry?", new UVL[] { })]
        public bool OBET
        {
            get => this.useDesignMode;
            set
            {
                // Only a real change rebuilds the micro geometry and clears the point-of-interest
                // result.
                if (this.useDesignMode != value)
                {
                    this.useDesignMode = value;
                    CreateMicroGeometry();
                    ResetPointOfInterest();
                }
            }
        }

        [CALLEMEX.Utility.Property.ExpandablePropertyAttribute("Input Gear Point Of Interest", new UVL[] { })]
        public HWD VBET
        {
            get => pointOfInterest;
            private set => SSO.P(value, ref pointOfInterest, pointOfInterestChanged);
        }

        [SFL("Worm Radius", MeasurementType.Length, new UVL[] { })]
        public double LBET
        {
            get => wormRadius;
            private set => wormRadius = value;
        }

        [SFL("Worm Axial Z", MeasurementType.Length, new UVL[] { })]
        public double WBET
        {
            get => wormAxialZ;
            private set => wormAxialZ = value;
        }

        public DRD YBET => XBET.IKL(true);
        public DRD BBET => XBET.IKL(false);
        public override void BAV(TaskProgress P)
        {
            HIV();
            CVET();
            // Must come before any profile or point-of-interest solve, which read both ranges.
            radiusRange = new DoubleRange(BHU, BDU);
            // Face width is centred on zero: a JRV of 20 gives −10 to 10.
            faceWidthRange = new DoubleRange(-RIV.JRV / 2, RIV.JRV / 2);
            // The point of interest is rebuilt against GXM and the new flank definitions, but
            // keeps the JRV and OXV already chosen.
            VBET = new HWD((KGM)GXM, YBET, BBET)
            {
                JRV = pointOfInterest.JRV,
                OXV = pointOfInterest.OXV
            };
        }
        /// <summary>
        /// The cutter calculation works on the grinder's tooth, so the gear's per-flank point list
        /// does not apply.
        /// </summary>
        protected override List<UZP> ZAV(bool leftFlank, TaskProgress progress)
        {
            throw new NotSupportedException();
        }

        // Nor does the flank result: each flank gets an empty one.
        protected override FYP SAV(bool leftFlank, TaskProgress progress)
        {
            return new FYP();
        }

        protected override void CIV()
        {
            base.CIV();
            // Nulling both profiles marks the chart invalid until the next tooth shape run.
            leftProfile = null;
            rightProfile = null;
        }

        [RWV]
        [SFL("Grinder Tooth Shape Chart", new UVL[] { })]
        public Chart2dDefinition ZBET
        {
            get
            {
                Chart2dDefinition chart = new Chart2dDefinition("Worm Tooth Axial Shape");
                // The series come from the stored profiles, which are null before a run or after
                // CIV.
                chart.AddSeriesData("Left", leftProfile);
                chart.AddSeriesData("Right", rightProfile);
                chart.XAxis.Measurement = MeasurementType.Length;
                chart.YAxis.Measurement = MeasurementType.Length;
                chart.FillWidth = true;
                return chart;
            }
        }

        [SFL("Calculate Grinder Axial Section Tooth Shape", new UVL[] { }, Shorthand = " ")]
        public JOV SBET
        {
            get
            {
                JOV command = new JOV("Calculate", RunToothShapeCalculation);
                command.GLQG = true;
                command.DLQG = "Calculating Grinder Axial Section Tooth Shape";
                return command;
            }
        }

        [SFL("Calculate Point Of Interest", new UVL[] { }, Shorthand = " ")]
        public JOV HZET
        {
            get
            {
                JOV command = new JOV("Calculate", RunPointOfInterestCalculation);
                command.GLQG = true;
                command.DLQG = "Calculating Point Of Interest";
                return command;
            }
        }
        private void ResetPointOfInterest()
        {
            pointOfInterestResult = UZP.COA;
            onPropertyChanged();
        }
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // The chart is invalid while RIV or either profile is missing.
                if (this.RIV == null || this.leftProfile == null || this.rightProfile == null)
                {
                    yield return () => this.ZBET;
                }

                if (this.RIV == null)
                {
                    yield return () => this.VBET;
                }

                // The worm radius and axial Z outputs are reported invalid whenever the stored
                // result's IJUG is set.
                if (this.pointOfInterestResult.IJUG)
                {
                    yield return () => this.LBET;
                    yield return () => this.WBET;
                }
            }
        }
        private void RunToothShapeCalculation(TaskProgress P)
        {
            // BAV and both flank profiles run under one task, so all three see the same ranges.
            using (var task = P.CreateNewTask("Calculating", 3, true, false, false))
            {
                BAV(task);
                leftProfile = CalculateProfile(true, task);
                rightProfile = CalculateProfile(false, task);
                // An aborted run keeps no partial profiles: CIV discards both.
                if (task.IsAborting)
                {
                    CIV();
                }
            }
            onPropertyChanged();
        }
        private void RunPointOfInterestCalculation(TaskProgress P)
        {
            using (var task = P.CreateNewTask("Calculating", 3, true, false, false))
            {
                BAV(task);
                pointOfInterestResult = CalculatePointOfInterest(task);
                // The result's ROA becomes the worm radius and its QOA becomes the worm axial Z.
                LBET = pointOfInterestResult.ROA;
                WBET = pointOfInterestResult.QOA;
            }
            onPropertyChanged();
        }
    }
}
