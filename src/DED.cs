/*
 * Holds one set of rough-cut machine settings (blank offset, mounting-distance increment,
 * reference cone distance, height and spiral angle) and derives from them, on first read, the
 * basic settings object, the coast and drive rough-cut points and the average stock between rough
 * and finish points. Every setter goes through ZFY, which clears the cached results and status
 * and, outside optimisation, calls RAMT.UWMT, so the next read recalculates. Status runs the
 * checks that can clear the validity flag read by BGET. LGET searches the settings, and optionally
 * two tool values on RAMT.JLMT, against RAMT.PLMT, starting with a coarse grid when the current
 * settings give NaN.
 */
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.Utility.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Sealed settings class. Nearly every member reads the owning config through RAMT.
    /// </summary>
    [Description("Pinion Rough Machine Setting")]
    public sealed class DED : HHV
    {
        /// <summary>
        /// Set only by the two constructors that take a config. Members that read RAMT need it to
        /// be non-null.
        /// </summary>
        private readonly ODD pinionConfig;
        /// <summary>
        /// Both rough cuts are rebuilt on every Calculate run and read through IGET and PGET.
        /// </summary>
        private ZED coastRoughCut;
        private ZED driveRoughCut;

        /// <summary>
        /// Cleared only by OAV. EnsureCalculated sets it before Calculate runs.
        /// </summary>
        private bool calculated;
        /// <summary>
        /// True only inside LGET. While it is set, the many setter calls in the search invalidate
        /// results without calling RAMT.UWMT each time.
        /// </summary>
        private bool isOptimising;

        /// <summary>
        /// Holds the "BasicMachineSetUp" and "Status" entries. OAV clears both at once.
        /// </summary>
        protected HGV cache = new HGV();

        /// <summary>
        /// Built lazily by FGET and dropped by OAV.
        /// </summary>
        private GED machineSuitability;

        /// <summary>
        /// Written by Calculate from the blank offset and the corrected height, and read again
        /// within the same run.
        /// </summary>
        private double referenceRadius;
        private double referenceAngle;
        private double averageStock;
        /// <summary>
        /// Stored by LGET so that the parameterless EvaluateFinishStock callback can pass it to
        /// RAMT.PLMT.
        /// </summary>
        private double targetFinishStock;
        /// <summary>
        /// One instance for the object's lifetime. Calculate overwrites its fields in place, and
        /// SPMT returns this same object.
        /// </summary>
        private readonly HQD basicSettings;

        /// <summary>
        /// The parameterless and XML constructors start from these initialisers. The config
        /// constructor always replaces the increment, cone distance and height, but replaces the
        /// blank offset and spiral angle only when GAGT.JTGT has entries.
        /// </summary>
        [BJV("EP")] private double blankOffset = 0.02;
        [BJV("Deltxp")] private double mountingDistanceIncrement = -0.008;
        [BJV("Lrp")] private double referenceConeDistance = 0.011938;
        [BJV("Vr")] private double referenceHeight = 0.001;
        /// <summary>
        /// Stored in radians, because Calculate passes it straight to Math.Sin and Math.Cos.
        /// </summary>
        [BJV("Psrp")] private double referenceSpiralAngle = UnitConversions.ToRadians(45.44);
        [BJV("minimumAllowedFinishStock")] private double minimumAllowedFinishStock = 0.0003;

        /// <summary>
        /// NGET and OGET use these counts, so each grid they return has 10 + 4 + 10 = 24 rows.
        /// </summary>
        private readonly int edgeRowCount = 10;
        private readonly int transitionRowCount = 4;
        private readonly int bladeRowCount = 10;

        /// <summary>
        /// Calculate resets it to true. Only CheckFinishFlanks and CheckSettings clear it.
        /// </summary>
        private bool isValid = true;

        public DED()
        {
            basicSettings = new HQD();
        }

        /// <summary>
        /// Writes the fields directly instead of using the setters, so construction neither
        /// invalidates anything nor calls RAMT.UWMT.
        /// </summary>
        public DED(ODD config) : this()
        {
            pinionConfig = config;
            if (GAGT.JTGT.Any())
            {
                blankOffset = CMUT.LJL;
            }
            mountingDistanceIncrement = 0;
            referenceConeDistance = QTGT.JXCT;
            // Height starts at a tenth of QTGT.GBO. For example, a GBO of 5 gives 0.5.
            referenceHeight = 0.1 * QTGT.GBO;
            if (GAGT.JTGT.Any())
            {
                // Uses the same WFCT choice between KDL and KEL that SpiralAngleRange and
                // SuggestSpiralAngle use.
                referenceSpiralAngle = QTGT.WFCT ? GAGT.KDL : GAGT.KEL;
            }
        }

        /// <summary>
        /// The field initialisers run first, and then HRV.UG is applied to this instance with the
        /// element.
        /// </summary>
        public DED(ODD config, XmlElement element) : this()
        {
            pinionConfig = config;
            HRV.UG<DED>(element, this);
        }

        private static readonly TranslatableString0Parameters UnsuitableMachineMessage =
            "The manufacturing machine selected is not suitable for pinion rough cutting process.";

        private static readonly TranslatableString0Parameters ConcaveFlankMissingMessage =
            "Cannot calculate Finish Stock. Pinion Concave Finish Flank is not available.";

        private static readonly TranslatableString0Parameters ConvexSettingMissingMessage =
            "Cannot calculate Finish Stock. Pinion Convex Finish Machine Setting is not calculated.";

        public void ZHV(XmlElement element)
        {
            AUL.ET(element, this, false, null);
        }

        [ExpandableProperty("Pinion Config")]
        [Browsable(false)]
        public ODD RAMT => pinionConfig;

        /// <summary>
        /// CAMT, QTGT, GAGT, CMUT and MQL go through RAMT on every access and keep nothing.
        /// </summary>
        public QMD CAMT => RAMT.QTGT;

        [ExpandableProperty("Gear Set")]
        [Browsable(false)]
        public LNU QTGT => RAMT.MFW.QTGT;

        public RNU GAGT => RAMT.MFW;

        public WIU CMUT => GAGT.CMUT;

        public PJD MQL => RAMT.JLMT;

        /// <summary>
        /// Like the other four settings below, the setter calls ZFY, so any assignment discards the
        /// calculated settings, rough cuts, set-up and status.
        /// </summary>
        [SFL("Blank Offset", "E<sub>p</sub>", MeasurementType.LengthShort)]
        [Description("Blank offset. Default is 0 for spiral bevel gears and Pinion Offset for hypoid gears.")]
        public double DNMT
        {
            get => blankOffset;
            set
            {
                blankOffset = value;
                ZFY();
            }
        }

        [Description("Increment of Pinion workpiece mounting distance")]
        [SFL("Increment of Pinion Workpiece Mounting Distance", "Deltxp", MeasurementType.LengthShort)]
        public double STET
        {
            get => mountingDistanceIncrement;
            set
            {
                mountingDistanceIncrement = value;
                ZFY();
            }
        }

        [Description("Cone distance of reference point")]
        [SFL("Cone Distance of Reference Point", "L<sub>rp</sub>", MeasurementType.LengthShort)]
        public double HGET
        {
            get => referenceConeDistance;
            set
            {
                referenceConeDistance = value;
                ZFY();
            }
        }

        [SFL("Height of Reference Point", "V<sub>rp</sub>", MeasurementType.LengthShort)]
        [Description("Height of reference point")]
        public double TGET
        {
            get => referenceHeight;
            set
            {
                referenceHeight = value;
                ZFY();
            }
        }

        [SFL("Spiral Angle at Reference Point", "P<sub>srp</sub>", MeasurementType.Angle)]
        [Description("Nominal spiral angle")]
        public double GGET
        {
            get => referenceSpiralAngle;
            set
            {
                referenceSpiralAngle = value;
                ZFY();
            }
        }

        /// <summary>
        /// Unlike the other settings, assigning this does not call ZFY, so cached results and
        /// status stay as they are.
        /// </summary>
        [SFL("Minimum Allowed Finish Stock", MeasurementType.LengthShort)]
        public double DGET
        {
            get => minimumAllowedFinishStock;
            set => minimumAllowedFinishStock = value;
        }

        /// <summary>
        /// Search and warning bounds for the blank offset. For example, with WFCT true and GAGT.JRV
        /// = 10 the range is [-2, 2]. With WFCT false and CMUT.LJL = 20 it is [15, 25].
        /// </summary>
        private DoubleRange BlankOffsetRange =>
            QTGT.WFCT
                ? new DoubleRange(-0.2 * GAGT.JRV, 0.2 * GAGT.JRV)
                : new DoubleRange(0.75 * CMUT.LJL, 1.25 * CMUT.LJL);

        /// <summary>
        /// Symmetric around zero. For example, QTGT.GBO = 4 gives [-6, 6].
        /// </summary>
        private DoubleRange IncrementRange => new DoubleRange(-1.5 * QTGT.GBO, 1.5 * QTGT.GBO);

        /// <summary>
        /// A soft band of ±0.25·JRV around QTGT.JXCT. CheckSettings turns only values outside the
        /// wider ±0.5·JRV band into invalidating errors.
        /// </summary>
        private DoubleRange ConeDistanceRange => new DoubleRange(QTGT.JXCT - 0.25 * GAGT.JRV, QTGT.JXCT + 0.25 * GAGT.JRV);

        /// <summary>
        /// Covers 90% to 110% of the nominal angle. For example, a nominal 0.6 rad gives [0.54,
        /// 0.66].
        /// </summary>
        private DoubleRange SpiralAngleRange => new DoubleRange(0.9 * (QTGT.WFCT ? GAGT.KDL : GAGT.KEL),
            1.1 * (QTGT.WFCT ? GAGT.KDL : GAGT.KEL));

        /// <summary>
        /// Bounds for the two tool values LGET can vary. They scale with the values currently on
        /// RAMT.JLMT, so they are recomputed from whatever those values are when read.
        /// </summary>
        public DoubleRange QGET => new DoubleRange(0.5 * RAMT.JLMT.GMCT, 1.1 * RAMT.JLMT.GMCT);
        public DoubleRange RGET => new DoubleRange(0.5*RAMT.JLMT.TMCT,1.1*RAMT.JLMT.TMCT);
        public DoubleRange KGET => new DoubleRange(0.3 * RAMT.JLMT.ADET, 2 * RAMT.JLMT.ADET);

        /// <summary>
        /// CNMT, QNMT and FNMT each run the calculation if needed and then read one field of the
        /// settings object.
        /// </summary>
        public double CNMT
        {
            get
            {
                EnsureCalculated();
                return SPMT.PT;
            }
        }

        public double QNMT
        {
            get
            {
                EnsureCalculated();
                return SPMT.EG;
            }
        }

        public double FNMT
        {
            get
            {
                EnsureCalculated();
                return SPMT.UG;
            }
        }

        public double HOMT
        {
            get
            {
                EnsureCalculated();
                return averageStock;
            }
        }


        // Read through the settings' calculation, as the finish settings' (KDD.SPMT) are: the set-up (ZPMT) that the rough
        // points are generated with is built from them, and was otherwise built from the previous settings' values.
        public HQD SPMT
        {
            get
            {
                EnsureCalculated();
                return basicSettings;
            }
        }

        /// <summary>
        /// Built from SPMT, which triggers Calculate. OAV clears the entry, so the set-up follows
        /// every settings change.
        /// </summary>
        public TQD ZPMT => cache.LT<TQD>("BasicMachineSetUp", CreateBasicMachineSetUp);

        /// <summary>
        /// Corrects the reference height by the mounting increment, then takes the reference
        /// point's radius and angle. For example, DNMT = 3 and height = 4 give a radius of 5 and an
        /// angle of asin(0.6) ≈ 0.6435 rad. A zero offset with zero height gives 0/0, so the angle
        /// is NaN.
        /// </summary>
        private void Calculate()
        {
            double height = HGET + mountingDistanceIncrement * GAGT.ARCT;
            referenceRadius = Math.Sqrt(DNMT * DNMT + height * height);
            referenceAngle = Math.Asin(DNMT / referenceRadius);

            // Law of cosines between the reference radius and MQL.OXV. For example, r = 5, OXV = 3
            // and ψ−θ = π/2 give √(25 + 9 − 30) = 2. When the ratio on the next line exceeds 1 in
            // magnitude, Math.Asin returns NaN.
            double radialSetting = Math.Sqrt(referenceRadius * referenceRadius + MQL.OXV * MQL.OXV -
                                 2 * referenceRadius * MQL.OXV * Math.Sin(referenceSpiralAngle - referenceAngle));
            double sine = (DNMT + MQL.OXV * Math.Cos(GGET)) / radialSetting;
            SPMT.EG = Math.Asin(sine);
            // The reciprocal of a mix of cone distance and height, scaled by the cosine ratio of
            // the spiral angle to the spiral angle less the reference angle.
            SPMT.UG = 1 / ((HGET * GAGT.XRCT + TGET * GAGT.ARCT) * Math.Cos(GGET) /
                           (referenceRadius * Math.Cos(GGET - referenceAngle)));
            SPMT.PT = radialSetting;
            SPMT.JG = DNMT;
            // The increment is stored as an offset from GAGT.PRL, not as an absolute value.
            SPMT.ST = STET + GAGT.PRL;
            SPMT.ZT = GAGT.CRCT;
            // The flag is already set, so a read of HOMT while the rough cuts below are being
            // built sees 0 rather than the previous result.
            averageStock = 0;
            // Each rough cut is placed at its finish point's width. The point is copied into a
            // local because JZP.BT takes it by ref.
            double coastWidth = XGET.UM.QOA;
            QZP coastPoint = XGET.UM;
            coastRoughCut = new ZED(RAMT, ActiveConicalFlank.Coast, coastWidth, JZP.BT(ref coastPoint));
            double driveWidth = AGET.UM.QOA;
            QZP drivePoint = AGET.UM;
            driveRoughCut = new ZED(RAMT, ActiveConicalFlank.Drive, driveWidth, JZP.BT(ref drivePoint));
            // The finish points are turned by their flank's gap (RNU.LRCT) into the tooth space that
            // the finish stock (ODD.NLMT) measures, as it turns them.
            QZP coastFinish = JZP.CT(XGET.UM, GAGT.LRCT(XGET.RM));
            QZP driveFinish = JZP.CT(AGET.UM, GAGT.LRCT(AGET.RM));
            QZP coastRough = coastRoughCut.UM;
            // The stock is the mean of the two rough-to-finish distances, with its sign set by
            // hand. For example, 0.2 and 0.3 give +0.25 for LeftPin and −0.25 otherwise.
            double coastDistance = JZP.XG(ref coastRough, ref coastFinish);
            QZP driveRough = driveRoughCut.UM;
            double driveDistance = JZP.XG(ref driveRough, ref driveFinish);
            int sign = GAGT.YSRT == GearSetType.LeftPin ? 1 : -1;
            averageStock = sign * (coastDistance + driveDistance) / 2;
            // Resetting here is needed because OAV also clears the cached status, so the checks
            // that may clear the flag again run only after this.
            isValid = true;
        }

        /// <summary>
        /// Built on first read and reused until OAV drops it.
        /// </summary>
        public GED FGET => machineSuitability ?? (machineSuitability = new GED(RAMT));

        /// <summary>
        /// Takes the middle column of the first row and reads it fresh each time. For example, 9
        /// columns give index 4, and 10 columns give index 5.
        /// </summary>
        public OED XGET
        {
            get
            {
                OED[,] points = RAMT.XIMT.KSMT;
                return points[0, points.GetLength(1) / 2];
            }
        }

        public OED AGET
        {
            get
            {
                OED[,] points = RAMT.AIMT.KSMT;
                return points[0, points.GetLength(1) / 2];
            }
        }

        public ZED IGET
        {
            get
            {
                EnsureCalculated();
                return coastRoughCut;
            }
        }

        public ZED PGET
        {
            get
            {
                EnsureCalculated();
                return driveRoughCut;
            }
        }

        /// <summary>
        /// Each read builds a new grid of 24 rows by CAMT.ZIMT columns, creating a point object for
        /// each cell.
        /// </summary>
        public TJD[,] NGET => VGET(ActiveConicalFlank.Drive, edgeRowCount, transitionRowCount, bladeRowCount);
        public TJD[,] OGET => VGET(ActiveConicalFlank.Coast, edgeRowCount, transitionRowCount, bladeRowCount);

        /// <summary>
        /// Fills three bands of rows: first blade rows, then transition rows, then edge rows. The
        /// first and last columns are built from the Inner and Outer sections. Interior columns use
        /// widths spaced evenly between those two ends. For example, 5 columns with end widths 10
        /// and 18 give 12, 14 and 16.
        /// </summary>
        public TJD[,] VGET(ActiveConicalFlank flank, int edgeRows, int transitionRows, int bladeRows)
        {
            EnsureCalculated();
            int columns = CAMT.ZIMT;
            int rows = bladeRows + transitionRows + edgeRows;
            TJD[,] grid = new TJD[rows, columns];

            BED[] innerBlade = new BED[bladeRows];
            BED[] outerBlade = new BED[bladeRows];
            double bladeSpan = MQL.BECT(flank == ActiveConicalFlank.Coast);
            // Positions run from 0 to the full blade span. For example, a span of 0.9 over 10 rows
            // gives steps of 0.1. With a single row, the step is infinite and the row's position
            // is 0·∞ = NaN.
            double bladeStep = bladeSpan / (bladeRows - 1);
            for (int row = 0; row < bladeRows; row++)
            {
                double position = row * bladeStep;
                innerBlade[row] = new BED(RAMT, flank, Sections.Inner, position);
                outerBlade[row] = new BED(RAMT, flank, Sections.Outer, position);
                grid[row, 0] = innerBlade[row];
                grid[row, columns - 1] = outerBlade[row];
            }

            for (int row = 0; row < bladeRows; row++)
            {
                double step = (outerBlade[row].UM.QOA - innerBlade[row].UM.QOA) / (columns - 1);
                for (int column = 1; column < columns - 1; column++)
                {
                    double position = row * bladeStep;
                    double width = innerBlade[row].UM.QOA + column * step;
                    grid[row, column] = new BED(RAMT, flank, width, position);
                }
            }

            GJD[] innerTransition = new GJD[transitionRows];
            GJD[] outerTransition = new GJD[transitionRows];
            // When PMCT is negative, the transition rows are skipped and those cells of the
            // returned grid stay null.
            if (MQL.PMCT(flank) >= 0)
            {
                double start = MQL.SUCT(flank);
                double end = MQL.FMCT(flank);
                // Transition positions start at start·tan(half span) and end at end. For example,
                // start = 2 and span = 0.9 give about 0.966. With end = 2.5 over 4 rows, the step
                // is about 0.511.
                double transitionStep = (end - start * Math.Tan(0.5 * bladeSpan)) / (transitionRows - 1);
                for (int row = 0; row < transitionRows; row++)
                {
                    double position = start * Math.Tan(0.5 * bladeSpan) + row * transitionStep;
                    innerTransition[row] = new GJD(RAMT, flank, Sections.Inner, position);
                    outerTransition[row] = new GJD(RAMT, flank, Sections.Outer, position);
                    grid[row + bladeRows, 0] = innerTransition[row];
                    grid[row + bladeRows, columns - 1] = outerTransition[row];
                }

                for (int row = 0; row < transitionRows; row++)
                {
                    double step = (outerTransition[row].UM.QOA - innerTransition[row].UM.QOA) / (columns - 1);
                    for (int column = 1; column < columns - 1; column++)
                    {
                        double position = start * Math.Tan(0.5 * bladeSpan) + row * transitionStep;
                        double width = innerTransition[row].UM.QOA + column * step;
                        grid[row + bladeRows, column] = new GJD(RAMT, flank, width, position);
                    }
                }
            }

            // Each column gets its own boundary point. Its RR value ends that column's edge
            // positions, so edge rows are not level across columns.
            SED[] innerEdge = new SED[edgeRows];
            SED[] outerEdge = new SED[edgeRows];
            HJD[] boundary = new HJD[columns];
            boundary[0] = new HJD(RAMT, flank, Sections.Inner);
            boundary[columns - 1] = new HJD(RAMT, flank, Sections.Outer);
            double boundaryStep = (boundary[columns - 1].UM.QOA - boundary[0].UM.QOA) / (columns - 1);
            for (int column = 1; column < columns - 1; column++)
            {
                double width = boundary[0].UM.QOA + column * boundaryStep;
                boundary[column] = new HJD(RAMT, flank, width);
            }

            double edgeStart = MQL.NECT(flank);
            for (int row = 0; row < edgeRows; row++)
            {
                // Each end column steps from edgeStart to its own boundary's RR. For example,
                // edgeStart = 0 and RR = 9 over 10 rows give a step of 1.
                double innerStep = (boundary[0].RR - edgeStart) / (edgeRows - 1);
                double outerStep = (boundary[columns - 1].RR - edgeStart) / (edgeRows - 1);
                double innerPosition = edgeStart + innerStep * row;
                double outerPosition = edgeStart + outerStep * row;
                innerEdge[row] = new SED(RAMT, flank, Sections.Inner, innerPosition);
                outerEdge[row] = new SED(RAMT, flank, Sections.Outer, outerPosition);
                grid[row + bladeRows + transitionRows, 0] = innerEdge[row];
                grid[row + bladeRows + transitionRows, columns - 1] = outerEdge[row];
            }

            for (int row = 0; row < edgeRows; row++)
            {
                double step = (outerEdge[row].UM.QOA - innerEdge[row].UM.QOA) / (columns - 1);
                for (int column = 1; column < columns - 1; column++)
                {
                    // Interior columns use their own boundary's RR for the position, but take
                    // their width from the edge ends' widths.
                    double columnStep = (boundary[column].RR - edgeStart) / (edgeRows - 1);
                    double position = edgeStart + columnStep * row;
                    double width = innerEdge[row].UM.QOA + column * step;
                    grid[row + bladeRows + transitionRows, column] = new SED(RAMT, flank, width, position);
                }
            }

            return grid;
        }

        /// <summary>
        /// Optimises the four machine settings and leaves both tool values fixed.
        /// </summary>
        public void LGET(double targetStock)
        {
            LGET(true, true, true, true, false, false, targetStock);
        }

        /// <summary>
        /// Does nothing when BGET reports the settings invalid. The finally block clears
        /// isOptimising and then calls ZFY once, so the owner is notified a single time after the
        /// whole search.
        /// </summary>
        public void LGET(bool optimiseBlankOffset, bool optimiseIncrement, bool optimiseConeDistance, bool optimiseSpiralAngle, bool optimiseFirstToolValue, bool optimiseSecondToolValue, double targetStock)
        {
            if (!BGET)
            {
                return;
            }

            isOptimising = true;
            try
            {
                targetFinishStock = targetStock;
                double bestBlankOffset = DNMT;
                double bestIncrement = STET;
                double bestConeDistance = HGET;
                double bestSpiralAngle = GGET;
                // When the current settings already give a non-NaN result, the grid search is
                // skipped and the optimiser starts from them.
                double bestResult = RAMT.PLMT(targetFinishStock);
                if (double.IsNaN(bestResult))
                {
                    // Four values per selected setting, so up to 4⁴ = 256 combinations. A setting
                    // that is not selected keeps only its current value.
                    int gridCount = 4;
                    List<double> blankOffsets = new List<double>();
                    List<double> increments = new List<double>();
                    List<double> coneDistances = new List<double>();
                    List<double> spiralAngles = new List<double>();
                    if (optimiseBlankOffset)
                    {
                        blankOffsets.AddRange(BlankOffsetRange.GriddedValues(gridCount, false));
                    }
                    else
                    {
                        blankOffsets.Add(DNMT);
                    }

                    if (optimiseIncrement)
                    {
                        increments.AddRange(IncrementRange.GriddedValues(gridCount, false));
                    }
                    else
                    {
                        increments.Add(STET);
                    }

                    if (optimiseConeDistance)
                    {
                        coneDistances.AddRange(ConeDistanceRange.GriddedValues(gridCount, false));
                    }
                    else
                    {
                        coneDistances.Add(HGET);
                    }

                    if (optimiseSpiralAngle)
                    {
                        spiralAngles.AddRange(SpiralAngleRange.GriddedValues(gridCount, false));
                    }
                    else
                    {
                        spiralAngles.Add(GGET);
                    }

                    foreach (double offset in blankOffsets)
                    {
                        foreach (double increment in increments)
                        {
                            foreach (double coneDistance in coneDistances)
                            {
                                foreach (double spiralAngle in spiralAngles)
                                {
                                    // These setter calls invalidate the results, so PLMT sees each
                                    // new combination. RAMT.UWMT is not called because
                                    // isOptimising is set.
                                    DNMT = offset;
                                    STET = increment;
                                    HGET = coneDistance;
                                    GGET = spiralAngle;
                                    double result = RAMT.PLMT(targetFinishStock);
                                    if (!double.IsNaN(result))
                                    {
                                        // Keeps the smallest non-NaN result. Ties keep the
                                        // combination found first.
                                        if (double.IsNaN(bestResult) || bestResult > result)
                                        {
                                            bestBlankOffset = DNMT;
                                            bestIncrement = STET;
                                            bestConeDistance = HGET;
                                            bestSpiralAngle = GGET;
                                            bestResult = result;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // When every combination gives NaN, the method returns with the last
                    // combination still assigned. The finally block still runs.
                    if (double.IsNaN(bestResult))
                    {
                        return;
                    }

                    DNMT = bestBlankOffset;
                    STET = bestIncrement;
                    HGET = bestConeDistance;
                    GGET = bestSpiralAngle;
                }

                // All six parameters are built with the ranges as they are now, but only the
                // selected ones are added to the optimiser.
                IUN blankOffsetParameter = DUN.AT<DED>(x => x.DNMT, this, BlankOffsetRange);
                IUN incrementParameter = DUN.AT<DED>(x => x.STET, this, IncrementRange);
                IUN coneDistanceParameter = DUN.AT<DED>(x => x.HGET, this, ConeDistanceRange);
                IUN spiralAngleParameter = DUN.AT<DED>(x => x.GGET, this, SpiralAngleRange);
                IUN firstToolParameter = DUN.AT<PJD>(x => x.GMCT, RAMT.JLMT, QGET);
                IUN secondToolParameter = DUN.AT<PJD>(x => x.TMCT, RAMT.JLMT, RGET);
                // The optimiser starts with no parameters and calls EvaluateFinishStock for each
                // trial.
                VUN optimiser = new VUN(new UUN(EvaluateFinishStock), Array.Empty<IUN>());
                if (optimiseBlankOffset)
                {
                    optimiser.CQ.Add(blankOffsetParameter);
                }

                if (optimiseIncrement)
                {
                    optimiser.CQ.Add(incrementParameter);
                }

                if (optimiseConeDistance)
                {
                    optimiser.CQ.Add(coneDistanceParameter);
                }

                if (optimiseSpiralAngle)
                {
                    optimiser.CQ.Add(spiralAngleParameter);
                }

                if (optimiseFirstToolValue)
                {
                    optimiser.CQ.Add(firstToolParameter);
                }

                if (optimiseSecondToolValue)
                {
                    optimiser.CQ.Add(secondToolParameter);
                }

                optimiser.NQ();
            }
            finally
            {
                isOptimising = false;
                ZFY();
            }
        }


        /// <summary>
        /// Fails a trial whenever PLMT returns NaN. The message is assigned even when the trial
        /// succeeds.
        /// </summary>
        private IComparable EvaluateFinishStock(out bool succeeded, out string message)
        {
            double result = RAMT.PLMT(targetFinishStock);
            message = "Finish Stock calculation return NaN";
            succeeded = !double.IsNaN(result);
            return result;
        }

        /// <summary>
        /// Invalidation always happens. Only the notification to RAMT is held back during LGET.
        /// </summary>
        public void ZFY()
        {
            OAV();
            if (isOptimising == false)
            {
                RAMT.UWMT();
            }
        }

        /// <summary>
        /// After this, every calculated value, the set-up, the suitability object and the status
        /// are rebuilt on their next read.
        /// </summary>
        public void OAV()
        {
            cache.AT();
            machineSuitability = null;
            calculated = false;
        }

        /// <summary>
        /// The flag is set before Calculate because Calculate reads SPMT, which calls back here. If
        /// the order were reversed, that call would recurse without end. If Calculate throws, the
        /// flag stays set and the partial results remain until OAV.
        /// </summary>
        private void EnsureCalculated()
        {
            if (calculated == false)
            {
                calculated = true;
                Calculate();
            }
        }

        public HAL Status
        {
            get
            {
                // The status is cached, but building it can also clear isValid. BGET therefore
                // reads Status before it reports the flag.
                if (!cache.FT("Status", out HAL status))
                {
                    // Calculating first means Calculate has reset isValid before the checks below
                    // can clear it.
                    EnsureCalculated();
                    status = new HAL();
                    CheckStatus(status);
                    cache["Status"] = status;
                }

                return status;
            }
        }

        /// <summary>
        /// The settings report no other status owners.
        /// </summary>
        public IEnumerable<HHV> RelatedStatusOwners => Enumerable.Empty<HHV>();

        public bool BGET
        {
            get
            {
                EnsureCalculated();
                _ = Status;
                return isValid;
            }
        }

        public string YIY => RAMT.Name + " Pinion Rough Machine Settings";

        [SFL("Absolute Increment in Machine Centre to Back", "|Deltxp|", MeasurementType.LengthShort)]
        public double TDET => Math.Abs(STET);

        /// <summary>
        /// When QTGT.GTL is true, no check runs, the status stays empty and isValid keeps the true
        /// set by Calculate.
        /// </summary>
        private void CheckStatus(HAL status)
        {
            if (QTGT.GTL)
            {
                return;
            }

            CheckMachine(status);
            CheckFinishFlanks(status);
            CheckCutterRadius(status);
            CheckSettings(status);
        }

        /// <summary>
        /// Adds a message only and leaves isValid unchanged.
        /// </summary>
        private void CheckMachine(HAL status)
        {
            if (FGET.MT == false)
            {
                PXL.ET(status, UnsuitableMachineMessage);
            }
        }

        /// <summary>
        /// Each missing finish flank adds its own message, and either one makes the settings
        /// invalid.
        /// </summary>
        private void CheckFinishFlanks(HAL status)
        {
            if (RAMT.XIMT.QZMT.FVMT == false)
            {
                PXL.JT(status, ConcaveFlankMissingMessage);
                isValid = false;
            }

            if (RAMT.AIMT.QZMT.FVMT == false)
            {
                PXL.JT(status, ConvexSettingMissingMessage);
                isValid = false;
            }
        }

        /// <summary>
        /// When the first check holds, it gets a fix that sets RAMT.JLMT.OXV to the gear set's
        /// value. Otherwise a second check with the other threshold is made through PXL.TT. Neither
        /// branch changes isValid.
        /// </summary>
        private void CheckCutterRadius(HAL status)
        {
            ISV<DED, double> check = PXL.P(status, this, x => x.RAMT.UAMT.MIMT.IWMT.OXV);
            if (check.YT(x => x.RAMT.JLMT.OXV, 10))
            {
                check.QT.YBRG = SuggestCutterRadius;
            }
            else
            {
                PXL.TT(status, this, x => x.RAMT.UAMT.MIMT.IWMT.OXV).YT(x => x.RAMT.JLMT.OXV, 5);
            }
        }

        /// <summary>
        /// Checks the increment, blank offset, cone distance and spiral angle in turn. Each failed
        /// primary check attaches a fix and clears isValid.
        /// </summary>
        private void CheckSettings(HAL status)
        {
            ISV<DED, double> check = PXL.P(status, this, x => x.TDET);
            if (check.AT(x => x.RAMT.UAMT.CMUT.DAGT.JRV, 0))
            {
                check.QT.YBRG = SuggestZeroIncrement;
                isValid = false;
            }
            else
            {
                PXL.TT(status, this, x => x.TDET).IT(x => x.QTGT.GBO, 200, 0);
            }

            check = PXL.P(status, this, x => x.DNMT);
            if (check.BT(BlankOffsetRange.Min, BlankOffsetRange.Max))
            {
                check.QT.YBRG = SuggestBlankOffset;
                isValid = false;
            }

            // Hard limits are twice as wide as ConeDistanceRange. For example, JXCT = 100 and JRV
            // = 20 give hard limits of [90, 110] and a soft range of [95, 105].
            DoubleRange coneDistanceLimits = new DoubleRange(QTGT.JXCT - 0.5 * GAGT.JRV, QTGT.JXCT + 0.5 * GAGT.JRV);
            check = PXL.P(status, this, x => x.HGET);
            if (check.BT(coneDistanceLimits.Min, coneDistanceLimits.Max))
            {
                check.QT.YBRG = SuggestConeDistance;
                isValid = false;
            }
            else
            {
                PXL.TT(status, this, x => x.HGET).BT(ConeDistanceRange.Min,ConeDistanceRange.Max);
            }

            check = PXL.P(status, this, x => x.GGET);
            if (check.BT(SpiralAngleRange.Min, SpiralAngleRange.Max))
            {
                check.QT.YBRG = SuggestSpiralAngle;
                isValid = false;
            }
        }

        /// <summary>
        /// Reading SPMT here makes sure the set-up is built from freshly calculated settings.
        /// </summary>
        private TQD CreateBasicMachineSetUp()
        {
            return new TQD(GAGT, SPMT, MQL);
        }

        /// <summary>
        /// The fix methods are attached as delegates, so their target values are read from the gear
        /// set when the fix is requested, not when the check runs.
        /// </summary>
        private IEnumerable<SPV> SuggestCutterRadius()
        {
            return new AOV[] { PropertyFixes.Create<PJD, double, double>(RAMT.JLMT, x => x.OXV, GAGT.CMUT.DAGT.MQL.OXV) };
        }

        private IEnumerable<SPV> SuggestZeroIncrement()
        {
            return new AOV[] { PropertyFixes.Create<DED, double, double>(this, x => x.STET, 0) };
        }

        private IEnumerable<SPV> SuggestBlankOffset()
        {
            // Proposes 0 when WFCT is true and CMUT.LJL otherwise, and applies it through DNMT, so
            // it invalidates like a manual edit.
            return new AOV[] { PropertyFixes.Create<DED, double, double>(this, x => x.DNMT, QTGT.WFCT ? 0 : CMUT.LJL) };
        }

        private IEnumerable<SPV> SuggestConeDistance()
        {
            return new AOV[] { PropertyFixes.Create<DED, double, double>(this, x => x.HGET, QTGT.JXCT) };
        }

        private IEnumerable<SPV> SuggestSpiralAngle()
        {
            double spiralAngle = QTGT.WFCT ? GAGT.KDL : GAGT.KEL;
            return new AOV[] { PropertyFixes.Create<DED, double, double>(this, x => x.GGET, spiralAngle) };
        }
    }
}
