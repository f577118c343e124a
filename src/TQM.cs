/*
 * Evaluates and charts the flank modifications of a cylindrical gear mesh by combining the
 * contributions of its two meshing gears. Every typed property only casts what the base MKG holds.
 * Single-gear methods (OMAT, WMAT, BMAT, HEAT) read one JQM's flank at positions already in that
 * gear's coordinates. The mesh-level methods (VMAT, ZMAT, YMAT, SMAT, LMAT, TEAT) first convert
 * positions with MFW.IXFT or XZFT, then add the partner gear that OTGT finds. DEAT samples these
 * on a 30 by 30 grid for a relief map, and the chart builders run EEAT and a map-data check before
 * each gear adds its series and a summed "Total" series is appended.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Xml;
    using Nevron.Chart;
    using CALLEMEX.Gears.GearDesigns.Cylindrical;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.MathUtility;
    using CALLEMEX.UtilityGUI;
    using CALLEMEX.UtilityGUI.Charts;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.Gears;
    using CALLEMEX.Utility.Report;

    /// <summary>
    /// Typed view of the base micro geometry for a cylindrical mesh. Its properties return the base
    /// values cast to QYU, VQM and JQM, so the base must hold those types.
    /// </summary>
    [Description("Cylindrical Gear Mesh Micro Geometry")]
    public sealed class TQM : MKG
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TQM"/> class, restoring object from an Xml element.
        /// </summary>
        /// <param name="element">
        /// The Xml element.
        /// </param>
        /// <param name="mesh">
        /// The cylindrical gear mesh.
        /// </param>
        /// <param name="setMicroGeometry">
        /// The micro geometry for asssociated cylindrical gear set.
        /// </param>
        public TQM(XmlElement element, QYU mesh, VQM setMicroGeometry) : base(element, mesh, setMicroGeometry)
        {
        }

        /// <summary>
        /// Creates the micro geometry directly rather than restoring it from Xml, and passes both
        /// arguments unchanged to the base.
        /// </summary>
        public TQM(QYU mesh, VQM setMicroGeometry) : base(mesh, setMicroGeometry)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the mesh.
        /// </summary>
        public QYU MFW
        {
            get
            {
                // The explicit cast throws InvalidCastException if the base mesh is not a QYU. The
                // same holds for the casts in QTGT, ITGT, PTGT and OTGT below.
                return (QYU)base.MFW;
            }
        }

        /// <summary>
        /// Gets the micro geometry, for use by properties.
        /// </summary>
        [ExpandableProperty("Cylindrical Gear Set Micro Geometry")]
        public VQM QTGT
        {
            get
            {
                return (VQM)base.QTGT;
            }
        }

        /// <summary>
        /// Gets the micro geometry for the driving gear mesh.
        /// </summary>
        [YUL]
        public JQM ITGT
        {
            get
            {
                return (JQM)base.ITGT;
            }
        }

        /// <summary>
        /// Gets the micro geometry for the driven gear mesh.
        /// </summary>
        [YUL]
        public JQM PTGT
        {
            get
            {
                return (JQM)base.PTGT;
            }
        }

        /// <summary>
        /// Gets the micro geometry for each idler gear mesh.
        /// </summary>
        public IReadOnlyList<JQM> NTGT
        {
            get
            {
                // Builds a new list on every read from the mesh's gears in set order. Cast throws
                // if any entry is not a JQM.
                return base.NTGT.Cast<JQM>().ToList();
            }
        }

        /// <summary>
        /// Find the micro geometry for the specified mesh.
        /// </summary>
        /// <param name="mesh">
        /// The mesh.
        /// </param>
        /// <returns>
        /// A cylindrical gear mesh micro geometry; or <see langword="null"/>, if none is found.
        /// </returns>
        public JQM OTGT(BRG mesh)
        {
            // Most methods below use this result without a null check, so they require the given
            // gear to have a partner in this mesh.
            return (JQM)base.OTGT(mesh);
        }
        
        /// <summary>
        /// Calculates the trailing result of mesh due to on-gear modifications
        /// </summary>
        /// <param name="meshMicroGeometry">mesh micro geometry</param>
        /// <param name="flank">cylindrical flank</param>
        /// <param name="position">trailing position</param>
        /// <returns>trailing result</returns>
        public double OMAT(JQM meshMicroGeometry, CylindricalFlanks flank, double position)
        {
            // Takes the flank's VUGT element and evaluates HMAT at a position that must already be
            // in the gear's own coordinates, since nothing is converted here.
            double result = meshMicroGeometry.TJAT(flank).VUGT.HMAT(position);
            return result;
        }

        /// <summary>
        /// Calculates the trailing result of mesh due to on-gear modifications
        /// </summary>
        /// <param name="meshMicroGeometry">mesh micro geometry</param>
        /// <param name="flank">cylindrical flank</param>
        /// <param name="position">trailing position on mesh</param>
        /// <returns>trailing result</returns>
        public double VMAT(JQM meshMicroGeometry, CylindricalFlanks flank, double position)
        {
            // Maps the mesh position into the gear's own coordinates through its mesh MFW before
            // evaluating. Without this step, OMAT would read the gear at the wrong point.
            double gearPosition = MFW.IXFT(meshMicroGeometry.MFW, position);
            double result = this.OMAT(meshMicroGeometry, flank, gearPosition);
            return result;
        }

        /// <summary>
        /// Calculates the trailing result of mesh due to on-gear profile modifications
        /// </summary>
        /// <param name="flank">cylindrical flank</param>
        /// <param name="position">trailing position</param>
        /// <returns>trailing result</returns>
        public double LMAT(CylindricalFlanks flank, double position)
        {
            // Always sums the driving (ITGT) and driven (PTGT) gears, whatever gear a caller is
            // viewing. Each gear converts the same mesh position to its own coordinates inside
            // VMAT, and idler meshes are not included.
            double drivingResult = this.VMAT(this.ITGT, flank, position);
            double drivenResult = this.VMAT(this.PTGT, flank, position);
            return drivingResult + drivenResult;
        }

        /// <summary>
        /// Calculates the leading result of mesh due to on-gear modifications
        /// </summary>
        /// <param name="meshMicroGeometry">mesh micro geometry</param>
        /// <param name="flank">cylindrical flank</param>
        /// <param name="position">leading position</param>
        /// <returns>leading result</returns>
        public double WMAT(JQM meshMicroGeometry, CylindricalFlanks flank, double position)
        {
            double result = meshMicroGeometry.TJAT(flank).OUGT.NQAT(position);
            return result;
        }

        /// <summary>
        /// Calculates the lead result of mesh due to on-gear modifications
        /// </summary>
        /// <param name="meshMicroGeometry">mesh micro geometry</param>
        /// <param name="flank">cylindrical flank</param>
        /// <param name="position">trailing position on mesh</param>
        /// <returns>lead result</returns>
        public double YMAT(JQM meshMicroGeometry, CylindricalFlanks flank, double position)
        {
            // The given gear is read at the position exactly as passed. The partner's position is
            // converted with XZFT from this mesh into the partner's mesh before its own WMAT call,
            // and the two values are added.
            double result = this.WMAT(meshMicroGeometry, flank, position);
            double otherPosition = this.OTGT(meshMicroGeometry).MFW.XZFT(position, MFW);
            double otherResult = this.WMAT(this.OTGT(meshMicroGeometry), flank, otherPosition);
            return result + otherResult;
        }

        /// <summary>
        /// Calculates the profile utilisation result of mesh due to on-gear modifications
        /// </summary>
        /// <param name="meshMicroGeometry">mesh micro geometry</param>
        /// <param name="flank">cylindrical flank</param>
        /// <param name="profilePosition">profileal position</param>
        /// <param name="facePosition">facial position</param>
        /// <returns>profile utilisation result</returns>
        public double BMAT(JQM meshMicroGeometry, CylindricalFlanks flank, double profilePosition, double facePosition)
        {
            // Reads the flank's LUGT element, which depends on both coordinates, unlike the
            // one-coordinate VUGT and OUGT reads above.
            double result = meshMicroGeometry.TJAT(flank).LUGT.GDAT(profilePosition, facePosition);
            return result;
        }

        /// <summary>
        /// Calculates the profile utilisation result of mesh due to on-gear modifications
        /// </summary>
        /// <param name="meshMicroGeometry">mesh micro geometry</param>
        /// <param name="flank">cylindrical flank</param>
        /// <param name="profilePosition">profile position</param>
        /// <param name="facePosition">facial position on mesh</param>
        /// <returns>profile utilisation result</returns>
        public double ZMAT(JQM meshMicroGeometry, CylindricalFlanks flank, double profilePosition, double facePosition)
        {
            // Only the profile coordinate is converted to gear coordinates. The face coordinate
            // reaches BMAT unchanged.
            double gearPosition = MFW.IXFT(meshMicroGeometry.MFW, profilePosition);
            double result = this.BMAT(meshMicroGeometry, flank, gearPosition, facePosition);
            return result;
        }

        /// <summary>
        /// Calculates the profile utilisation result of mesh due to on-gear modifications
        /// </summary>
        /// <param name="meshMicroGeometry">mesh micro geometry</param>
        /// <param name="flank">cylindrical flank</param>
        /// <param name="profilePosition">profile position on mesh</param>
        /// <param name="facePosition">facial position on mesh</param>
        /// <returns>profile utilisation result</returns>
        public double SMAT(JQM meshMicroGeometry, CylindricalFlanks flank, double profilePosition, double facePosition)
        {
            // Both ZMAT calls share the same mesh profile position, because ZMAT converts it per
            // gear. Only the partner's face position is converted beforehand with XZFT.
            double result = this.ZMAT(meshMicroGeometry, flank, profilePosition, facePosition);
            double otherPosition = this.OTGT(meshMicroGeometry).MFW.XZFT(facePosition, MFW);
            double otherResult = this.ZMAT(this.OTGT(meshMicroGeometry), flank, profilePosition, otherPosition);
            return result + otherResult;
        }

        /// <summary>
        /// Calculates flank surface modification.
        /// </summary>
        /// <param name="meshMicroGeometry">mesh micro geometry</param>
        /// <param name="flank">cylindrical flank</param>
        /// <param name="profilePosition">profile position</param>
        /// <param name="facePosition">facial position</param>
        /// <returns>modification</returns>
        public double HEAT(JQM meshMicroGeometry, CylindricalFlanks flank, double profilePosition, double facePosition)
        {
            // When GUAT is set, TZQT returns the whole modification in one call and the three
            // component elements are ignored. Otherwise the components are added, so OMAT 2, WMAT
            // -1 and BMAT 0.5 give 1.5.
            if (meshMicroGeometry.TJAT(flank).GUAT)
            {
                return meshMicroGeometry.TJAT(flank).TZQT(profilePosition, facePosition);
            }
            else
            {
                double modification = 0; 
                modification += OMAT(meshMicroGeometry, flank, profilePosition);
                modification += WMAT(meshMicroGeometry, flank, facePosition);
                modification += BMAT(meshMicroGeometry, flank, profilePosition, facePosition);
                return modification;
            }
        }

        /// <summary>
        /// Calculates total flank surface modification on mesh
        /// </summary>
        /// <param name="meshMicroGeometry">mesh micro geometry</param>
        /// <param name="flank">cylindrical flank</param>
        /// <param name="profilePosition">profile position on mesh</param>
        /// <param name="facePosition">facial position on mesh</param>
        /// <returns>modification</returns>
        public double TEAT(JQM meshMicroGeometry, CylindricalFlanks flank, double profilePosition, double facePosition)
        {
            // If either gear's flank has GUAT set, both gears are read through TZQT, including the
            // one whose flag is clear. Positions are converted to each gear's coordinates first:
            // profile with IXFT for each gear, face with XZFT for the partner only.
            if (meshMicroGeometry.TJAT(flank).GUAT || this.OTGT(meshMicroGeometry).TJAT(flank).GUAT)
            {
                double gearPosition = MFW.IXFT(meshMicroGeometry.MFW, profilePosition);
                double gearModification = meshMicroGeometry.TJAT(flank).TZQT(gearPosition, facePosition);
                double otherFacePosition = this.OTGT(meshMicroGeometry).MFW.XZFT(facePosition, MFW);
                double otherGearPosition = MFW.IXFT(this.OTGT(meshMicroGeometry).MFW, profilePosition);
                double otherModification = this.OTGT(meshMicroGeometry).TJAT(flank).TZQT(otherGearPosition, otherFacePosition);
                return gearModification + otherModification;
            }
            else
            {
                // Component path: LMAT always covers driving plus driven, while YMAT and SMAT pair
                // the given gear with its partner found by OTGT.
                double modification = 0;
                modification += LMAT(flank, profilePosition);
                modification += YMAT(meshMicroGeometry, flank, facePosition);
                modification += SMAT(meshMicroGeometry, flank, profilePosition, facePosition);
                return modification;
            }
        }
        #endregion

        #region VIEW
        /// <summary>
        /// Gets the count of points to view profile/face modification.
        /// </summary>
        public static int GEAT
        {
            get
            {
                // Sets the grid size on both axes of DEAT, which gives 900 relief points. Loops
                // divide by GEAT - 1 = 29, so both ends of each range are sampled.
                return 30;
            }
        }

        /// <summary>
        /// Views the relief and gets back result colour map.
        /// </summary>
        /// <param name="colourMap">Returns the result colour map</param>
        /// <param name="microGeometry">micro geometry</param>
        /// <param name="flank">cylindrical flank</param>
        /// <param name="viewMeshedGear">wether to view modification of meshed gear</param>
        /// <param name="ignoreProfileCrowning">wether to ignore the profile crowning factor for the profile control points</param>
        /// <returns>relief</returns>
        public OVP[,] DEAT(out VVP colourMap, JQM microGeometry, CylindricalFlanks flank, bool viewMeshedGear = false, bool ignoreProfileCrowning = false)
        {
            // Rows index the first coordinate and columns the second. Every cell is filled before
            // the method returns.
            OVP[,] relief = new OVP[GEAT, GEAT];

            // For the meshed view, the second coordinate spans the part of the gear's range set by
            // this mesh (WBFT to BBFT). Otherwise it spans the gear's own HZFT to JBFT.
            double start = viewMeshedGear ? microGeometry.MFW.WBFT(MFW) : microGeometry.MFW.HZFT;
            double end = viewMeshedGear ? microGeometry.MFW.BBFT(MFW) : microGeometry.MFW.JBFT;

            double meshLength = MFW.UVGT;
            double maximum = double.NegativeInfinity;
            double minimum = double.PositiveInfinity;
            double offset = 0;
            // The offset is used only when the global LWXT setting is on and crowning is not
            // ignored. It holds the viewed flank's GEGT when that flank is not map data, and adds
            // the partner's GEGT in the meshed view.
            if (YDM.LYY.LWXT && !ignoreProfileCrowning)
            {
                YJM flankMicroGeometry = microGeometry.TJAT(flank);
                if (!flankMicroGeometry.GUAT)
                {
                    offset = flankMicroGeometry.GEGT;
                }

                YJM otherFlankMicroGeometry = this.OTGT(microGeometry).TJAT(flank);
                if (viewMeshedGear && !otherFlankMicroGeometry.GUAT) offset += otherFlankMicroGeometry.GEGT;
            }
            
            // The first coordinate runs from 0 to the mesh's UVGT in the meshed view, or to the
            // gear's JRV otherwise.
            double length = viewMeshedGear ? meshLength : microGeometry.MFW.JRV;

            for (int i = 0; i < GEAT; i++)
            {
                // With length 10, i = 1 gives 10 * 1 / 29, about 0.345, and i = 29 gives exactly
                // 10.
                double firstPosition = length * i / (GEAT - 1);

                for (int j = 0; j < GEAT; j++)
                {
                    double secondPosition = start + (end - start) * j / (GEAT - 1);
                    double modification = 0;

                    // The meshed view sums both gears in mesh coordinates through TEAT. With
                    // crowning ignored, only the BMAT component is read. Otherwise HEAT gives the
                    // single gear's full modification.
                    if (viewMeshedGear) {
                        modification = TEAT(microGeometry, flank, firstPosition, secondPosition);
                    } else if (ignoreProfileCrowning) {
                        modification = BMAT(microGeometry, flank, firstPosition, secondPosition);
                    } else {
                        modification = HEAT(microGeometry, flank, firstPosition, secondPosition);
                    }
                    // The offset is subtracted before the extremes are tracked, so the colour
                    // range matches the stored values.
                    modification -= offset;

                    maximum = Math.Max(modification, maximum);
                    minimum = Math.Min(modification, minimum);

                    // The first coordinate is stored as computed, while the second passes through
                    // the gear's PD before it is stored.
                    relief[i, j] = new OVP(firstPosition, microGeometry.MFW.PD(secondPosition), modification);
                }
            }

            // If all 900 values are equal, for example a flank with no modification, minimum
            // equals maximum. A default VVP is then used in place of a zero-width DoubleRange.
            colourMap = minimum != maximum ? new VVP(new DoubleRange(minimum, maximum), GuiSettings.Instance.ColourProvider.FullRange(true)) : new VVP();

            return relief;
        }

        public CylindricalGearProfileMeasurementType UEAT
        {
            get
            {
                // Reads the measurement type from the global YDM.LYY settings, the same source
                // that MWXT compares against RollAngle.
                return YDM.LYY.EWXT;
            }
        }

        /// <summary>
        /// Sets the shared axis layout for profile charts: relief on X as a small length, and the Y
        /// title and measurement from the global settings. The legend goes at the right and expands
        /// in columns only.
        /// </summary>
        public static void MEAT(Chart2dDefinition chart)
        {
            chart.SpecifySharedChartSettings = true;

            chart.XAxis.Title = "Relief";
            chart.XAxis.Measurement = MeasurementType.SmallLength;

            chart.YAxis.Title = YDM.LYY.GWXT;
            chart.YAxis.Measurement = YDM.LYY.MWXT.Type;

            JVV legend = new JVV();
            legend.EWQG = true;
            legend.JWQG = LegendPosition.Right;
            legend.CWQG = LegendExpandMode.ColsOnly;
            chart.ChartLegendDefinition = legend;
        }

        public static bool EEAT(PWU gearSet, Chart2dDefinition chart)
        {
            // Writes the reason into the chart header and returns false, so callers draw nothing
            // into a chart for a gear set with errors.
            if (gearSet.EHGT())
            {
                string header = "Gear Set has errors, cannot view micro geometry";
                chart.Header = header;

                return false;
            }

            return true;
        }
        
        #endregion

        #region CONTROL

        /// <summary>
        /// Fills an existing chart with lead series. The gear-set check runs first, then the
        /// map-data check, then a null microGeometry defaults to the driving gear, before any
        /// series is added.
        /// </summary>
        public void RMAT(Chart2dDefinition chart, CylindricalFlanks flank, JQM microGeometry = null, bool setHeader = false, bool unused = false)
        {
            if (!EEAT(QTGT.MFW, chart))
            {
                return;
            }

            // Map data on either the driving or the driven flank blocks the whole chart, even if
            // the viewed gear has none.
            if (ITGT.TJAT(flank).GUAT || PTGT.TJAT(flank).GUAT)
            {
                chart.Header = "Lead Modification Chart is not available for map data";
                return;
            }

            if (microGeometry == null)
            {
                microGeometry = ITGT;
            }

            if (setHeader)
            {
                chart.Header = "Lead Modification";
            }

            // Each gear's JQM adds its own series for the viewed gear, taking the chart's colours
            // in order. The Total series is added last, after these two.
            microGeometry.RMAT(chart, microGeometry, this, flank, chart.Colours.DG());
            this.OTGT(microGeometry).RMAT(chart, microGeometry, this, flank, chart.Colours.PT());

            this.AddTotalLeadSeries(chart, flank, microGeometry);
        }

        private void AddTotalLeadSeries(Chart2dDefinition chart, CylindricalFlanks flank, JQM microGeometry)
        {
            // The Total curve sums both gears at each mesh position via LMAT. It needs
            // YDM.LYY.WWXT of at least 2, because the loop divides by pointCount - 1.
            CEN series = new CEN();
            series.TSDG = SCV.SD;
            series.JPUG = SCV.SU;

            // create 'total' curve
            JQM otherMicroGeometry = this.OTGT(microGeometry);

            int pointCount = YDM.LYY.WWXT;
            for (int i = 0; i < pointCount; i++)
            {
                double position = MFW.UVGT * i / (pointCount - 1);
                double offset = 0;

                // Because > binds tighter than !=, this tests whether exactly one condition holds:
                // the viewed gear is not ITGT's, or EFFT is positive. Driving gear with EFFT 2
                // gives offset 2. Driven gear with EFFT 2 gives none. Driven gear with EFFT -3
                // gives offset 3.
                if ((microGeometry.MFW != MFW.ITGT) != MFW.EFFT > 0)
                {
                    offset = Math.Abs(MFW.EFFT);
                }
                
                // The relief value does not depend on which gear is viewed. Only the x position
                // moves by the offset.
                double relief = this.LMAT(flank, position);
                
                series.FGO(position + offset, relief);
            }

            if (YDM.LYY.LWXT)
            {
                // With LWXT on, the series gets a point whose second coordinate is minus the sum
                // of both gears' VUGT GEGT. These are the same elements that LMAT evaluates.
                series.YVDG(new UZP(0.0, -microGeometry.TJAT(flank).VUGT.GEGT - otherMicroGeometry.TJAT(flank).VUGT.GEGT));
                series.OPUG = 0;
            }

            series.Name = "Total";

            chart.AddSeriesData(series);
        }

        public void QEAT(Chart2dDefinition chart, CylindricalFlanks flank, JQM microGeometry = null, bool setHeader = false)
        {
            if (!EEAT(QTGT.MFW, chart))
            {
                return;
            }

            if (ITGT.TJAT(flank).GUAT || PTGT.TJAT(flank).GUAT)
            {
                chart.Header = "Profile Modification Chart is not available for map data";
                return;
            }

            // The X/Y switch is the inverse of the global HWXT setting.
            chart.SetLineChartXYSwitch = !YDM.LYY.HWXT;

            if (microGeometry == null)
            {
                microGeometry = ITGT;
            }

            if (setHeader)
            {
                chart.Header = "Profile Modification";
            }

            System.Drawing.Color firstColour = chart.Colours.DG();
            System.Drawing.Color secondColour = chart.Colours.PT();

            // The viewed gear and its partner each add their profile series with the first and
            // second chart colours before the total is appended.
            microGeometry.QEAT(chart, microGeometry, this, flank, firstColour);
            this.OTGT(microGeometry).QEAT(chart, microGeometry, this, flank, secondColour);

            this.AddTotalProfileSeries(chart, flank, microGeometry);
        }

        private void AddTotalProfileSeries(Chart2dDefinition chart, CylindricalFlanks flank, JQM microGeometry)
        {
            // Samples this mesh's face range WBFT to BBFT for the viewed gear. YMAT sums both
            // gears at each point, and relief is stored as the first coordinate to match the
            // Relief X axis set by MEAT.
            JQM otherMicroGeometry = this.OTGT(microGeometry);

            CEN series = new CEN();
            series.TSDG = SCV.SU;
            series.JPUG = MWXT;

            double start = microGeometry.MFW.WBFT(MFW);
            double end = microGeometry.MFW.BBFT(MFW);

            int pointCount = YDM.LYY.WWXT;
            for (int i = 0; i < pointCount; i++)
            {
                // Like the lead total, this needs a point count of at least 2 because of the
                // pointCount - 1 divisor.
                double position = start + (end - start) * i / (pointCount - 1);
                double relief = this.YMAT(microGeometry, flank, position);
                series.FGO(new UZP(relief, microGeometry.MFW.PD(position)));
            }

            if (YDM.LYY.LWXT)
            {
                // The shift point here is placed on the first coordinate and uses both gears' OUGT
                // GEGT, because relief is on X in this chart.
                series.YVDG(new UZP(-microGeometry.TJAT(flank).OUGT.GEGT - otherMicroGeometry.TJAT(flank).OUGT.GEGT, 0));
                series.VPDG = 0; 
            }

            series.Name = "Total";

            chart.AddSeriesData(series);
        }

        public GFV MWXT
        {
            get
            {
                // Selects SCV.TT when profiles are measured by roll angle and SCV.SD otherwise.
                // The profile Total series uses this as its JPUG.
                return YDM.LYY.EWXT == CylindricalGearProfileMeasurementType.RollAngle ? SCV.TT : SCV.SD;
            }
        }

        [SFL("Left Flank Lead Modification Chart")]
        [RWV]
        public Chart2dDefinition DSET
        {
            get
            {
                // Every read builds a new chart for the left flank, viewed from the driving gear.
                return this.RMAT(CylindricalFlanks.Left, ITGT);
            }
        }

        [RWV]
        [SFL("Right Flank Lead Modification Chart")]
        public Chart2dDefinition GSET
        {
            get
            {
                return this.RMAT(CylindricalFlanks.Right, ITGT);
            }
        }

        /// <summary>
        /// Builds a complete lead chart. Series are filled only if EEAT passes, and axis and legend
        /// settings are applied after filling. The bottom legend set first is replaced by a
        /// right-hand, column-only legend before the chart is returned.
        /// </summary>
        public Chart2dDefinition RMAT(CylindricalFlanks flank, JQM microGeometry)
        {
            string title = "Lead Chart - " + flank + " Flank";

            Chart2dDefinition chart = new Chart2dDefinition(title);
            chart.Colours = GetChartColours(microGeometry);

            JVV legend = new JVV();
            legend.EWQG = true;
            legend.JWQG = LegendPosition.Bottom;
            chart.ChartLegendDefinition = legend;

            chart.SpecifySharedChartSettings = true;
            chart.XAxis.Measurement = MeasurementType.Face;
            chart.YAxis.Title = "Relief";
            chart.YAxis.Measurement = MeasurementType.SmallLength;
            chart.SharedAxisGroup = title;

            if (EEAT(QTGT.MFW, chart))
            {
                RMAT(chart, flank, microGeometry, false, false);
            }

            chart.XAxis.AllowSpecifyingRange = false;

            // The X axis is inverted when the viewed gear's USFT returns true for this flank.
            chart.XAxis.DoesAxisNeedToBeInverted = microGeometry.MFW.USFT(flank);
            chart.XAxis.Title = microGeometry.Name + " Face Width";

            chart.ChartLegendDefinition.EWQG = true;
            chart.ChartLegendDefinition.JWQG = LegendPosition.Right;
            chart.ChartLegendDefinition.CWQG = LegendExpandMode.ColsOnly;

            return chart;
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Yields the base entries first. Chart properties are then reported as invalid
                // when any idler gear (NTGT) has map data: OEAT's flag controls the two left-flank
                // charts and LEAT's flag controls the two right-flank charts.
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                if (this.NTGT.Any(m => m.OEAT.GUAT))
                {
                    yield return () => this.DSET;
                    yield return () => this.QSET;
                }

                if (this.NTGT.Any(m => m.LEAT.GUAT))
                {
                    yield return () => this.GSET;
                    yield return () => this.JSET;
                }
            }
        }

        [SFL("Left Flank Profile Modification Chart")]
        [RWV]
        public Chart2dDefinition QSET
        {
            get
            {
                return this.QEAT(CylindricalFlanks.Left, ITGT);
            }
        }

        [RWV]
        [SFL("Right Flank Profile Modification Chart")]
        public Chart2dDefinition JSET
        {
            get
            {
                return this.QEAT(CylindricalFlanks.Right, ITGT);
            }
        }

        private List<System.Drawing.Color> GetChartColours(JQM microGeometry)
        {
            List<System.Drawing.Color> colours = new List<System.Drawing.Color>();

            // Uses reference equality on the JQM. The driving gear gets Blue then Green, any other
            // gear gets Green then Blue, and Red is always third for the Total series.
            if (microGeometry == ITGT)
            {
                colours.Add(Color.Blue);
                colours.Add(Color.Green);
            }
            else
            {
                colours.Add(Color.Green);
                colours.Add(Color.Blue);
            }

            colours.Add(Color.Red);

            return colours;
        }

        /// <summary>
        /// Builds a complete profile chart with a second Y axis for the partner gear. Axis ranges
        /// for both gears are set only after filling, from MFW.SAFT converted by each gear's YZFT.
        /// </summary>
        public Chart2dDefinition QEAT(CylindricalFlanks flank, JQM microGeometry)
        {
            string title = "Profile Chart - " + flank + " Flank";

            Chart2dDefinition chart = new Chart2dDefinition(title);
            MEAT(chart);
            // Falls back to "Profile Modification" as the shared axis group when the new chart has
            // no header. The header is then overwritten on the next lines.
            string sharedAxisGroup = chart.Header ?? "Profile Modification";
            chart.SharedAxisGroup = sharedAxisGroup;
            chart.Colours = GetChartColours(microGeometry);
            
            chart.Header = "Profile Modification - " + flank + " Flank";

            chart.XAxis.Title = "Relief";
            chart.XAxis.Measurement = MeasurementType.SmallLength;

            chart.YAxis.Title = YDM.LYY.GWXT + " on " + microGeometry.Name;
            chart.YAxis.Measurement = YDM.LYY.MWXT.Type;

            ChartAxisDefinition otherAxis = new ChartAxisDefinition(YDM.LYY.GWXT + " on " + this.OTGT(microGeometry).Name);

            otherAxis.Measurement = YDM.LYY.MWXT.Type;
            otherAxis.AxisAlignment = ChartAxisAlignment.Second;
            // The partner's axis is inverted unless the mesh's AGY is true, and it takes the
            // second chart colour.
            otherAxis.DoesAxisNeedToBeInverted = !MFW.AGY;
            otherAxis.Colour = chart.Colours.PT();
            chart.YAxis.Colour = chart.Colours.DG();

            otherAxis.AllowSpecifyingRange = false;

            YJM otherFlank = this.OTGT(microGeometry).TJAT(flank);
            DZU otherGear = MFW.OTGT(microGeometry.MFW);

            // The partner axis is labelled with the partner gear's name and the flank type that
            // its ETHT reports.
            chart.AddAxisDefinition(otherAxis, otherGear.Name + " " + otherFlank.ETHT.ToString() + " Flank", false);
            chart.YAxis.AllowSpecifyingRange = false;

            // The profile series are filled only when the gear set has no errors. The ranges below
            // are set either way.
            if (EEAT(QTGT.MFW, chart))
            {
                QEAT(chart, flank, microGeometry);
            }

            // Each gear's range comes from this mesh's SAFT for that gear and is converted with
            // the gear's YZFT into the axis units.
            DoubleRange otherRange = MFW.SAFT(otherGear);
            otherAxis.SpecifyRange = true;
            otherAxis.StartValue = otherGear.YZFT(otherRange.Min);
            otherAxis.EndValue = otherGear.YZFT(otherRange.Max);

            DoubleRange range = MFW.SAFT(microGeometry.MFW);
            chart.YAxis.SpecifyRange = true;
            chart.YAxis.StartValue = microGeometry.MFW.YZFT(range.Min);
            chart.YAxis.EndValue = microGeometry.MFW.YZFT(range.Max);

            chart.ChartLegendDefinition.EWQG = true;
            chart.ChartLegendDefinition.JWQG = LegendPosition.Right;
            chart.ChartLegendDefinition.CWQG = LegendExpandMode.ColsOnly;
            
            return chart;
        }
        #endregion
    }
}
