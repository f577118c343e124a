/*
 * Simulates hobbing of a cylindrical gear for whichever roughing or finishing simulation is
 * active. MPD picks the hob and tool data in HIV, then GIV splits the hob into sections and caches
 * four profile lists whose entries line up index for index with those sections. QIV finds where
 * each section edge meets a z plane at each cutter step, using a two-unknown Newton-Raphson solve
 * when TTU is set and a one-parameter root search otherwise. KPD calls ILET for each value on a
 * grid of z values in parallel to build a gear tooth shape, then sorts the points. KPD's settable
 * properties check their input, then call CIV and raise a change notification.
 */
using CALLEMEX;
using CALLEMEX.Gears.Manufacturing.Cylindrical.HobbingProcessSimulationNew;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.MathUtility.FunctionInterpolation;
using CALLEMEX.Utility.Property;
using CALLEMEX.UtilityGUI.Charts;
using CALLEMEX.Utility.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// Base for the hobbing calculations; HIV must have set the hob before GIV builds sections,
    /// because GIV reads SSET.
    /// </summary>
    [Description("Hobbing Process Calculation")]
    public abstract class MPD : YFD
    {
        /// <summary>
        /// The simulation given to the constructor; its KHJT decides between roughing and finishing
        /// data throughout.
        /// </summary>
        private readonly TND processSimulation;
        /// <summary>
        /// Sections returned by CCD.VT; null until GIV runs, so MIV and the profile builders need
        /// GIV to have run first.
        /// </summary>
        private List<PCD> toolSections;
        /// <summary>
        /// Roughing hob (EJET) or finishing hob (CJET), chosen in HIV.
        /// </summary>
        private VYD hob;
        /// <summary>
        /// shapeRangeEnd is the tool's HMQT and ends the z range in KPD.OZET; widthOffset is set in
        /// HIV.
        /// </summary>
        protected double shapeRangeEnd, widthOffset;
        // The width offset under its short name.
        protected double WUU => widthOffset;
        /// <summary>
        /// Angle between adjacent hob positions, 2·Math.PI/BAJT, used with each section's PT to
        /// place it.
        /// </summary>
        private double angularPitch;

        /// <summary>
        /// These four lists hold one entry per tool section in section order; the contact search
        /// pairs profiles[index] with MIV[index], so the order must not change.
        /// </summary>
        private List<GSM> primaryProfiles = new List<GSM>();
        private List<GSM> secondaryProfiles = new List<GSM>();
        private List<GSM> primaryShapeProfiles = new List<GSM>();
        private List<GSM> secondaryShapeProfiles = new List<GSM>();

        /// <summary>
        /// Both constructors keep the simulation for later KHJT checks.
        /// </summary>
        protected MPD(TND simulation) : base(simulation)
        {
            processSimulation = simulation;
        }
        protected MPD(TND simulation, int first, int second) : base(simulation, first, second)
        {
            processSimulation = simulation;
        }

        /// <summary>
        /// Status messages that updateStatus adds when the gear's method for the active simulation
        /// is not hobbing.
        /// </summary>
        private static readonly TranslatableString0Parameters roughingNotHobbing = "Roughing method is not hobbing.";
        private static readonly TranslatableString0Parameters finishingNotHobbing = "Finishing method is not hobbing.";

        /// <summary>
        /// Leaves every field unchanged when YAET is null or the active simulation's method is not
        /// hobbing; these are the same two mismatches that updateStatus reports.
        /// </summary>
        protected override void HIV()
        {
            if (YAET == null || (processSimulation.KHJT == ActiveProcessMethod.RoughProcessSimulation && YAET.PEET != Gears.Manufacturing.Cylindrical.CylindricalMftRoughingMethods.Hobbing) || (processSimulation.KHJT == ActiveProcessMethod.FinishProcessSimulation && YAET.LYHT != Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.Hobbing))
            {
                return;
            }
            RSD toolData;
            // Passes the roughing tool WJET or the finishing tool ZJET to TZET before the fields
            // below are read from that tool.
            TZET(processSimulation.KHJT == ActiveProcessMethod.RoughProcessSimulation ? YAET.WJET : YAET.ZJET);
            if (processSimulation.KHJT == ActiveProcessMethod.RoughProcessSimulation)
            {
                hob = YAET.EJET;
                toolData = YAET.WJET.DKQT;
                // For roughing, the offset is half the tool's LOV; for example, an LOV of 8 gives
                // 4.
                widthOffset = toolData.LOV / 2;
            }
            else
            {
                hob = YAET.CJET;
                toolData = YAET.ZJET.DKQT;
                // For finishing, DJET.UOO selects the LOV of RIV (cast to JYM) at full value in
                // place of half the tool's LOV.
                widthOffset = YAET.DJET.UOO ? ((JYM)RIV).LOV : toolData.LOV / 2;
            }
            shapeRangeEnd = toolData.HMQT;
            // Angular pitch is 2·Math.PI divided by hob.BAJT. A BAJT of zero gives an infinite or
            // NaN pitch, and every contact position below inherits it.
            angularPitch = Math.PI * 2 / hob.BAJT;
        }

        /// <summary>
        /// When roughing, each read builds a new MTM from YAET.BNL with XNV, MBO, UBO and JBO taken
        /// from YQET; when finishing, it returns YAET.BNL itself.
        /// </summary>
        public override KGM RIV
        {
            get
            {
                if (processSimulation.KHJT == ActiveProcessMethod.RoughProcessSimulation)
                {
                    return new MTM(YAET.BNL)
                    {
                        XNV = OverridableBase<double>.TGUG(YAET.YQET.AEJT.WTXT.ROXT),
                        MBO = YAET.YQET.MBO,
                        UBO = YAET.YQET.UBO,
                        JBO = YAET.YQET.JBO
                    };
                }
                return YAET.BNL;
            }
        }

        protected override List<PCD> MIV
        {
            get
            {
                return toolSections;
            }
        }

        /// <summary>
        /// Builds the sections from the hob, then derives the profile lists; the sections must be
        /// assigned first because GetProfiles and GetShapeProfiles iterate MIV.
        /// </summary>
        protected override void GIV()
        {
            var sectionBuilder = new CCD(SSET, processSimulation);
            toolSections = sectionBuilder.VT(GSD);

            primaryProfiles = GetProfiles(true);
            secondaryProfiles = GetProfiles(false);
            primaryShapeProfiles = GetShapeProfiles(true);
            secondaryShapeProfiles = GetShapeProfiles(false);
        }

        /// <summary>
        /// Takes FT for the primary side and XT for the other from each section, in section order.
        /// </summary>
        private List<GSM> GetProfiles(bool primary)
        {
            var profiles = new List<GSM>();
            foreach (var section in MIV)
            {
                var profile = primary ? section.FT : section.XT;
                profiles.Add(profile);
            }
            return profiles;
        }
        /// <summary>
        /// Same as GetProfiles but with the shape edges KT (primary) and CT (other).
        /// </summary>
        protected List<GSM> GetShapeProfiles(bool primary)
        {
            var profiles = new List<GSM>();
            foreach (var section in MIV)
            {
                GSM profile = primary ? section.KT : section.CT;
                profiles.Add(profile);
            }
            return profiles;
        }

        protected override List<GSM> DIV
        {
            get
            {
                return primaryProfiles;
            }
        }
        protected override List<GSM> UIV
        {
            get
            {
                return secondaryProfiles;
            }
        }
        public override List<GSM> JIV
        {
            get
            {
                return primaryShapeProfiles;
            }
        }
        public override List<GSM> EIV
        {
            get
            {
                return secondaryShapeProfiles;
            }
        }

        public VYD SSET
        {
            get
            {
                return hob;
            }
        }
        protected override NWD TIV
        {
            get
            {
                return SSET;
            }
        }

        /// <summary>
        /// TTU selects the solver; both fill contactPoints with rotated contact points and return
        /// the matching shape points.
        /// </summary>
        protected override List<UZP> QIV(int toothIndex, double offset, int lastStep, int firstStep, List<GSM> profiles, double zPlane, out List<QZP> contactPoints, bool useContactZ = false)
        {
            if (TTU)
            {
                return FindContactPointsByNewtonRaphson(toothIndex, offset, lastStep, firstStep, profiles, zPlane, out contactPoints, useContactZ);
            }
            return FindContactPointsByInterpolation(toothIndex, offset, lastStep, firstStep, profiles, zPlane, out contactPoints, useContactZ);
        }

        /// <summary>
        /// Scans steps firstStep..lastStep inclusive, every section and a band of teeth, and solves
        /// along each profile edge for the parameter where PLET is zero.
        /// </summary>
        protected List<UZP> FindContactPointsByInterpolation(int toothIndex, double offset, int lastStep, int firstStep, List<GSM> profiles, double zPlane, out List<QZP> contactPoints, bool useContactZ = false)
        {
            var shapePoints = new List<UZP>();
            contactPoints = new List<QZP>();

            for (int step = firstStep; step <= lastStep; step++)
            {
                // Each step turns the cutter by 1/USD of 2·Math.PI. The accepted angle window moves
                // by -RSD per step at the same time.
                var rotation = Math.PI * 2 * step / USD;
                var shift = -RSD * step;
                var angleRange = new DoubleRange(-Math.PI / 4 + shift, Math.PI / 4 + shift);
                for (int index = 0; index < MIV.Count; index++)
                {
                    var profile = profiles[index];
                    // Covers 2·ESD teeth centred on FSD·toothIndex; with ESD=3, FSD=2 and
                    // toothIndex=1 the loop runs tooth = -1 through 4.
                    for (int tooth = -ESD + FSD * toothIndex; tooth < ESD + FSD * toothIndex; tooth++)
                    {
                        var contactPoint = default(QZP);
                        var contactZ = 0.0;
                        // Cutter angle for this section and tooth: the section's offset of PT
                        // pitches times FSD, plus tooth·CLET/USD, plus the step rotation.
                        var position = -MIV[index].PT * angularPitch * FSD + tooth * CLET / USD + rotation;
                        // PLET writes contactZ and contactPoint on every evaluation, so after the
                        // solve they hold the values from the last call the solver made.
                        Func<double, object[], double> function = (parameter, arguments) => PLET(zPlane, angleRange, offset, profile, out contactZ, position, parameter, out contactPoint);
                        var solver = new IRN(new CRN(function), profile.TRange, 1e-9, 1e-9) { FM = default(InterpolationMethods) };
                        // The edge's radius in the plane runs one way along it, so where it lies on one side of the
                        // radius at both ends this section does not touch this tooth at this step; the search
                        // would scan the whole edge for a sign change (some 120 rotation solves) to find that.
                        if (!BracketsRoot(function, profile.TRange, 1e-9))
                        {
                            continue;
                        }
                        // A NaN result means no usable root was found, and the tooth is skipped.
                        var root = ((FRN)solver).FU();
                        if (double.IsNaN(root))
                        {
                            continue;
                        }
                        // Phase grows with contactZ twice, once measured from ZSD and once from
                        // offset, each scaled by QSD.
                        var phase = QSD * (contactZ - ZSD) + QSD * (contactZ - offset);
                        // Rotates the contact point by the tooth offset -CLET·toothIndex plus that
                        // phase before its angle is tested.
                        var point = JZP.JT(ref contactPoint, -CLET * toothIndex + phase);
                        var angle = JZP.UG(ref point);
                        // Strict test: a point exactly on a KSD limit is rejected.
                        if (!KSD.ContainsStrictly(angle))
                        {
                            continue;
                        }
                        contactPoints.Add(point);
                        // Below HTU the point's own QOA and ROA are used without LLET, and
                        // useContactZ is not applied on this branch.
                        if (JZP.YT(ref point) < HTU)
                        {
                            shapePoints.Add(new UZP(point.QOA, point.ROA));
                        }
                        else
                        {
                            UZP shapePoint;
                            LLET(ref point, RIV, out shapePoint);
                            // With useContactZ, the first coordinate is replaced by the contact z
                            // while ROA from LLET is kept.
                            if (useContactZ)
                            {
                                shapePoints.Add(new UZP(contactZ, shapePoint.ROA));
                            }
                            else
                            {
                                shapePoints.Add(shapePoint);
                            }
                        }
                    }
                }
            }
            return shapePoints;
        }

        /// <summary>
        /// Solves two equations from OLET for two unknowns, the profile parameter x[0] and the
        /// cutter angle x[1], per section, tooth and step.
        /// </summary>
        private List<UZP> FindContactPointsByNewtonRaphson(int toothIndex, double offset, int lastStep, int firstStep, List<GSM> profiles, double zPlane, out List<QZP> contactPoints, bool useContactZ = false)
        {
            var tolerance = 1e-8;
            var shapePoints = new List<UZP>();
            contactPoints = new List<QZP>();

            for (int step = firstStep; step <= lastStep; step++)
            {
                var rotation = Math.PI * 2 * step / USD;
                var shift = -RSD * step;
                var angleRange = new DoubleRange(-Math.PI / 4 + shift, Math.PI / 4 + shift);
                for (int index = 0; index < MIV.Count; index++)
                {
                    var profile = profiles[index];
                    // Keeps the search 1e-6 inside each end of the profile's parameter range.
                    var parameterRange = new DoubleRange(profile.TRange.Min + 1e-6, profile.TRange.Max - 1e-6);

                    // The starting parameter is found once per section and step from the z that
                    // MWET.HIXT maps zPlane to, and is reused for every tooth.
                    var guessZ = MWET.HIXT(zPlane);

                    // When BD gives NaN for that z, the middle of the narrowed range is used.
                    var parameterGuess = profile.BD(guessZ);
                    if (double.IsNaN(parameterGuess))
                    {
                        parameterGuess = parameterRange.Middle;
                    }

                    for (int tooth = -ESD + FSD * toothIndex; tooth < ESD + FSD * toothIndex; tooth++)
                    {
                        var contactPoint = default(QZP);
                        var contactZ = 0.0;
                        var position = -MIV[index].PT * angularPitch * FSD + tooth * CLET / USD + rotation;
                        // values and jacobian are allocated once per tooth and overwritten on each
                        // call, so the same instances are returned every time.
                        var values = new VectorND(2);
                        var jacobian = new MatrixMxN(2, 2);
                        var start = new VectorND(2);
                        // The function and its derivatives both write contactZ and contactPoint,
                        // which are read after the solve.
                        DRN function = x =>
                        {
                            var profilePoint = profile.FD(x[0]);
                            var result = OLET(zPlane, offset, ref profilePoint, ref contactZ, x[1], out contactPoint);
                            values[0] = result.QOA;
                            values[1] = result.ROA;
                            return values;
                        };
                        // VLET supplies the derivatives of OLET's result with respect to the
                        // profile parameter and the angle.
                        Func<VectorND, MatrixMxN> derivatives = x =>
                        {
                            var profilePoint = profile.FD(x[0]);

                            var profileDerivative = profile.DerivativeAt(x[0], 1);
                            UZP positionDerivative, parameterDerivative;
                            VLET(zPlane, offset, ref profilePoint, ref contactZ, x[1], out contactPoint, ref profileDerivative, out positionDerivative, out parameterDerivative);
                            // Column 0 holds derivatives by the profile parameter and column 1 by
                            // the angle; row 0 is QOA and row 1 is ROA.
                            jacobian[0, 0] = parameterDerivative.QOA; jacobian[0, 1] = positionDerivative.QOA; jacobian[1, 0] = parameterDerivative.ROA; jacobian[1, 1] = positionDerivative.ROA;
                            return jacobian;
                        };

                        var solver = new KRN(function, derivatives, start)
                        {
                            NG = new DoubleRange[] { parameterRange, angleRange.Shift(position) },
                            OG = true
                        };
                        // Starts from the per-section parameter guess and this tooth's nominal
                        // angle; the angle is bounded by angleRange shifted by that angle.
                        solver.ST(new VectorND(new[] { parameterGuess, position }), tolerance, tolerance, 0.0, 100);
                        // Only a Completed status is accepted; any other status drops the tooth
                        // silently.
                        if (solver.YG == NewtonRaphsonStatus.Completed)
                        {
                            var phase = QSD * (contactZ - ZSD) + QSD * (contactZ - offset);
                            var point = JZP.JT(ref contactPoint, -CLET * toothIndex + phase);
                            var angle = JZP.UG(ref point);
                            // Unlike the interpolation path, the angle is passed through XBP.FU
                            // before the strict KSD test.
                            angle = XBP.FU(angle);
                            if (!KSD.ContainsStrictly(angle))
                            {
                                continue;
                            }
                            contactPoints.Add(point);
                            UZP shapePoint;
                            // Every accepted point goes through LLET here; this path has no HTU
                            // branch.
                            LLET(ref point, RIV, out shapePoint);
                            if (useContactZ)
                            {
                                shapePoints.Add(new UZP(contactZ, shapePoint.ROA));
                            }
                            else
                            {
                                shapePoints.Add(shapePoint);
                            }

                        }
                    }
                }
            }

            return shapePoints;
        }

        #region Report
        /// <summary>
        /// Adds nothing to the base list.
        /// </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }
            }
        }
        /// <summary>
        /// Adds a message when the active simulation's method is not hobbing; a null YAET adds
        /// nothing here.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            if (YAET != null) 
            {
                if (processSimulation.KHJT == ActiveProcessMethod.RoughProcessSimulation && YAET.PEET != Gears.Manufacturing.Cylindrical.CylindricalMftRoughingMethods.Hobbing)
                {
                    status.ET(roughingNotHobbing);
                }
                else if (processSimulation.KHJT == ActiveProcessMethod.FinishProcessSimulation && YAET.LYHT != Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.Hobbing)
                {
                    status.ET(finishingNotHobbing);
                }
            }
        }
        #endregion

        public override string Name
        {
            get
            {
                return "Hobbing Process Calculation";
            }
        }
    }

    /// <summary>
    /// Computes the gear tooth shape at the Result Z Plane and presents it as a chart and a
    /// drawing.
    /// </summary>
    [Description("Hobbing Process Gear Shape")]
    public sealed class KPD : MPD
    {
        /// <summary>
        /// Backing value of VZET, limited to half of JRV on either side of zero.
        /// </summary>
        private double resultZPlane;
        /// <summary>
        /// Number of z values in the shape grid; 60 unless set through WZET, which rejects values
        /// below 3.
        /// </summary>
        private int numberOfBands = 60;
        /// <summary>
        /// One drawing instance is kept and refilled on each read of YZET.
        /// </summary>
        private readonly BFD drawing = new BFD();

        public KPD(TND P) : base(P)
        {

        }

        /// <summary>
        /// Builds the shape for tooth index FYET - 1 at the current Result Z Plane.
        /// </summary>
        protected override List<UZP> ZAV(bool primary, TaskProgress progress)
        {
            return OZET(XVET.FYET - 1, primary, progress, VZET);
        }
        /// <summary>
        /// Returns an empty FYP, whatever the side or progress.
        /// </summary>
        protected override FYP SAV(bool primary, TaskProgress progress)
        {
            return new FYP();
        }

        #region Get gear tooth shape
        /// <summary>
        /// P is the tooth index, TT picks the primary shape profiles, and DT is the z plane;
        /// returns one shape point per z grid value, sorted.
        /// </summary>
        public List<UZP> OZET(int P, bool TT, TaskProgress GT, double DT = 0)
        {
            var shapePoints = new List<UZP>();
            // Whole DSD bands between ZSD and DT, floored so negatives round down; ZSD=10, DT=2.5,
            // DSD=3 gives floor(7.5/3)=2, and a difference of -1 gives -1, not 0.
            var bandOffset = (int)Math.Floor((ZSD - DT) / DSD);
            int firstStep, lastStep;
            if (XSD)
            {
                firstStep = ISD + bandOffset;
                lastStep = ASD + bandOffset;
            }
            else
            {
                firstStep = QLET + bandOffset;
                lastStep = RLET + bandOffset;
            }
            // Uses the shape edges (JIV or EIV), not the plain profiles.
            var profiles = TT ? JIV : EIV;
            var zRange = new DoubleRange(UWET, shapeRangeEnd);
            // Grid of numberOfBands z values from UWET to shapeRangeEnd.
            var zValues = zRange.GriddedValues(numberOfBands, false).ToList();
            var task = GT.CreateNewTask("Calculating GearTooth Shape", numberOfBands);
            using (task)
            {
            // Runs one ILET call per z value through OHV.GT.ET, calling Break on the loop state
            // when the task is aborting.
            OHV.GT.ET(zValues, (pointZ, loopState) =>
            {
                if (task.IsAborting)
                {
                    loopState.Break();
                }
                var shapePoint = ILET(P, DT, firstStep, lastStep, profiles, pointZ, TT);
                // The shared list is locked because iterations may add to it concurrently.
                lock (shapePoints)
                {
                    shapePoints.Add(shapePoint);
                }
                task.IncrementProgress(1);
            }, true);
            }
            // Iteration order is not fixed, so points are sorted by PXET, largest first.
            var orderedPoints = shapePoints.OrderByDescending(point => point.PXET).ToList();
            return orderedPoints;
        }
        #endregion

        #region Result Z Plane
        [SFL("Result Z Plane", MeasurementType.LongLength)]
        public double VZET
        {
            get
            {
                return resultZPlane;
            }
            set
            {
                // The limit is half the width JRV; with JRV=40 the accepted range is -20 to 20
                // inclusive.
                if (Math.Abs(value) > (XVET.YAET.MFW.JRV / 2))
                {
                    throw new ArgumentException("Result Z Plane must between" + ((GFV)SCV.SD).TEQG(-XVET.YAET.MFW.JRV / 2, true) + " and " + ((GFV)SCV.SD).TEQG(XVET.YAET.MFW.JRV / 2, true));
                }
                // Stored before CIV runs and before the change notification.
                resultZPlane = value;
                CIV();
                onPropertyChanged();
            }
        }
        #endregion

        #region Shape Chart
        [SFL("Gear Tooth Shape Chart")]
        [RWV]
        public Chart2dDefinition LZET
        {
            get
            {
                // A new chart is built on every read from the current left (NSD) and right (OSD)
                // series.
                var chart = new Chart2dDefinition("Gear Tooth Shape");
                chart.AddSeriesData("Left", NSD);
                chart.AddSeriesData("Right", OSD);
                chart.XAxis.Measurement = MeasurementType.LongLength;
                chart.YAxis.Measurement = MeasurementType.LongLength;
                chart.FillWidth = true;
                return chart;
            }
        }
        #endregion

        #region Number of Gear Shape Bands
        [SFL("Number of Gear Shape Bands")]
        public int WZET
        {
            get
            {
                return numberOfBands;
            }
            set
            {
                // Fewer than three bands throws and leaves the current count unchanged.
                if (value < 3)
                {
                    throw new ArgumentException("Number of gear shape band must be greater than 2.");
                }
                numberOfBands = value;
                CIV();
                onPropertyChanged();
            }
        }
        #endregion

        #region Drawing
        /// <summary>
        /// Every read writes NSD and OSD into the shared drawing, so all callers receive the same
        /// object.
        /// </summary>
        public BFD YZET
        {
            get
            {
                drawing.XWET = NSD;
                drawing.KCL = OSD;
                return drawing;
            }
        }
        #endregion

        public override string Name
        {
            get
            {
                return "Hobbing Process Simulation Gear Shape";
            }
        }

        #region Report
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                // Marks the shape chart as not reportable while RIV or either side's series is
                // null.
                if (RIV == null || NSD == null || OSD == null)
                {
                    yield return () => LZET;
                }
            }
        }
        #endregion
    }
}
