/*
 * Members of a partial class for a set of cylindrical gears joined by meshes. They propose and
 * apply corrections when the set's geometry is invalid, look up drawings, exchange optimisation
 * data, import XML and hold manufacturing configurations. WHL gathers correction options from four
 * checker methods, and when none apply it tries a recalculated clone; TQFT adds a further
 * clone-based fallback. The module, pressure angle, helix, centre distance and profile shift
 * searches share one pattern: KWRT first, a trial setter from KQFT that reports validity, RQFT to
 * decide whether to keep going, and RWRT(false) in a finally block. PQFT builds an RZM snapshot
 * that OQFT hands to LVRT, and VQFT writes such a snapshot back into the set.
 */
using System;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;
using System.Collections.Generic;
using CALLEMEX.Gears;
using System.Linq;
using System.Linq.Expressions;
using System.ComponentModel;
using CALLEMEX.MathUtility;
using CALLEMEX.MathUtility.Exceptions;
using CALLEMEX.UtilityGUI.Databases;
using System.Xml.Linq;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.UnitsAndMeasurements;
using System.Reflection;
using System.Runtime.CompilerServices;
using CALLEMEX.Gears.GearDesigns;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Geometry;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Translation;
using System.Windows.Media.Media3D;

namespace CALLEMEX
{
    /// <summary>
    /// A transmission comprised of Cylindrical Gear Meshes
    /// </summary>
    public partial class PWU : DCU, FXG, RNV
    {
        #region Cylindrical Gear Set Specifications

        /// <summary>
        /// The private setter passes the new value through SSO.P with the backing field and BEFT,
        /// so outside code can read these settings but only this class can replace them.
        /// </summary>
        [BJV("LtcaSettings")]
        [ExpandableProperty("LTCA Settings", UVL.ShowAllProperties)]
        public WHM YQFT { get => macroGeometryProperties; private set => SSO.P(value, ref macroGeometryProperties, BEFT); }

        #endregion // Cylindrical Gear Set Specifications

        #region Public Methods

        /// <summary>
        /// Assigns P to every gear whose QSFT.PPFT is a PDM. Gears with any other specification
        /// type are skipped without notice, and this method makes no further call after the
        /// assignments.
        /// </summary>
        public void VJFT(BasicRackProfiles P)
        {
            foreach (DZU cGear in NTGT)
            {
                // The as-cast yields null for other specification types, and the check below uses
                // that to skip them.
                PDM rackSpecification = cGear.QSFT.PPFT as PDM;
                if (rackSpecification != null)
                {
                    rackSpecification.DLXT = P;
                }
            }
        }

        /// <summary>
        /// Is there any advanced specification (Modifications, ARB, etc) set for this gear set?
        /// </summary>
        public bool LJFT
        {
            get
            {
                // True as soon as any gear's JSFT reports LJFT; false for a set with no gears.
                return NTGT.Any(x => x.JSFT.LJFT);
            }
        }


        /// <summary>
        /// Clears all the modification settings for this gear set.
        /// </summary>
        public void WJFT()
        {
            foreach (DZU cGear in NTGT)
            {
                // Only gears with either flag set are written, and afterwards both flags are false
                // on every gear.
                if (cGear.UVFT || cGear.DVFT)
                {
                    cGear.UVFT = false;
                    cGear.DVFT = false;
                }
            }
        }

        /// <summary>
        /// Checker reached through HQFT. It walks this set's meshes that also appear by reference
        /// in TT's list and compares each mesh's UBO and JBO with TT's set-level values using
        /// FLUG.AX. For TT's first mesh, a difference yields two FOV options that reset TT's UBO
        /// and JBO to that mesh's values; for any other mesh it yields one FOV with a message
        /// naming the differing values. P is not read. As an iterator, nothing runs until the
        /// result is enumerated, and TT is expected to hold at least one mesh because its first
        /// entry is read by index.
        /// </summary>
        private IEnumerable<AOV> YJFT(HAL P, PWU TT)
        {
            QYU theMesh = TT.JTGT[0];
            double originalModule = TT.UBO;
            double originalPA = TT.JBO;

            PWU gearSet = this;

            foreach (QYU tempMesh in gearSet.JTGT)
            {
                // Membership is decided by reference identity, so an equal but separate mesh
                // object in TT counts as absent.
                if (!TT.JTGT.Any(x => ReferenceEquals(x, tempMesh)))
                {
                    continue;
                }

                bool isOtherMesh = tempMesh != theMesh;
                bool moduleDiffers = !FLUG.AX(tempMesh.UBO, originalModule);
                bool pressureAngleDiffers = !FLUG.AX(tempMesh.JBO, originalPA);

                if (moduleDiffers || pressureAngleDiffers)
                {
                    if (isOtherMesh)
                    {
                        // The message names Module, Pressure Angle or both. For example, a
                        // differing module alone gives "Cannot change Module individually - Meshes
                        // already calculated. ".
                        string cannotChange = "Cannot change ";
                        if(moduleDiffers == true && pressureAngleDiffers == true)
                        {
                            cannotChange += "Module & Pressure Angle individually - Meshes already calculated. ";
                        } else if(moduleDiffers == true){
                            cannotChange += "Module individually - Meshes already calculated. ";
                        } else if(pressureAngleDiffers == true)
                        {                            
                            cannotChange += "Pressure Angle individually - Meshes already calculated. ";
                        }
                        // tempMesh is a foreach variable, which is fresh on each iteration in
                        // current C#, so each lambda reads its own mesh when it later runs.
                        yield return new FOV((Action)(() => TT.JBO = tempMesh.JBO), cannotChange);
                    }
                    else
                    {
                        // Each message joins the mesh's BTGT with TT's value text from SXXT; the
                        // first ends in mm and the second in a degree sign.
                        yield return new FOV((Action)(() => TT.UBO = tempMesh.UBO), "Reset " + tempMesh.BTGT + " Back to " + TT.SXXT("UBO") + " mm");
                        yield return new FOV((Action)(() => TT.JBO = tempMesh.JBO), "Reset " + tempMesh.BTGT + " Back to " + TT.SXXT("JBO") + "°");
                    }
                }
            }
        }

        /// <summary>
        /// Checker that runs only when both this set and TT have UYRT true. For each shared mesh
        /// whose UBO or JBO differs from TT's set values, it yields one KUU wrapping an HTU for
        /// that mesh cast to QTU. With either UYRT false it yields nothing.
        /// </summary>
        private IEnumerable<AOV> BJFT(HAL P, PWU TT)
        {
            if (UYRT && TT.UYRT)
            {
                QYU theMesh = TT.JTGT[0];
                double originalModule = TT.UBO;
                double originalPA = TT.JBO;

                PWU gearSet = this;

                foreach (QYU tempMesh in gearSet.JTGT)
                {
                    // Same reference-identity membership test as in YJFT, written as a comparison
                    // with false.
                    if (TT.JTGT.Any(x => ReferenceEquals(x, tempMesh)) == false)
                    {
                        continue;
                    }

                    bool isOtherMesh = tempMesh != theMesh;
                    bool moduleDiffers = !FLUG.AX(tempMesh.UBO, originalModule);
                    bool pressureAngleDiffers = !FLUG.AX(tempMesh.JBO, originalPA);

                    if (moduleDiffers || pressureAngleDiffers)
                    {
                        yield return new YWU.KUU<YWU.QTU>((YWU.QTU)new YWU.HTU(tempMesh));
                    }
                }
            }
        }

        /// <summary>
        /// Checker, also gated on UYRT of both sets, that compares this set's MBO, JBO, OWKT and
        /// UBO directly against TT. Each differing value adds one option, so the result holds zero
        /// to four items.
        /// </summary>
        private IEnumerable<AOV> ZJFT(HAL P, PWU TT)
        {
            if (UYRT == true && TT.UYRT == true)
            {
                if (!MBO.AX(TT.MBO))
                {
                    // The option text is this set's MBO formatted by STO.OJHG with degree units
                    // and the current culture.
                    yield return new YWU.KUU<YWU.HTU>(new YWU.HTU(STO.OJHG(MBO, SEXT.Degree, System.Globalization.CultureInfo.CurrentCulture, PAWU.Inches, 1)));
                }
                if(!JBO.AX(TT.JBO))
                {
                    yield return new YWU.KUU<YWU.HTU>(new YWU.HTU(STO.OJHG(JBO, SEXT.Degree, System.Globalization.CultureInfo.CurrentCulture, PAWU.Inches, 1)));
                }
                if(!OWKT.Equals(TT.OWKT))
                {
                    // The hand is copied into a local, so the delegate assigns the hand TT had
                    // when the option was built, not whatever TT holds when Execute runs.
                    Hand targetHand = TT.OWKT;
                    // Unlike the other options here, this one supplies its own Execute delegate,
                    // which sets OWKT on this set and returns AOV.EM.
                    var option = new YWU.HTU("Reset Back to " + TT.OWKT.ToString().ToLowerInvariant())
                    {
                        Execute = (Func<HAL, AOV>)(_ => { OWKT = targetHand; return AOV.EM; })
                    };
                    yield return new YWU.KUU<YWU.HTU>(option);
                }
                
                if(!UBO.AX(TT.UBO))
                {
                    yield return new YWU.KUU<YWU.HTU>(new YWU.HTU(STO.RKO(UBO, PAWU.Metres, PAWU.Inches)));
                }

            }
        }

        /// <summary>
        /// Checker that takes the GOJ specification of TT's first mesh once as a template. Any
        /// shared mesh whose own duplicate fails spec.AXFT(...).IsValid yields a QTU option naming
        /// that mesh. Unlike BJFT and ZJFT, it is not gated on UYRT.
        /// </summary>
        private IEnumerable<AOV> SJFT(HAL P, PWU TT)
        {
            QYU theMesh = TT.JTGT[0];
            GOJ spec = theMesh.DuplicateGOJSpecificationForTransfer();


            PWU gearSet = this;

            foreach (QYU tempMesh in gearSet.JTGT)
            {
                // A mesh is skipped when every entry in TT's list differs from it under the !=
                // operator.
                if (TT.JTGT.All(x => x != tempMesh))
                {
                    continue;
                }

                if (!spec.AXFT(tempMesh.DuplicateGOJSpecificationForTransfer()).IsValid)
                {
                    yield return new YWU.KUU<YWU.QTU>(new YWU.QTU("Reset " + tempMesh.BTGT + " Back to Valid Wheel Spec's"));
                }
            }
        }

        /// <summary>
        /// Supplies the four checkers as deferred functions that capture hal, so WHL can apply each
        /// one to a comparison set. The order is YJFT, BJFT, ZJFT, SJFT, but WHL sorts the combined
        /// options afterwards.
        /// </summary>
        private IEnumerable<Func<PWU, IEnumerable<AOV>>> HQFT(
            HAL hal)
        {
            yield return x => YJFT(hal, x);
            yield return x => BJFT(hal, x);
            yield return x => ZJFT(hal, x);
            yield return x => SJFT(hal, x);
        }


        #endregion

        #region Overrides

        /// <summary>
        /// Collects correction options for this set. If any gear's OSFT() is true, the empty list
        /// is returned at once. Otherwise every checker runs through OHV.GT.ET and the results are
        /// sorted with XLU. If that leaves nothing, a clone is recalculated with KJFT; when the
        /// clone passes PJFT(Status), one FOV is added that runs KJFT on this set, labelled with
        /// the values the clone changed.
        /// </summary>
        protected override IEnumerable<AOV> WHL(HAL P)
        {
            List<AOV> options = new List<AOV>();

            foreach (DZU cGear in NTGT)
            {
                if (cGear.OSFT())
                {
                    return options;
                }
            }

            // Each checker is called with this set as both receiver and TT, so every mesh is
            // compared against its own set's values.
            OHV.GT.ET(HQFT(P), check => options.AddRange(check(this)), true);
            options.Sort(new XLU());

            if (options.Any() == false)
            {
                // The clone is disposed at the end of the using block, so its results are only
                // read. The real change happens when the FOV's action later calls KJFT on this
                // set.
                using (PWU clone = YUFT(null, false))
                {
                    clone.KJFT();
                    if (clone.PJFT(Status))
                    {
                        string label = "";
                        // MBO and UBO are compared with exact != here, so any change at all after
                        // KJFT counts.
                        if (clone.MBO != MBO)
                        {
                            label = "Helix Angle";
                        }
                        if (clone.UBO != UBO)
                        {
                            if (label == "")
                            {
                                label = "Normal Module";
                            }
                            else
                            {
                                label += " & Normal Module";
                            }
                        }
                        // The label grows in a fixed order. For example, a clone that changed
                        // helix and module but not the shift coefficient gives "changing Helix
                        // Angle & Normal Module. ". If nothing differed, the text is "changing .
                        // ".
                        if (OverridableBase<double>.TRGT(clone.YYTT.JSFT.WNJT.JOXT, YYTT.JSFT.WNJT.JOXT))
                        {
                            if (label == "")
                            {
                                label = "Profile Shift Coefficient";
                            }
                            else
                            {
                                label += " & Profile Shift Coefficient";
                            }
                        }
                        options.Add(new FOV(() => KJFT(), "changing " + label + ". "));
                    }
                }
            }

            return options;
        }

        /// <summary>
        /// Extends WHL. When WHL finds nothing and FJFT() is false, a clone tries QWRT, and if that
        /// clone passes PJFT(Status), one FOV running QWRT on this set is added with GVM's text as
        /// its label.
        /// </summary>
        private IEnumerable<AOV> TQFT(HAL P)
        {
            List<AOV> options = WHL(P).ToList();
            if (options.Any() == false && FJFT() == false)
            {
                using (PWU clone = YUFT(null, false))
                {
                    clone.QWRT();
                    if (clone.PJFT(Status))
                    {
                        options.Add(new FOV(() => QWRT(), GVM.ToString()));
                    }
                }
            }

            return options;
        }

        #region All Gears Geometry Specifications

        /// <summary>
        /// A list of integers representing the number of teeth for each gear in the set.
        /// </summary>
        [Browsable(false)]
        [SFL("All Gears Number of Teeth")]
        public List<int> GQFT
        {
            // The getter builds a new list on each read, so editing the returned list leaves the
            // gears unchanged; assign the property to apply values.
            get { return NTGT.Select(x => x.SYO).ToList(); }
            set
            {
                // Values are applied by index across NTGT. value needs at least as many entries as
                // there are gears, and extra entries are ignored.
                for (int i = 0; i < NTGT.Count; i++)
                    NTGT[i].SYO = value[i];
            }
        }

        #endregion // All Gears Geometry Specifications

        /// <summary>
        /// Gives every gear's RSFT.PPFT a new DBU through VUXT, then calls AWRT once after all
        /// gears are updated rather than once per gear.
        /// </summary>
        public void DQFT()
        {
            foreach (var gear in NTGT)
            {
                gear.RSFT.PPFT.VUXT(new DBU());
            }

            AWRT();
        }

        /// <summary>
        /// The helix search starts at 25°, capped by the range P, and runs only while the set has
        /// errors. If the set is invalid afterwards, QWRT is applied.
        /// </summary>
        public void UQFT(DoubleRange P)
        {
            // The search is skipped when EHGT() is already false on entry. The 25-degree start is
            // passed in radians to the three-argument FQFT.
            if (EHGT())
            {
                FQFT(P, UnitConversions.ToRadians(25), true);
            }

            // EHGT() is checked again because the helix search can leave errors in place; QWRT is
            // then the fallback.
            if (EHGT())
            {
                QWRT();
            }
        }

        /// <summary>
        /// Gets the range of all usual radii for every gear in the set.
        /// </summary>
        public DoubleRange MQFT
        {
            // Intersects every mesh's MQFT, starting from the first mesh's range. An empty mesh
            // list gives a NaN range rather than null.
            get
            {
                if (JTGT.Any() == false)
                {
                    return new DoubleRange(double.NaN);
                }

                DoubleRange retVal = null;

                foreach (var cMesh in JTGT)
                {
                    if (retVal == null)
                    {
                        retVal = cMesh.MQFT;
                    }
                    else
                    {
                        retVal = retVal.Intersection(cMesh.MQFT);
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// The same fold as MQFT, but over each mesh's TAFT. FQFT intersects this range with the
        /// requested helix range before searching.
        /// </summary>
        public DoubleRange EQFT
        {
            get
            {
                if (JTGT.Any() == false)
                {
                    return new DoubleRange(double.NaN);
                }

                DoubleRange retVal = null;

                foreach (var cMesh in JTGT)
                {
                    if (retVal == null)
                    {
                        retVal = cMesh.TAFT;
                    }
                    else
                    {
                        retVal = retVal.Intersection(cMesh.TAFT);
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Runs the module search with EHGT() as the flag and returns LRFT as a Func&lt;PWU,
        /// PropertyFixes&gt;, so the caller gets a delegate rather than a value.
        /// </summary>
        public Func<PWU, PropertyFixes> JQFT()
        {
            JQFT(EHGT());
            return LRFT;
        }

        /// <summary>
        /// The start value is the middle of MQFT when that range is IsValidAndNonZero, otherwise 0;
        /// either way it is clipped to VMFT's UBO bounds. For example, an MQFT from 2 to 4 starts
        /// at 3 before clipping.
        /// </summary>
        public void JQFT(bool P)
        {
            double value = 0;

            DoubleRange curRange = MQFT;
            if (curRange.IsValidAndNonZero() == true)
            {
                value = curRange.Middle;
            }

            value = VMFT.BEXT<PWU>(x => x.UBO).Clip(value);

            JQFT(value, P);
        }

        /// <summary>
        /// Starts from zero to positive infinity and intersects each mesh's QQFT(P, TT). With no
        /// meshes, that full non-negative range is returned.
        /// </summary>
        public DoubleRange QQFT(DoubleRange P, DoubleRange TT)
        {
            DoubleRange retVal = new DoubleRange(0, double.PositiveInfinity);
            foreach (var cMesh in JTGT)
            {
                DoubleRange curValue = cMesh.QQFT(P, TT);
                retVal = retVal.Intersection(curValue);
            }
            return retVal;
        }

        /// <summary>
        /// Continue-test shared by every search loop here. With P false it stays true while HZRT()
        /// or EHGT() holds; with P true only EHGT() counts. Loops stop once it returns false.
        /// </summary>
        public bool RQFT(bool P)
        {
            return (P == false && HZRT()) || EHGT();
        }

        /// <summary>
        /// Module search. P is applied first. Then, within the range from QQFT at the current MBO
        /// and JBO, the middle is tried, followed by alternate steps above and below it of a tenth
        /// of the spread. Stepping continues until the step passes the larger distance from UBO to
        /// either end, or until RQFT(TT) turns false. If the set still needs work, the original
        /// module is restored. When CJFT(TT) is true, nothing is done.
        /// </summary>
        public void JQFT(double P, bool TT)
        {
            if (CJFT(TT))
            {
                return;
            }

            // Captured before P is applied, so it can be put back if no tried value succeeds.
            double originalModule = UBO;

            Func<double, bool> isModuleValid = KQFT(x => WRFT(x));
            // The validity result is ignored; the call only applies P before KWRT and before the
            // range is computed.
            isModuleValid(P);
            KWRT();
            try
            {
                var range = QQFT(new DoubleRange(MBO), new DoubleRange(JBO));
                if (range.IsValidNotAllNegativeAndNonZero())
                {
                    // Example: a range of 2 to 4 gives an increment of 0.2. With UBO at 2.5, max
                    // is 1.5, so the loop runs for steps 1 to 8. Only values inside the range, 2.0
                    // to 4.0, are actually applied, each rounded by XBP.KE with 4.
                    double increment = range.Spread / 10.0;
                    double max = Math.Max(UBO - range.Min, range.Max - UBO);
                    isModuleValid(range.Middle);
                    if (RQFT(TT) == false)
                    {
                        return;
                    }

                    int current = 0;

                    while (current * increment <= max)
                    {
                        current++;
                        double checkValue = XBP.KE(range.Middle + (current * increment), 4);

                        // Values outside the range are skipped without being applied, so outer
                        // steps cost only the range check.
                        if (range.ContainsDistance(checkValue) && isModuleValid(checkValue))
                        {
                            if (RQFT(TT) == false)
                            {
                                break;
                            }
                        }

                        checkValue = XBP.KE(range.Middle - (current * increment), 4);

                        if (range.ContainsDistance(checkValue) && isModuleValid(checkValue))
                        {
                            if (RQFT(TT) == false)
                            {
                                break;
                            }
                        }
                    }

                    // Reached when no tried value satisfied the stop condition; the module from
                    // before P is restored.
                    if (RQFT(TT))
                    {
                        isModuleValid(originalModule);
                    }
                }
            }
            finally
            {
                // Paired with KWRT above; because it sits in finally, it also runs on the early
                // returns and on exceptions.
                RWRT(false);
            }
        }

        /// <summary>
        /// Turns a setter into a trial function: it applies the value through P and reports whether
        /// OXB.IsValidSilent is positive at that moment. The value stays applied even when the
        /// result is false.
        /// </summary>
        private Func<double, bool> KQFT(Action<double> P)
        {
            return TT =>
            {
                P(TT);
                return OXB.IsValidSilent > 0;
            };
        }

        public Func<PWU, PropertyFixes> CQFT()
        {
            // Starts the pressure-angle search at 20 degrees, with EHGT() as the stop flag, and
            // returns YRFT.
            CQFT(UnitConversions.ToRadians(20), EHGT());
            return YRFT;
        }

        /// <summary>
        /// Pressure-angle search. It steps upward from P in 1-degree steps while below VMFT.YEXT's
        /// JBO value. If RQFT still holds, it steps downward from P while above VMFT.WEXT's value.
        /// If neither pass ends the search, P is applied again. Example: P of 20 degrees with
        /// bounds of 14 and 30 degrees tries 20 to 29 upward, then 20 down to 15.
        /// </summary>
        public void CQFT(double P, bool TT)
        {
            if (CJFT(TT))
            {
                return;
            }

            KWRT();
            try
            {
                Func<double, bool> trySetPressureAngle = KQFT(x => BRFT(x));
                double originalPA = P;
                while (originalPA < VMFT.YEXT<PWU>(x => x.JBO))
                {
                    // A value ends the search only when the trial reports valid and RQFT(TT) is
                    // false; a valid value with remaining warnings keeps the search going.
                    if (trySetPressureAngle(originalPA) && RQFT(TT) == false)
                    {
                        break;
                    }
                    originalPA += UnitConversions.ToRadians(1);
                }

                if (RQFT(TT))
                {
                    // Restarting at P means P itself is tried a second time in the downward pass.
                    originalPA = P;
                    while (originalPA > VMFT.WEXT<PWU>(x => x.JBO))
                    {
                        if (trySetPressureAngle(originalPA) && RQFT(TT) == false)
                        {
                            break;
                        }
                        originalPA -= UnitConversions.ToRadians(1);
                    }
                }

                if (RQFT(TT))
                {
                    trySetPressureAngle(P);
                }
            }
            finally
            {
                RWRT(false);
            }
        }

        public Func<PWU, PropertyFixes> FQFT()
        {
            // The start is the lower of XSO and 25 degrees.
            FQFT(System.Math.Min(XSO, UnitConversions.ToRadians(25)), EHGT());
            return ZRFT;
        }

        public void FQFT(double P, bool TT)
        {
            // The search range runs from the lower MBO bound in VMFT up to XSO.
            DoubleRange helixRange = new DoubleRange(VMFT.BEXT<PWU>(x => x.MBO).Min, XSO);
            FQFT(helixRange, P, TT);
        }

        /// <summary>
        /// Helix search. It intersects EQFT with P, moves the start TT to the middle if it is not
        /// strictly inside, narrows the range by 1 degree at each end, then tries whole-degree
        /// steps upward from the start and, if EHGT() still holds, downward. An invalid
        /// intersection returns with nothing changed, and the original helix is restored if
        /// RQFT(GT) still holds at the end.
        /// </summary>
        public void FQFT(DoubleRange P, double TT, bool GT)
        {
            if (CJFT(GT))
            {
                return;
            }

            KWRT();
            try
            {
                double originalHelix = MBO;
                DoubleRange helixRange = EQFT.Intersection(P);
                if (!helixRange.IsValid)
                {
                    return;
                }

                if (helixRange.ContainsStrictly(TT) == false)
                {
                    TT = helixRange.Middle;
                }

                // The start was checked before this narrowing. Example: 10 to 40 degrees becomes
                // 11 to 39, so a start of 25 tries 25 to 38 upward and 25 down to 12; the start
                // itself is rounded to one decimal.
                helixRange.Min += UnitConversions.ToRadians(1);
                helixRange.Max -= UnitConversions.ToRadians(1);

                Func<double, bool> trySetHelix = KQFT(x => SRFT(x));
                double startDegrees = System.Math.Round(UnitConversions.ToDegrees(TT), 1);
                double maxDegrees = System.Math.Round(UnitConversions.ToDegrees(helixRange.Max), 2);
                double minDegrees = System.Math.Round(UnitConversions.ToDegrees(helixRange.Min), 2);

                for (double degrees = startDegrees; degrees < maxDegrees; degrees++)
                {
                    if (trySetHelix(UnitConversions.ToRadians(degrees)) && RQFT(GT) == false)
                    {
                        break;
                    }
                }

                // The downward pass depends on EHGT(), not RQFT(GT), so it is skipped when only
                // HZRT() issues remain, even with GT false.
                if (EHGT())
                {
                    for (double degrees = startDegrees; degrees > minDegrees; degrees--)
                    {
                        if (trySetHelix(UnitConversions.ToRadians(degrees)) && RQFT(GT) == false)
                        {
                            break;
                        }
                    }
                }

                if (RQFT(GT))
                {
                    trySetHelix(originalHelix);
                }
            }
            finally
            {
                RWRT(false);
            }
        }

        /// <summary>
        /// Centre-distance search, run only when JTGT.GT(1) holds; otherwise it throws. Candidates
        /// are gridded over 80% to 120% of P, plus P itself. Each candidate that passes the trial
        /// is recorded under Status.TSRG while EHGT() is false, and the method returns at once when
        /// ZBRT() is false, leaving that value applied. Otherwise the first recorded entry after
        /// OT() is applied, or the original distance if nothing was recorded.
        /// </summary>
        public void XQFT(double P)
        {
            if (CJFT(EHGT()))
            {
                return;
            }

            if (!JTGT.GT(1))
            {
                throw new System.InvalidOperationException("Cannot Make Valid By Changing Centre Distance on Sets with multiple Meshes");
            }

            // Example: P of 100 gives grid values between 80 and 120, combined with 100 itself by
            // VUV.FT.
            var cadSol = new DoubleRange(P * 0.8, P * 1.2);

            QYU mesh = this.JTGT[0];

            KWRT();
            try
            {
                double originalCentreDistance = mesh.HDUT;
                QIL<int, double> validCentreDistances = new QIL<int, double>();
                
                // The starting distance is recorded too, so it can still be chosen if it already
                // had no errors.
                if (!EHGT())
                {
                    validCentreDistances.QT(Status.TSRG, originalCentreDistance);
                }

                // The setter writes only the first mesh's HDUT, so that is the one centre distance
                // varied.
                var trySetCentreDistance = KQFT(x => mesh.HDUT = x);

                foreach (double centreDistance in VUV.FT(cadSol.GriddedValues(4, false), new double[] { P }))
                {
                    if (trySetCentreDistance(centreDistance))
                    {
                        // Returning here skips the final selection, but RWRT still runs through
                        // finally.
                        if (!ZBRT())
                        {
                            return;
                        }
                        if (!EHGT())
                        {
                            validCentreDistances.QT(Status.TSRG, centreDistance);
                        }
                    }
                }

                if (validCentreDistances.FT > 0)
                {
                    validCentreDistances.OT();
                    trySetCentreDistance(validCentreDistances[0].Value);
                }
                else
                {
                    trySetCentreDistance(originalCentreDistance);
                }

            }
            finally
            {
                RWRT(false);
            }
        }

        public void AQFT()
        {
            // Passes true, so only EHGT() keeps the profile-shift search going.
            AQFT(true);
        }

        /// <summary>
        /// Profile-shift search on YYTT's JSFT.WNJT. It returns untouched if CJFT(P) or
        /// PKL(Nominal) is true. Otherwise it tries shifts from -1 upward in 0.1 steps while below
        /// 1.5 and restores the original if RQFT(P) still holds. When the nominal thickness type
        /// was SpecifiedElsewhere, a clone of JOXT with Overridden cleared is then assigned back.
        /// </summary>
        public void AQFT(bool P)
        {
            if (CJFT(P))
            {
                return;
            }

            if (YYTT.JSFT.WNJT.PKL(ToleranceMeasurement.Nominal))
            {
                return;
            }

            double originalShift = OverridableBase<double>.TGUG(YYTT.JSFT.WNJT.JOXT);
            // Read before any shift is tried, so the later branch reflects the thickness type on
            // entry.
            bool notEqualsSpec = YYTT.JSFT.CCXT[ToleranceMeasurement.Nominal] != ThicknessType.SpecifiedElsewhere;

            KWRT();
            try
            {
                Func<double, bool> trySetShift = KQFT(x => HKFT(x));
                // About 25 values are tried; accumulated rounding of the 0.1 step decides whether
                // a last value just under 1.5 is included.
                for (double shift = -1; shift < 1.5; shift += 0.1)
                {
                    if (trySetShift(shift) && RQFT(P) == false)
                    {
                        break;
                    }
                }

                if (RQFT(P))
                {
                    trySetShift(originalShift);
                }

                //Check Values as Nominal when Spec.Equals is used
                if (!notEqualsSpec)
                {
                    // A clone is edited and assigned back rather than changed in place, so the
                    // change goes through the JOXT setter.
                    Overridable<double> nominal = YYTT.JSFT.WNJT.JOXT.Clone();
                    nominal.Overridden = false;
                    YYTT.JSFT.WNJT.JOXT = nominal;
                }
            }
            finally
            {
                RWRT(false);
            }
        }

        /// <summary>
        /// AGMA 925-A03
        /// This is used to account for severity of lubrication at
        /// tooth face which in turn determines the windage in the system
        /// and the efficiency of gear set.
        /// It decreases the windage loss in a gear set efficiency calculation.
        /// </summary>
        [Description("AGMA 925-A03")]
        [SFL("Parameter For Calculating Tooth Temperature", "K<sub>sump</sub>", MeasurementType.NoUnits)]
        public double GOUT
        {
            get
            {
                // Returns 1.2 only for YUB's FlingerCarrier condition and 1 for every other
                // condition.
                if (YUB.QXDG == BearingLubricationCondition.FlingerCarrier)
                {
                    return 1.2;
                }
                else
                {
                    return 1;
                }
            }
        }

        public override bool ATL
        {
            get { return true; }
        }

        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                // GOUT is the only expression yielded here.
                yield return () => GOUT;
            }
        }

        /// <summary>
        /// Scales the geometry of this transmission, including meshes.
        /// </summary>
        public override void RKO(double P, double TT)
        {
            // UBO is multiplied by P and made positive, so a negative factor still gives a
            // positive module; for example, UBO 2 with P of -1.5 gives 3. Apart from this, the
            // method only flips OWKT, and only when TT is negative.
            UBO = System.Math.Abs(UBO * P);

            if (TT < 0)
            {
                Hand newHand = OWKT == Hand.Left ? Hand.Right : Hand.Left;
                OWKT = newHand;
            }
        }

        public override HRG ZHL(UXG P)
        {
            // The explicit cast throws when P is not an LLG.
            return new GUM((LLG)P);
        }

        #region Drawing Methods
        public override List<string> AvailableDrawings
        {
            get
            {

                // All GSFT names come first, then all TSFT names, so the list is grouped by
                // drawing kind rather than by gear.
                List<string> retVal = new List<string>();

                foreach (var cGear in NTGT)
                {
                    retVal.Add(cGear.GSFT.DrawingName);
                }

                foreach (var cGear in NTGT)
                {
                    retVal.Add(cGear.TSFT.DrawingName);
                }
                
                return retVal;
            }
        }

        public override List<string> AvailableContinuousAnimatableDrawings
        {
            get
            {
                List<string> retVal = new List<string>();

                // GJFT's drawing comes first, followed by one entry per mesh.
                retVal.Add(GJFT.DrawingName);

                foreach (var cMesh in JTGT)
                {
                    retVal.Add(cMesh.DrawingName);
                }

                return retVal;
            }
        }

        public override VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            UBM retVal = null;

            // The first gear whose GSFT or TSFT name matches wins; an unknown name gives an empty
            // VYM.
            foreach (var gear in NTGT)
            {
                if (drawingName == gear.GSFT.DrawingName)
                {
                    retVal = gear.GSFT;
                    break;
                }

                if (drawingName == gear.TSFT.DrawingName)
                {
                    retVal = gear.TSFT;
                    break;
                }
            }


            if (retVal == null)
            {
                return new VYM();
            }

            return retVal.EOV(selectedDrawingOptions);
        }

        public override VYM CreateContinuousAnimatableDrawing(string drawingName, double t, params string[] selectedDrawingOptions)
        {
            MYM retVal = null;

            // GJFT is checked before the meshes, so a mesh that shares GJFT's drawing name is
            // never selected.
            if (drawingName == GJFT.DrawingName)
            {
                retVal = GJFT;
            }
            else
            {
                foreach (var cMesh in JTGT)
                {
                    if (drawingName == cMesh.DrawingName)
                    {
                        retVal = cMesh;
                        break;
                    }
                }
            }

            if (retVal == null)
            {
                return new VYM();
            }

            return retVal.DrawingAtPhase(t, selectedDrawingOptions);
        }

        public override List<LYM> OptionsForDrawing(string drawing)
        {
            // Matches names in the same order as CreateDrawable and returns the matched drawing's
            // BLJT, or an empty list when nothing matches.
            foreach (var gear in NTGT)
            {
                if (drawing == gear.GSFT.DrawingName)
                {
                    return gear.GSFT.BLJT;
                }

                if (drawing == gear.TSFT.DrawingName)
                {
                    return gear.TSFT.BLJT;
                }
            }

            return new List<LYM>();
        }

        public override List<LYM> OptionsForContinuousAnimatableDrawing(string drawing)
        {
            // GJFT's drawing has no options.
            if (drawing == GJFT.DrawingName)
            {
                return new List<LYM>();
            }

            List<LYM> retVal = new List<LYM>();
            foreach (var cMesh in JTGT)
            {
                // Every mesh with a matching name adds CKM.MNE and CKM.ENE, so duplicate names add
                // them more than once.
                if (drawing == cMesh.DrawingName)
                {
                    retVal.Add(CKM.MNE);
                    retVal.Add(CKM.ENE);
                }
            }

            // The loop returns on its first pass, so only the first gear's TSFT options are
            // appended whatever the drawing. With no gears, an empty list is returned instead of
            // retVal.
            foreach (var gear in NTGT)
            {
                retVal.AddRange(gear.TSFT.BLJT);
                return retVal;
            }

            return new List<LYM>();
        }

        public override VYM EOV(params string[] P)
        {
            // The whole-set drawing is GJFT at phase 0; P is not used.
            return new VYM((WYM)GJFT.XAAT(0), true);
        }
        #endregion

        #endregion


        /// <summary>
        /// Gets whether this Cylindrical gear mesh is an External one or
        /// only one mesh is possible with this transmission.. 
        /// </summary>
        internal bool IQFT
        {
            // True only when JTGT.GT(1) holds and the first mesh's LXFT is zero; other meshes are
            // not checked.
            get { return JTGT.GT(1) && JTGT[0].LXFT == 0; }
        }

        /// <summary>
        /// For optimising gear set, used in automatic optimisation and design exploration.
        /// </summary>
        /// <param name="P"> Mesh to read the information from. It it null, read from all meshes</param>
        /// <param name="TT"> Value to set the mesh information with.</param>
        public RZM PQFT(QYU P = null, double TT = 0)
        {
            // Builds an RZM snapshot. There is one part per gear index from -1 to EBRT-1, with a
            // drawing attached when the set has no errors, and one mesh part per mesh except
            // internal meshes whose planet has an NBXT. The part for mesh P gets TT and goes
            // through retVal.OT. A mesh with errors whose MFFT lies outside VMFT's range gets its
            // FXFT value, and parts listed in P.XCFT are flagged DG.
            RZM retVal = new RZM();
            global::CALLEMEX.IKM locationCalculator = new global::CALLEMEX.IKM(this);

            foreach (var gear in NTGT)
            {
                // Index -1 is included, so a gear with EBRT of 2 adds three parts: -1, 0 and 1.
                for (int i = -1; i < gear.EBRT; i++)
                {
                    GZM cPart = retVal.PT(gear.CBRT(i), gear.DBFT, gear.INFT(i), i);
                    // WT is set only when this set is an SDM and the gear is not a KUM.
                    if (this is SDM && gear is KUM == false)
                    {
                        cPart.WT = true;
                    }
                    if (EHGT() == false)
                    {
                        TBM drawing = locationCalculator.FFET(gear, i);
                        drawing.KU = false;
                        cPart.AT = new VYM(drawing, true);
                    }
                }
            }

            if (P != null && P.AGY == true && P.NAFT.LBXT)
            {
                // When P has AGY and its NAFT has LBXT, P is replaced by what PYRT returns, and
                // the later per-mesh comparison and the XCFT loop use that replacement.
                P = P.NAFT.PYRT(P.NAFT.NBXT, -1, -1);
            }

            foreach (var mesh in JTGT)
            {
                GZM firstPart = retVal.FT(mesh.YTGT);
                GZM secondPart = retVal.FT(mesh.BTGT);

                bool skip = false;
                //for skipping internal meshes with planet attached.
                if (mesh.AGY)
                {
                    // The side of the mesh without AGY is cast to KUM; a non-KUM gives null, and
                    // then the mesh is kept.
                    KUM planet = mesh.ITGT.AGY == true ? mesh.PTGT as KUM : mesh.ITGT as KUM;
                    skip = planet != null && planet.NBXT != null;

                }

                if (skip == false)
                {
                    UZM meshPart = retVal.NT(firstPart, secondPart);

                    // Only the mesh matching P, possibly replaced above, receives TT.
                    if (P == mesh)
                    {
                        meshPart.NT = TT;
                        retVal.OT(meshPart);
                    }

                    if (mesh.EHGT())
                    {
                        if (!VMFT.BEXT<QYU>(x => x.MFFT).ContainsDistance(mesh.MFFT))
                        {
                            meshPart.NT = mesh.FXFT;
                        }
                    }
                }
            }

            if (P != null)
            {
                foreach (var cColoured in P.XCFT)
                {
                    GZM colouredPart = retVal.FT(cColoured.Item1.CBRT(cColoured.Item2));
                    colouredPart.DG = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets a command used for centre distance editing dialog
        /// </summary>
        [Category("Cylindrical Meshes")]
        [SFL("Centre Distance Editor")]
        [Editor(typeof(PerformCommandEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public FOV NQFT
        {
            // A new FOV is built on every read, and the empty setter discards any assigned value.
            get { return new FOV(() => TKFT(), "Click to Open"); }
            set { }
        }

        public override void FTL()
        {
            if (rootGear != null)
            {
                // MQXT on the root gear's JSFT is true for every rule except UserSpecified.
                rootGear.JSFT.MQXT = ZUFT == AddendumModificationDistributionRule.UserSpecified ? false : true;
            }

            // With UYRT false, XWRT runs with DrawCheck, and the first gear's JSFT and each gear's
            // HRET are re-solved, all before base.FTL(). NTGT must be non-empty on this path.
            if (UYRT == false)
            {
                XWRT(UpdateRequirements.DrawCheck, false);
                NTGT[0].JSFT.ReSolve();
                foreach (var cGear in NTGT)
                {
                    cGear.HRET.ReSolve();
                }
            }

            base.FTL();
            // IOO runs only after the base implementation has finished.
            IOO();
        }

        /// <summary>
        /// Applies TT to mesh P by one of three routes. With no LVRT, or with WVRT set, it goes
        /// directly through P.ICFT and then CWRT. With TLRT, it goes through LVRT.FSO(P, TT).
        /// Otherwise an RZM from PQFT is applied at once after FG when P.PAFT is Left and QG(TT,
        /// false) is true; failing that, it is passed to LVRT.FSO and applied only if that returns
        /// 0.
        /// </summary>
        internal void OQFT(QYU P, double TT)
        {
            if (LVRT == null || WVRT)
            {
                P.ICFT(TT);
                CWRT();
                return;
            }

            if(TLRT)
            {
                LVRT.FSO(P, TT);
                return;
            }

            RZM optimisationData = PQFT(P, TT);
            if (P.PAFT == Hand.Left && optimisationData.QG(TT, false))
            {
                optimisationData.FG();
                VQFT(optimisationData);
                return;
            }

            if (LVRT.FSO(optimisationData) == 0)
            {
                VQFT(optimisationData);
            }
        }

        /// <summary>
        /// For integration with Gears Optimisation. Contains the information needed to set meshes.
        /// </summary>
        public void VQFT(RZM P)
        {
            // KWRT and RWRT(false) bracket the updates as in the search methods, and AWRT runs
            // once after all meshes and gears are set.
            KWRT();
            try
            {
                //first initialise the meshes.
                foreach (UZM a in P.IT)
                {
                    // Explicit casts: null passes through and the entry is skipped below, but a
                    // non-DZU result throws.
                    DZU firstGear = (DZU)DWRT(a.JT.PT);
                    DZU secondGear = (DZU)DWRT(a.QT.PT);


                    if (firstGear != null && secondGear != null)
                    {
                        QYU mesh = firstGear.PYRT(secondGear, a.JT.XT, a.QT.XT);
                        // XCFT is replaced only when HDUT.UD(a.XT) is false and a.OT is non-null;
                        // pairs whose first item from GKFT is null are dropped.
                        if (!mesh.HDUT.UD(a.XT) && a.OT != null)
                        {
                            mesh.XCFT = a.OT.Select(GKFT).Where(x => x.Item1 != null).ToList();
                        }
                    }
                }

                foreach (GZM a in P.AT)
                {
                    // Gear parts are applied after every mesh has been created, so MSFT runs
                    // against the new meshes.
                    DZU gear = (DZU)DWRT(a.PT);
                    if (gear != null)
                        gear.MSFT(a);
                }
                AWRT();
            }
            finally
            {
                RWRT(false);
            }
        }

        /// <summary>
        /// Checks if another transmission has the same geometry as this one. Useful for unit testing.
        /// </summary>
        public bool LQFT(PWU P)
        {
            // For each gear of this set, the gear in P found by GWRT from its HYTT must match
            // through UJUG on INFT for every index from -1 to EBRT-1. Gears that exist only in P
            // are not checked, and meshes are not compared directly.
            if (P == null)
            {
                return false;
            }

            foreach (DZU gear in NTGT)
            {
                DZU gearcomp = P.GWRT(gear.HYTT);
                for (int i = -1; i < gear.EBRT; i++)
                {
                    if (gearcomp.INFT(i).UJUG(gear.INFT(i)) == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public QVG CUV(QYU mesh, SDU WSP, bool liveUpdate, bool b)
        {
            // WSP is cast explicitly to WDU, so any other SDU type throws.
            QVG retVal = new QVG(mesh, (WDU)WSP, liveUpdate, b);
            return retVal;
        }


        /// <summary>
        /// Disposes of this cylindrical gear set
        /// </summary>
        public override void OHL()
        {
            // Base disposal runs first. Each of the three sources is then unsubscribed from BEFT
            // and set to null, so repeated calls skip them.
            base.OHL();
            if(QMUT != null)
            {
                QMUT.Changed -= BEFT;
                QMUT = null;
            }
            if (YEFT != null)
            {
                YEFT.Changed -= BEFT;
                YEFT = null;
            }
            if (WLUT != null)
            {
                WLUT.Changed -= BEFT;
                WLUT = null;
            }
        }

        public void JDTT(XElement P, XElement TT)
        {
            // Values are read from TT's Geometry child, or from TT itself when there is none; P is
            // not read.
            XElement geometry = TT.Element("Geometry") ?? TT;

            // The explicit double conversion of XElement throws when the element is missing, so
            // NormalModule, PressureAngle and HelixAngle are all required.
            double normalModule = (double)geometry.Element("NormalModule");
            double pressureAngle = (double)geometry.Element("PressureAngle");
            UBO = normalModule;
            JBO = pressureAngle;

            this.MBO = (double)geometry.Element("HelixAngle");
            // A missing Hand element casts to null and ToLowerInvariant then throws. Any value
            // other than left becomes Right, and the result goes to the first gear's CLFT.
            string hand = ((string)geometry.Element("Hand")).ToLowerInvariant();
            NTGT[0].CLFT = hand == "left" ? Hand.Left : Hand.Right;
        }

        public void WQFT(XElement P)
        {
            // Only the first Element under Components is used, and First() throws if there is
            // none.
            var elements = P.Element("Components").Elements("Element").First();
            XElement geometry = elements.Element("Geometry") ?? elements;
            XElement addendumModification = geometry.Element("AddendumModCoeff");

            // A missing AddendumModCoeff leaves the shift unchanged. An
            // ArgumentOverConstrainsSystemException from the assignment is swallowed, so that
            // value is dropped without notice.
            if (addendumModification != null)
            {
                try
                {
                    NTGT[0].JSFT.WNJT.JOXT = new Overridable<double>((double)addendumModification);
                }
                catch (ArgumentOverConstrainsSystemException)
                {
                }
            }
        }

        public override bool ETL
        {
            get { return true; }
        }
        #region External Databases

        /// <summary>
        /// Gets or sets meta data the FE Model Database, used for TIFF calculation
        /// </summary>
        [SFL("FE Model for TIFF", UVL.DatabaseSettingsDrawing)]
        [Category("LTCA FE Model Databases")]
        public DatabaseWithSelectedItem BQFT
        {
            // Each read builds a new DatabaseWithSelectedItem from NWRT(true) and MXQT; the setter
            // keeps only the selected item, cast to WQU.
            get { return new DatabaseWithSelectedItem(NWRT(true), MXQT); }
            set { MXQT = (WQU)value.SelectedItem; }
        }

        #endregion External Databases

        public override double JTL
        {
            // This and the next three overrides forward to values on CDGT.
            get { return CDGT.EHV; }
        }

        public override double QTL
        {
            get { return CDGT.JHV; }
        }

        public override double KTL
        {
            get { return CDGT.RHV; }
        }

        public override double RTL
        {
            get { return CDGT.OSTT; }
        }

        public KQG ZQFT
        {
            get { return coefficientOfFrictionHandler; }
        }

        public double XSO
        {
            get
            {
                // Uses LVRT's XSO when LVRT is set, otherwise VMFT's YEXT bound on MBO. FQFT uses
                // this as the upper end of its helix range.
                double retVal = LVRT == null ? VMFT.YEXT<PWU>(x => x.MBO) : LVRT.XSO;

                return retVal;
            }
        }

        public double PSO
        {
            get
            {
                // Same choice as XSO, applied to UBO: LVRT.PSO, or else VMFT's YEXT bound.
                double retVal = LVRT == null ? VMFT.YEXT<PWU>(x => x.UBO) : LVRT.PSO;

                return retVal;
            }
        }

        public double ASO
        {
            get
            {
                // Like PSO, but takes LVRT.ASO or VMFT's WEXT bound on UBO.
                double retVal = LVRT == null ? VMFT.WEXT<PWU>(x => x.UBO) : LVRT.ASO;
                return retVal;
            }
        }

        public bool CXCT
        {
            // Reads the backing list directly, so unlike KSV it never creates a default
            // configuration.
            get { return manufacturingConfigurations.Any(); }
        }


        public List<KKD> KSV
        {
            get
            {

                // Reading KSV with an empty list adds a default configuration named Manufacturing
                // Configuration, so this getter changes state.
                if (manufacturingConfigurations.Count == 0)
                {
                    var item = new KKD(this);
                    manufacturingConfigurations.Add(item);
                    item.Name = "Manufacturing Configuration";
                }
                return manufacturingConfigurations;

            }
        }
        [Browsable(false)]
        [CALLEMEX.Utility.Property.ExpandableProperty("Cylindrical Gear Set Manufacturing Configuration", PropertyRestrictions.ReadOnly)]
        public KKD SQFT
        {
            get
            {
                // The first configuration is chosen lazily, which also makes KSV create one when
                // the list is empty.
                if (activeManufacturingConfiguration == null)
                {
                    activeManufacturingConfiguration = KSV[0];
                }
                return activeManufacturingConfiguration;
            }

            set
            {
                // A configuration not yet in KSV is added before it becomes active.
                if (!KSV.Contains(value))
                {
                    KSV.Add(value);
                }
                activeManufacturingConfiguration = value;
            }
        }

        public KKD HRFT(string P = null)
        {
            
            // The name defaults to Manufacturing Configuration when P is null or empty. When
            // configurations already exist, LJV.CU derives the final name from the KSV entries
            // with a space separator. The new configuration is added but not made active.
            KKD configuration = new KKD(this);
            string name = string.IsNullOrEmpty(P) ? "Manufacturing Configuration" : P;

            configuration.Name = CXCT ? LJV.CU(name, KSV, ' ', System.StringComparison.CurrentCulture) : name;
            manufacturingConfigurations.Add(configuration);
            return configuration;
        }

        [SFL("Create New Manufacturing Configuration", HideName = true)]
        [Browsable(false)]
        public QRE TRFT
        {
            get
            {
                // A new JOV wrapping OVM and DKFT is returned on each read.
                return new JOV(OVM, DKFT) { DLQG = "Creating New Manufacturing Configurations" };
            }
        }

        /// <summary>
        /// Each read returns a new FOV that runs UKFT, labelled with
        /// ClearAllToothThicknessSpecificationsText.
        /// </summary>
        [Browsable(false)]
        [SFL("Clear All Tooth Thickness Specifications", HideName = true)]
        public QRE GRFT { get { return new FOV(UKFT, ClearAllToothThicknessSpecificationsText); } }
    }
}
