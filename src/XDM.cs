/*
 * Builds surface sections from the left and right flank points that subclasses supply, then
 * samples them to produce lead and profile modifications and flank difference charts.
 * GetFlankSurfaces groups DXL (left) and UXL (right) points by rounded Z into ZQN curves on first
 * use, and HXL reads those cached sections for most of the sampling methods. Grid counts, rounding
 * decimals and the default definition method come from settings on UWD.LYY. The sampling loops run
 * in parallel, add to shared lists under a lock, advance a TaskProgress bar and throw
 * OperationCanceledException once the task is aborting.
 */
namespace CALLEMEX
{
    using MathUtility;
    using CALLEMEX.MastaAPIUtility;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving;

    public abstract class XDM
    {
        /// <summary>
        /// Set once both flank dictionaries have been built; later calls to GetFlankSurfaces skip
        /// the rebuild and return the cached sections.
        /// </summary>
        private bool surfacesCalculated;

        /// <summary>
        /// Right flank sections built from UXL, keyed by point Z rounded to 10 decimals; each value
        /// is a ZQN curve over that section's points.
        /// </summary>
        private Dictionary<double, ZQN<Vector4D>> rightFlankSurfaces = new Dictionary<double, ZQN<Vector4D>>();

        /// <summary>
        /// Left flank sections built from DXL, keyed the same way as the right flank dictionary.
        /// </summary>
        private Dictionary<double, ZQN<Vector4D>> leftFlankSurfaces = new Dictionary<double, ZQN<Vector4D>>();

        /// <summary>
        /// Left flank point source: it feeds leftFlankSurfaces, the flank-true branch of the
        /// untimed YEJT, and ZVXT, so it can be called more than once per instance.
        /// </summary>
        public abstract List<QZP> DXL();

        public abstract List<QZP> UXL();

        public abstract IEnumerable<QZP> TXL { get; }

        public abstract IEnumerable<QZP> GXL { get; }

        /// <summary>
        /// Roll range at a face width for one flank; the sampled profile methods use it as the
        /// bounds of their inner roll grid.
        /// </summary>
        protected abstract DoubleRange SFL(double faceWidth, bool leftFlank);

        /// <summary>
        /// Gets the surface sections of a flank, keyed by face width position.
        /// </summary>
        /// <param name="leftFlank">True to use the left flank.</param>
        /// <returns></returns>
        private Dictionary<double, ZQN<Vector4D>> GetFlankSurfaces(bool leftFlank)
        {
            // Both flanks are built together on the first call, whichever flank was asked for.
            if (!surfacesCalculated)
            {
                lock (this)
                {
                    var leftPoints = DXL();
                    var rightPoints = UXL();

                    // Rounding Z to 10 decimals merges points that differ only past that digit,
                    // e.g. Z 1.00000000001 and 1.00000000003 both key 1.0. Only groups passing
                    // MZO.P(group, 5) become sections.
                    leftFlankSurfaces = leftPoints.Select(x => new Vector4D(x)).GroupBy(x => Math.Round(x.Z, 10)).Where(x => MZO.P(x, 5)).ToDictionary(x => x.Key, x => new ZQN<Vector4D>(x, true));
                    rightFlankSurfaces = rightPoints.Select(x => new Vector4D(x)).GroupBy(x => Math.Round(x.Z, 10)).Where(x => MZO.P(x, 5)).ToDictionary(x => x.Key, x => new ZQN<Vector4D>(x, true));

                    surfacesCalculated = true;
                }
            }
            // A false flag selects the right flank, matching UXL as the right point source.
            if (!leftFlank)
            {
                return rightFlankSurfaces;
            }
            else
            {
                return leftFlankSurfaces;
            }
        }

        /// <summary>
        /// Gets the surface point at a given face width and roll angle
        /// </summary>
        /// <param name="faceWidth">The face width</param>
        /// <param name="rollAngle">The roll angle</param>
        /// <param name="leftFlank">True to use the left flank</param>
        /// <returns></returns>
        public virtual QZP HXL(double faceWidth, double rollAngle, bool leftFlank)
        {
            // The section is picked by VUV.JT from each key's signed offset to faceWidth. The
            // point on it is picked by section.CT from each point's JZP.YT value minus rollAngle.
            // The result is then converted back to a QZP.
            var section = VUV.JT(GetFlankSurfaces(leftFlank), x => x.Key - faceWidth).Value;
            var pt = section.CT(x => JZP.YT((HOP)x) - rollAngle);

            return new QZP(pt);
        }

        /// <summary>
        /// Gets the lead micro-geometry definition of this surface at the given face width.
        /// </summary>
        /// <returns></returns>
        public WGM VVXT(double faceWidth, KGM gear, bool leftFlank, MicroGeometryDefinitionMethod method)
        {
            // Half of CGM.RT is the working radius. If it lies beyond HWO / 2, it falls back to a
            // quarter of QWO + HWO, the midpoint of QWO / 2 and HWO / 2; e.g. QWO 40 and HWO 60
            // give 25, halfway between 20 and 30.
            var reference = CGM.RT((EYM)gear) / 2;
            if (reference > gear.HWO / 2)
                reference = 0.25 * (((JYM)gear).QWO + gear.HWO);

            var involute = CGM.WD(gear, gear.XNV);
            var basePoint = involute.JI(reference);

            // The pitch shift scales linearly with face width, so it is zero at the centre section
            // (faceWidth 0) and changes sign across the face.
            var transversePitch = CGM.AT((EYM)gear) * faceWidth;
            // The left flank mirrors the involute point's QOA, so one involute serves both flanks.
            var nominalPoint = new QZP(leftFlank ? -basePoint.QOA : basePoint.QOA, basePoint.ROA, faceWidth);

            var nominal = JZP.JT(ref nominalPoint, -transversePitch);
            var actual = HXL(faceWidth, reference, leftFlank);

            // The sign is +1 on the left flank and -1 on the right, and the JZP.UG difference is
            // scaled by the radius; e.g. radius 25 and a difference of 0.001 give 0.025 on the
            // left and -0.025 on the right.
            var deviation = (leftFlank ? 1 : -1) * reference * (JZP.UG(ref actual) - JZP.UG(ref nominal));
            // Only RadialProjectionHelical applies the cosine factor; every other method keeps the
            // unscaled deviation.
            if (method == MicroGeometryDefinitionMethod.RadialProjectionHelical)
            {
                deviation *= Math.Cos(involute.CI(2.0 * reference));
            }
            var returnValue = new WGM(faceWidth, ref nominal, deviation, ref actual);
            return returnValue;
        }

        public IEnumerable<WGM> LVXT(KGM actualGear, bool flank, MicroGeometryDefinitionMethod method, TaskProgress taskProgress)
        {
            object syncRoot = new object();
            List<WGM> measurements = new List<WGM>();
            // At least 100 sections are sampled whatever the setting: a setting of 40 gives 100,
            // and 150 gives 150.
            var sectionCount = Math.Max(UWD.LYY.DKJT, 100);

            DoubleRange faceWidthRange = new DoubleRange(-actualGear.JRV / 2, actualGear.JRV / 2);
            using (var loadingBar = taskProgress.CreateNewTask("Calculating Lead Modifications " + (flank ? "(Left Flank)" : "(Right Flank)"), (sectionCount + 1), true, false, false))
            {
                // Sections are processed in parallel across the face width from -JRV / 2 to JRV /
                // 2. On abort, the exception thrown inside the worker ends the query and reaches
                // the caller, and the bar is still disposed by the using block.
                faceWidthRange.GriddedValues(sectionCount, false).AsParallel().ForAll(normal =>
                {
                    if (taskProgress.IsAborting)
                        throw new OperationCanceledException();

                    var measurement = VVXT(normal, actualGear, flank, method);
                    // List<T> is not safe for concurrent Add, so every worker appends under the
                    // shared lock.
                    lock (syncRoot)
                    {
                        measurements.Add(measurement);
                    }
                    loadingBar.IncrementProgress(1);
                });
            }

            // Parallel workers finish in any order, so results are sorted by UT before they are
            // returned.
            return measurements.OrderBy(x => x.UT).ToList();
        }

        /// <summary>
        /// Uses the raw flank points rather than the cached sections or SFL. Points are grouped by
        /// IOA rounded to 10 decimals, groups passing MZO.P(grp, 5) are kept, and only points whose
        /// plane XEY falls in QWO / 2 to HWO / 2 (tolerance 1e-6) are converted by RLU.KT.
        /// </summary>
        public IEnumerable<YGM> YEJT(KGM actualGear, bool flank, MicroGeometryDefinitionMethod method)
        {
            var measurements = (flank ? DXL() : UXL()).GroupBy(x => Math.Round(x.IOA, 10));
            var retVal = new List<YGM>();
            var rollRange = new DoubleRange(((JYM)actualGear).QWO / 2, actualGear.HWO / 2);

            foreach (var grp in measurements)
            {
                if (MZO.P(grp, 5))
                {
                    var sectionPoints = grp.ToList();
                    foreach (var mmt in sectionPoints)
                    {
                        // A foreach iteration variable is read-only and cannot be passed by ref,
                        // so it is copied into a local first.
                        var pt = mmt;
                        UZP planePoint = JZP.EG(ref pt);
                        if (rollRange.ContainsApproximately(planePoint.XEY, 0.000001))
                            retVal.Add(RLU.KT(ref pt, actualGear, flank, method));
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Samples through HXL instead of the raw points: for each face-width section in parallel,
        /// an inner parallel grid of UKJT steps spans the SFL roll range. The bar advances once per
        /// section, only after its inner loop has finished. The results are not sorted.
        /// </summary>
        public IEnumerable<YGM> YEJT(KGM actualGear, bool flank, MicroGeometryDefinitionMethod method, TaskProgress taskProgress)
        {
            var retVal = new List<YGM>();

            object syncRoot = new object();
            using (var loadingBar = taskProgress.CreateNewTask("Calculating Profile Modifications " + (flank ? "(Left Flank)" : "(Right Flank)"), (UWD.LYY.DKJT + 1), true, false, false))
            {
                var faceWidthRange = new DoubleRange(-actualGear.JRV / 2, actualGear.JRV / 2);
                faceWidthRange.GriddedValues(UWD.LYY.DKJT, false).AsParallel().ForAll(i =>
                {
                    var rollRange = SFL(i, flank);

                    rollRange.GriddedValues(UWD.LYY.UKJT, false).AsParallel().ForAll(j =>
                    {
                        if (taskProgress.IsAborting)
                            throw new OperationCanceledException();

                        var point = HXL(i, j, flank);
                        var modification =
                            RLU.KT(ref point, actualGear, flank, method);
                        lock (syncRoot)
                        {
                            retVal.Add(modification);
                        }
                    });
                    loadingBar.IncrementProgress(1);
                });
            }
            return retVal;
        }

        /// <summary>
        /// Gets the profile modification at the specified face width and roll angle position.
        /// </summary>
        /// <param name="faceWidth">The face width.</param>
        /// <param name="rollAngle">The roll angle.</param>
        /// <param name="givenGear">The gear.</param>
        /// <param name="flank">True if this is the left flank deviation, false if it is right flank.</param>
        /// <returns></returns>
        public YGM WVXT(double faceWidth, double rollAngle, KGM givenGear, bool flank)
        {
            // Unlike YVXT, the definition method is not a parameter; it always comes from the
            // UWD.LYY.FKJT setting.
            var point = HXL(faceWidth, rollAngle, flank);
            return RLU.KT(ref point, givenGear, flank, UWD.LYY.FKJT);
        }

        /// <summary>
        /// Gets the profile modification at the specified face width and roll angle position.
        /// </summary>
        /// <param name="faceWidth">The face width.</param>
        /// <param name="rollAngle">The roll angle.</param>
        /// <param name="givenGear">The gear.</param>
        /// <param name="flank">True if this is the left flank deviation, false if it is right flank.</param>
        /// <param name="method"></param>
        /// <returns></returns>
        public YGM YVXT(double faceWidth, double rollAngle, KGM givenGear, bool flank, MicroGeometryDefinitionMethod method)
        {
            // The reference point lies on the same face-width section at half of CGM.RT, so the
            // modification is taken relative to that radius.
            var point = HXL(faceWidth, rollAngle, flank);
            var referencePoint = HXL(faceWidth, CGM.RT((EYM)givenGear) / 2, flank);
            var modification = YVXT(in point, in referencePoint, givenGear, flank, method);

            return modification;
        }

        /// <summary>
        /// Gets the profile modification at the specified surface point.
        /// </summary>
        /// <param name="point">The surface point.</param>
        /// <param name="referencePoint">The surface point at the reference radius.</param>
        /// <param name="givenGear">The gear.</param>
        /// <param name="flank">True if this is the left flank deviation, false if it is right flank.</param>
        /// <param name="method"></param>
        /// <returns></returns>
        public YGM YVXT(in QZP point, in QZP referencePoint, KGM givenGear, bool flank, MicroGeometryDefinitionMethod method)
        {
            // 1) calculate the point on the nominal gear

            var modification = RLU.XT(point, referencePoint, givenGear, flank, method);

            // 2) correct for the root diameter

            if (CGM.RT((EYM)givenGear) > givenGear.HWO)
            {
                // When CGM.RT exceeds HWO, the modification at the fallback radius (the same
                // quarter-sum used in VVXT) is subtracted. The result is then measured relative to
                // that radius instead. The point's IOA is used as the face width for the lookup.
                var reference = 0.25 * (((JYM)givenGear).QWO + givenGear.HWO);
                var rootPoint = HXL(point.IOA, reference, flank);
                var rootModification = RLU.XT(rootPoint, referencePoint, givenGear, flank, method);

                modification.QT -= rootModification.QT;
            }

            return modification;
        }

        /// <summary>
        /// Gets the profile micro-geometry definition of this surface, relative to the reference radius.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<YGM> WEJT(KGM givenGear, bool flank, MicroGeometryDefinitionMethod method, TaskProgress taskProgress)
        {
            // Works like the sampled YEJT, but each point goes through YVXT. The reference point
            // is computed once per face-width section before the inner loop, so every roll sample
            // in a section shares it.
            var retVal = new List<YGM>();

            object syncRoot = new object();
            using (var loadingBar = taskProgress.CreateNewTask("Calculating Profile Modifications " + (flank ? "(Left Flank)" : "(Right Flank)"), (UWD.LYY.DKJT + 1), true, false, false))
            {
                var faceWidthRange = new DoubleRange(-givenGear.JRV / 2, givenGear.JRV / 2);
                faceWidthRange.GriddedValues(UWD.LYY.DKJT, false).AsParallel().ForAll(i =>
                {
                    var referencePoint = HXL(i, CGM.RT((EYM)givenGear) / 2, flank);

                    var rollRange = SFL(i, flank);

                    rollRange.GriddedValues(UWD.LYY.UKJT, false).AsParallel().ForAll(j =>
                    {
                        if (taskProgress.IsAborting)
                            throw new OperationCanceledException();

                        var point = HXL(i, j, flank);

                        var modification =
                            YVXT(in point, in referencePoint, givenGear, flank, method);

                        lock (syncRoot)
                        {
                            retVal.Add(modification);
                        }
                    });
                    loadingBar.IncrementProgress(1);
                });
            }
            return retVal;
        }

        /// <summary>
        /// Groups points by getZ rounded to KKJT decimals and keeps groups passing MZO.P(z, 4).
        /// Each group is sorted by KWP.RT of X plus KWP.RT of Y, turned into a ZQN curve and
        /// resampled with DT to RKJT points. The resampled points are rebuilt as QZP(getX, getZ,
        /// getY), which puts the grouping value in the second coordinate.
        /// </summary>
        public static FYP BVXT(IEnumerable<QZP> items, Func<QZP, double> getX, Func<QZP, double> getY, Func<QZP, double> getZ)
        {
            var retVal = new FYP();

            var decimals = UWD.LYY.KKJT;

            var zs = items.GroupBy(x => Math.Round(getZ(x), decimals))
                .OrderBy(x => x.Key);

            var reducedCount = UWD.LYY.RKJT;

            List<List<QZP>> sections = new List<List<QZP>>();
            // The curve's flag is true only when the configured reduction method is
            // LinearInterpolation.
            bool powers = UWD.LYY.QKJT == UWD.TransversePlaneReductionMethod.LinearInterpolation;
            // ForAll does not keep the sorted Z order, so the sections are re-sorted below.
            zs.AsParallel().ForAll(z =>
            {
                if (MZO.P(z, 4))
                {
                    var curve = new ZQN<Vector4D>(z.OrderBy(x => KWP.RT(getX(x)) + KWP.RT(getY(x))).Select(x => new Vector4D(x)), powers);

                    var sectionPoints = curve.DT(reducedCount).Select(x => ((VectorND)x).WOIT()).Select(x =>
                        new QZP(getX(x), getZ(x), getY(x))).OrderBy(x => KWP.RT(x.QOA) + KWP.RT(x.IOA)).ToList();

                    lock (sections)
                    {
                        sections.Add(sectionPoints);
                    }
                }
            });
            // After the rebuild, each section's ROA holds its grouping value, so sorting on the
            // first point's ROA restores ascending Z order before the sections are added to
            // retVal.
            var orderedSections = sections.OrderBy(x => x[0].ROA);

            foreach (var dataSel in orderedSections)
            {
                retVal.KT(dataSel);
            }


            return retVal;
        }

        public FYP ZVXT()
        {
            // Left flank points grouped by IOA, the coordinate that HXL treats as face width.
            return BVXT(DXL(), x => x.QOA, x => x.ROA, x => x.IOA);
        }

        public FYP SVXT()
        {
            // Same as ZVXT, but uses the right flank points from UXL.
            return BVXT(UXL(), x => x.QOA, x => x.ROA, x => x.IOA);
        }

        /// <summary>
        /// Fills a face-width by roll grid over QWO / 2 to HWO / 2. One flank is sampled at each
        /// grid point, and the other is sampled at the MT and KT of that result, so both values
        /// refer to the same position. Each entry stores the difference of their QT values between
        /// its MT and KT coordinates.
        /// </summary>
        public List<QZP> HLXT(KGM gear, XDM otherFlank, TaskProgress taskProgress, bool leftFlank)
        {
            object syncRoot = new object();
            var retVal = new List<QZP>();

            DoubleRange faceWidthRange = new DoubleRange(-gear.JRV / 2, gear.JRV / 2);
            var rollRange = new DoubleRange(((JYM)gear).QWO / 2, gear.HWO / 2);
            using (var loadingBar = taskProgress.CreateNewTask("Calculating Flank Difference Chart (" + (leftFlank ? "Left" : "Right") + " Flank)", UWD.LYY.DKJT, true, false, false))
            {
                faceWidthRange.GriddedValues(UWD.LYY.DKJT, false).AsParallel().ForAll(normal =>
                {
                    // Only the face-width loop is parallel; the roll values inside each section
                    // are processed in order.
                    foreach (var i in rollRange.GriddedValues(UWD.LYY.UKJT, false))
                    {
                        YGM thisModification, otherModification;
                        // When this instance is a UGM, otherFlank is sampled first and sets the
                        // position; otherwise this instance leads. The difference is always this
                        // minus other.
                        if (this is UGM)
                        {
                            otherModification = otherFlank.WVXT(normal, i, gear, leftFlank);
                            thisModification = this.WVXT(otherModification.MT, otherModification.KT, gear, leftFlank);

                        }
                        else
                        {
                            thisModification = this.WVXT(normal, i, gear, leftFlank);
                            otherModification = otherFlank.WVXT(thisModification.MT, thisModification.KT, gear, leftFlank);
                        }

                        lock (syncRoot)
                        {
                            retVal.Add(new QZP(thisModification.MT, thisModification.QT - otherModification.QT, thisModification.KT));
                        }
                    }

                    loadingBar.IncrementProgress(1);
                });
            }

            return retVal;
        }

        /// <summary>
        /// Chart for one face width only: the roll grid runs in parallel and each entry pairs KT
        /// with the QT difference, using the same leading-flank rule as the grid version.
        /// </summary>
        public List<UZP> HLXT(KGM gear, XDM otherFlank, double normal, TaskProgress taskProgress, bool leftFlank)
        {
            object syncRoot = new object();
            var retVal = new List<UZP>();

            var rollRange = new DoubleRange(((JYM)gear).QWO / 2, gear.HWO / 2);

            using (var loadingBar = taskProgress.CreateNewTask("Calculating Flank Difference Chart (" + (leftFlank ? "Left" : "Right") + " Flank)", UWD.LYY.UKJT + 1, true, false, false))
            {
                rollRange.GriddedValues(UWD.LYY.UKJT, false).AsParallel().ForAll(i =>
                {
                    YGM thisModification, otherModification;
                    if (this is UGM)
                    {
                        otherModification = otherFlank.WVXT(normal, i, gear, leftFlank);
                        thisModification = this.WVXT(otherModification.MT, otherModification.KT, gear, leftFlank);

                    }
                    else
                    {
                        thisModification = this.WVXT(normal, i, gear, leftFlank);
                        otherModification = otherFlank.WVXT(thisModification.MT, thisModification.KT, gear, leftFlank);
                    }

                    lock (syncRoot)
                    {
                        retVal.Add(new UZP(thisModification.KT, thisModification.QT - otherModification.QT));
                    }


                    loadingBar.IncrementProgress(1);
                });
            }

            // Entries are added in whatever order the workers finish, so they are sorted by QOA
            // before returning.
            return retVal.OrderBy(x => x.QOA).ToList();
        }
    }
}
