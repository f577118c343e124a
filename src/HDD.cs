/*
 * Runs a tooth contact analysis for a conical gear pair. A 21 by 21 grid of potential contact
 * points on the wheel gets a roll angle each from root searches. The grid moved by those angles
 * forms an action surface and a roll-angle surface, and curves of equal roll angle on that surface
 * become contact lines. Each line is trimmed to both flank boundaries, its start of contact is
 * found where the flank separation crosses zero, and it is sampled into a result holding pinion,
 * wheel and conjugate points. Derived grids, surfaces and matrices are stored under string keys
 * through JT and computed only when JT.FT finds nothing, so the first reader of a property builds
 * everything it depends on. NG must run before contact lines are built, because it may search new
 * NT and OT values, which LG and WG return and every transform uses; each trial of that search
 * reruns the NJ/OJ search for the mean contact point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using OpenTK.Graphics.OpenGL;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Ease Off Based TCA ")]
    public sealed class HDD : UGD
    {
        /// <summary>
        /// Set at the end of XG and checked by FG, so the full analysis runs once per instance
        /// unless XG throws before reaching the end.
        /// </summary>
        private bool tcaDone;
        /// <summary>
        /// Assigned together with wheelParameterMap and only when the constructor's hull is
        /// non-null with WUGT true; while it stays null, BM returns zero and flank separations
        /// carry no hull offset.
        /// </summary>
        private readonly TOU wheelConvexHull;
        private readonly OBM wheelParameterMap;
        /// <summary>
        /// Written by SearchMeanContactPoint and then stored under its key by VG; holds the LU and
        /// WU of the HD point at the optimised NJ and OJ.
        /// </summary>
        private UZP meanContactPoint;
        /// <summary>
        /// Backing value for NJ; the mean contact point optimiser writes it through the NJ lambda
        /// and VG resets it to the middle of HD.LZO.ED before each search.
        /// </summary>
        private double currentWheelU;
        private double currentWheelV;
        /// <summary>
        /// Rows and columns are both 21, so the grids are square, the middle index is (21 - 1) / 2
        /// = 10, and ZM can use one last index for both dimensions.
        /// </summary>
        private readonly int gridColumns = 21;
        private readonly int gridRows = 21;
        /// <summary>
        /// Guards the shared results list in ContactGrids, whose loop body runs in parallel and
        /// would otherwise call List.Add from several threads at once.
        /// </summary>
        private readonly XYO resultLock = new XYO();
        /// <summary>
        /// ContactPointCount is 2 * halfPointCount + 1, so the default of 15 gives 31 points per
        /// contact line; exposed for reading and writing through HJ.
        /// </summary>
        private int halfPointCount = 15;

        public HDD(Gears.GearDesigns.Conical.ActiveConicalFlank flank, WIU mesh, UJG pinionData, UJG wheelData, PPU settings, double rollAngle, double wheelU, double wheelV, TOU convexHull, OBM parameterMap) : base(flank, mesh, pinionData, wheelData, settings)
        {
            // The three values go into inherited members; NG later skips the settings search when
            // IT and PT are both zero, and HQ scales them by the spreads of the wheel parameter
            // ranges to form the target mean point.
            QD = rollAngle;
            IT = wheelU;
            PT = wheelV;
            // The map is only useful together with the hull, so both are kept or both stay null.
            if (!(convexHull is null) && convexHull.WUGT)
            {
                wheelConvexHull = convexHull;
                wheelParameterMap = parameterMap;
            }
        }

        public override void FG()
        {
            // XG sets tcaDone only after all its steps finish, so a call that throws part way
            // leaves the next FG to run the analysis again.
            if (!tcaDone) { XG(); }
        }

        public FYP VU(bool conjugate)
        {
            // The key carries conjugate.ToString(), so the two variants of the surface are stored
            // separately and reading one never returns the other.
            string key = "EaseOffIrregularSurface" + conjugate.ToString();
            if (!JT.FT<FYP>(key, out FYP surface))
            {
                var result = new FYP();
                List<ContactLine> curves = ClippedContactLines;
                // Reading RM here builds the conjugate surface before the parallel loop, whose
                // FlankSeparation calls all read RM.
                GDE conjugateSurface = RM; // cache
                // One slot per contact line lets parallel workers write without a lock and keeps
                // the output in contact line order, whatever order the workers finish in.
                var points = new List<QZP>[curves.Count];
                OHV.GT.MT(0, points.Length, i =>
                {
                    // Null or degenerate lines leave a null slot, which the loop below skips
                    // instead of passing to KT.
                    if (curves[i] == null || ZGE.HRGT(curves[i].Curve, null)) { points[i] = null; return; }
                    var linePoints = new List<QZP>();
                    // Each line is sampled at ZIIT(20); every sample is mapped with JZP.KG, turned
                    // into a (u, v) pair on the wheel by DD.GAGT.ZZO, and given a third
                    // coordinate.
                    foreach (QZP sample in curves[i].Curve.ZIIT(20))
                    {
                        RNU wheel = DD.GAGT;
                        QZP meshPoint = JZP.KG(sample);
                        UZP uv = wheel.ZZO(meshPoint);
                        double roll;
                        // The third coordinate is the pinion to conjugate separation for the
                        // actual flank and zero for the conjugate flank, so the conjugate chart
                        // comes out flat.
                        if (!conjugate) { roll = FlankSeparation(JZP.KG(sample)); } else { roll = 0; }
                        linePoints.Add(new QZP(uv.QOA, uv.ROA, roll));
                    }
                    points[i] = linePoints;
                });

                // Lines are added in the order of the slots, not the order the workers finished
                // in.
                foreach (List<QZP> linePoints in points)
                {
                    if (linePoints != null) { result.KT(linePoints); }
                }
                JT.set_CT(key, surface = result);
            }
            return surface;
        }

        /// <summary>
        ///     Normals of the real pinion flank grid, transformed to the wheel mesh cs with zero rotation.
        /// </summary>
        public EZP[,] LU
        {
            get
            {
                string key = "PinionRealFlankGridNormalInWheelMeshCS";
                if (!JT.FT<EZP[,]>(key, out EZP[,] normals))
                {
                    // Same composition as HE, AD(LG) followed by OD(0, WG); LG and WG read NT and
                    // OT, so these normals depend on the settings NG has chosen.
                    BBP transform = BBP.SOIT(AD(LG), OD(0, WG));
                    KNM[,] rtnMatrix = YU;
                    // Maps each normal EM of the YU grid through the matrix, keeping the [row,
                    // column] layout.
                    JT.set_CT(key, normals = VUV.AD<KNM, EZP>(rtnMatrix, point => EZP.SOIT(transform, point.EM)));
                }
                return normals;
            }
        }

        /// <summary>
        ///     Points of the real pinion flank grid, transformed to the wheel mesh cs with zero rotation.
        /// </summary>
        public QZP[,] WU
        {
            get
            {
                string key = "PinionRealFlankGridInPinionMeshCS";
                if (!JT.FT<QZP[,]>(key, out QZP[,] points))
                {
                    // Uses the same matrix as LU, applied to the grid positions UM instead of the
                    // normals; HM and AG's blue grid read these points.
                    BBP transform = BBP.SOIT(AD(LG), OD(0, WG));
                    KNM[,] rtnMatrix = YU;
                    JT.set_CT(key, points = VUV.AD<KNM, QZP>(rtnMatrix, point => QZP.SOIT(transform, point.UM)));
                }
                return points;
            }
        }

        /// <summary>
        ///     grid points of real pinion flank in pinion local cs
        /// </summary>
        public KNM[,] YU
        {
            get
            {
                string key = "PinionRealFlankGridInPinionLocalCS";
                if (!JT.FT<KNM[,]>(key, out KNM[,] grid))
                {
                    // The pinion grid is taken from ZG at gridRows by gridColumns, 21 by 21.
                    KNM[,] gridPoints = ZG.MSO(gridRows, gridColumns);
                    JT.set_CT(key, grid = gridPoints);
                }
                return grid;
            }
        }

        /// <summary>
        ///     mat to go from wheel mesh to wheel local cs with zero rotation
        /// </summary>
        public BBP BU
        {
            get
            {
                string key = "TransformMatrixFromWheelMeshToWheelLocalZeroRotation";
                if (!JT.FT<BBP>(key, out BBP matrix))
                {
                    // YD evaluated at roll angle zero; ZU and SU use this one matrix for every
                    // wheel grid point.
                    BBP transform = YD(0);
                    JT.set_CT(key, matrix = transform);
                }
                return matrix;
            }
        }

        /// <summary>
        ///     Normals of the wheel potential contact grid in wheel mesh cs
        /// </summary>
        public EZP[,] ZU
        {
            get
            {
                string key = "WheelRealFlankGridNormalInWheelMeshCS";
                if (!JT.FT<EZP[,]>(key, out EZP[,] normals))
                {
                    BBP transform = BU;
                    // Transforms the normals of the TM grid with BU, keeping the [row, column]
                    // layout; AG draws the first of them as a short marker.
                    EZP[,] transformed = VUV.AD<KNM, EZP>(TM, point => EZP.SOIT(transform, point.EM));
                    JT.set_CT(key, normals = transformed);
                }
                return normals;
            }
        }

        /// <summary>
        ///     Points of the wheel potential contact grid in wheel mesh cs
        /// </summary>
        public QZP[,] SU
        {
            get
            {
                string key = "WheelRealFlankGridInWheelMeshCS";
                if (!JT.FT<QZP[,]>(key, out QZP[,] points))
                {
                    BBP transform = BU;
                    // Same BU transform as ZU, applied to the positions UM of the TM grid.
                    QZP[,] transformed = VUV.AD<KNM, QZP>(TM, point => QZP.SOIT(transform, point.UM));
                    JT.set_CT(key, points = transformed);
                }
                return points;
            }
        }

        /// <summary>
        ///     nurbs surface of the pinion flank in wheel mesh cs
        /// </summary>
        public GDE HM
        {
            get
            {
                string key = "PinionNurbsSurfaceInWheelMeshCS";
                if (!JT.FT<GDE>(key, out GDE surface))
                {
                    // Interpolates the WU points with the EqualSpan parameter method and takes
                    // SBTT as the surface.
                    var interpolator = new CDE(WU, NurbsInterpolatorParameterMethod.EqualSpan);
                    GDE interpolated = interpolator.SBTT;
                    JT.set_CT(key, surface = interpolated);
                }
                return surface;
            }
        }

        /// <summary>
        ///     potential contact grid on wheel
        /// </summary>
        public KNM[,] TM
        {
            get
            {
                string key = "WheelPotentialContactGrid";
                if (!JT.FT<KNM[,]>(key, out KNM[,] grid))
                {
                    // Taken from HD with both dimensions 21; TM is the starting grid for QM, VM,
                    // JM, ZM, ZU and SU.
                    KNM[,] gridPoints = HD.MSO(gridColumns, gridRows);
                    JT.set_CT(key, grid = gridPoints);
                }
                return grid;
            }
        }

        /// <summary>
        /// Residual for MeshRotationAngle: args[0] must be the KNM potential point. Its position
        /// and normal are moved by YD(rollAngle), combined with the pinion offset, DD.LBZ, BD and
        /// EZP.AYDG(ZD) through EZP.SOIT, and projected on the moved normal with JZP.NT. The roll
        /// angle where this sum is zero is taken as the one that brings the point into mesh.
        /// </summary>
        private double RollAngleError(double rollAngle, params object[] args)
        {
            var potential = (KNM)args[0];
            BBP meshMatrix = YD(rollAngle);
            EZP normal = EZP.SOIT(meshMatrix, potential.EM);
            QZP meshPoint = QZP.SOIT(meshMatrix, potential.UM);
            // Offset along the negative third axis by JD + LG, so a change of LG moves the
            // residual and with it every roll angle.
            var pinionOffset = new EZP(0, 0, -(JD + LG));
            double ratio = DD.LBZ;
            EZP origin = BD;
            EZP origin2 = EZP.AYDG(ZD);

            double centralPart = ratio * JZP.NT(EZP.SOIT(pinionOffset, origin), normal);
            double addPart = JZP.NT(EZP.SOIT(ratio, EZP.SOIT(origin, new EZP(meshPoint))), normal) -
                             JZP.NT(EZP.SOIT(origin2, new EZP(meshPoint)), normal);

            return centralPart + addPart;
        }

        /// <summary>
        ///     roll angle of a potential contact point
        /// </summary>
        private double WheelRollAngle(KNM gridPoint)
        {
            // Forwards to RotatedRollAngle; QM, ZM and ContactSeparation all go through this one
            // entry point.
            var value = RotatedRollAngle(gridPoint);
            return value;
        }

        /// <summary>
        /// Finds the mesh rotation first, turns the point and its normal back about ZD by that
        /// rotation, then builds the three components vn, vw and vt from them, the angle ED,
        /// TD.QPRT and JD + LG. RRG.UT turns these into a value whose absolute size is signed and
        /// added to the rotation before XBP.XU is applied.
        /// </summary>
        private double RotatedRollAngle(KNM potential)
        {
            double ratio = DD.LBZ;
            double rotation = MeshRotationAngle(potential);
            QZP point = JZP.ET(potential.UM, ZD, -rotation);
            EZP normal = potential.EM.SYDG(ZD, -rotation);
            EZP cross = EZP.SOIT(QZP.HVIT(point, QZP.KOA), normal);
            double sin = Math.Sin(ED);
            double cos = Math.Cos(ED);
            double normalPart = sin * TD.QPRT * normal.ROA;
            double widthPart = sin * TD.QPRT * normal.IOA;
            double vn = cross.IOA * sin + (JD + LG) * normal.IOA * cos + normalPart;
            double vw = cross.ROA * sin + (JD + LG) * normal.ROA * cos - widthPart;
            double vt = (1 / ratio + cos) * cross.QOA - (JD + LG) * normal.QOA * sin;

            double curvature = RRG.UT(vn, vw, vt, true);
            // The sign is -1 for a Drive flank with MD.YSRT right-handed or a Coast flank
            // left-handed, and +1 otherwise; for example Drive with a left hand gives +1.
            int sign = GD == Gears.GearDesigns.Conical.ActiveConicalFlank.Drive && MD.YSRT == Gears.Hand.Right ||
                       GD == Gears.GearDesigns.Conical.ActiveConicalFlank.Coast && MD.YSRT == Gears.Hand.Left
                ? -1
                : 1;

            return XBP.XU(sign * Math.Abs(curvature) + rotation);
        }

        /// <summary>
        ///     mesh rotation in rad that brings the potential contact point into the mesh.
        /// </summary>
        private double MeshRotationAngle(KNM potential)
        {
            // The root is searched over -π to π with both tolerances at 1e-10, and the potential
            // point goes to RollAngleError through the args array.
            var range = MathUtility.DoubleRange.CreateRangeExplicit(-Math.PI, Math.PI);
            var solver = new YRN(RollAngleError, range, 1e-10, 1e-10, new object[] { potential });
            return solver.FU();
        }

        /// <summary>
        ///     wheel roll angle surface in pinion local cs
        /// </summary>
        public GDE JM
        {
            get
            {
                string key = "WheelRollAngleSurfaceInPinionLocalCS";
                if (!JT.FT<GDE>(key, out GDE surface))
                {
                    // Each point holds the pinion local first coordinate, JZP.BT of the local
                    // point and the roll angle; the later root searches compare target roll angles
                    // with UM.IOA of points on this surface.
                    var points = new QZP[gridRows, gridColumns];
                    KNM[,] grid = TM;
                    double[,] rollAngles = QM;
                    // Rows run in parallel; each worker writes only its own row of points, so no
                    // lock is needed.
                    OHV.GT.MT(0, gridRows, row =>
                    {
                        for (var column = 0; column != gridColumns; column++)
                        {
                            double roll = rollAngles[row, column];
                            // The wheel grid point is first moved by its own roll angle, then
                            // taken to the pinion local system by GE at zero rotation.
                            QZP meshPoint = QZP.SOIT(YD(roll), grid[row, column].UM);
                            QZP localPoint = QZP.SOIT(GE, meshPoint);
                            points[row, column] = new QZP(localPoint.QOA, JZP.BT(localPoint), roll);
                        }
                    });
                    JT.set_CT(key, surface = new CDE(points).SBTT);
                }
                return surface;
            }
        }

        public double[,] QM
        {
            get
            {
                string key = "WheelRollAngleSurface";
                if (!JT.FT<double[,]>(key, out double[,] rollAngles))
                {
                    // One root search per grid point, 441 in all, so the first read of QM is
                    // costly; later reads return the stored array.
                    var angles = new double[gridRows, gridColumns];
                    KNM[,] grid = TM;
                    // Rows run in parallel and each worker writes only its own row of angles.
                    OHV.GT.MT(0, gridRows, row =>
                    {
                        for (var column = 0; column != gridColumns; column++)
                        {
                            angles[row, column] = WheelRollAngle(grid[row, column]);
                        }
                    });
                    JT.set_CT(key, rollAngles = angles);
                }
                return rollAngles;
            }
        }

        public GDE RM
        {
            get
            {
                string key = "ConjugateOfRealWheelSurfaceInPinionLocalCSRotatedToRealPinionSurfaceNurb";
                if (!JT.FT<GDE>(key, out GDE surface))
                {
                    // Interpolates the rotated conjugate points of KM; FlankSeparation measures
                    // the pinion flank against this surface.
                    QZP[,] points = KM;
                    GDE interpolated = new CDE(points).SBTT;
                    JT.set_CT(key, surface = interpolated);
                }
                return surface;
            }
        }

        /// <summary>
        ///     conjugate surface points rotated onto the real pinion surface
        /// </summary>
        public QZP[,] KM
        {
            get
            {
                string key = "ConjugateOfRealWheelSurfaceInPinionLCSRotatedToRealPinionSurface";
                if (!JT.FT<QZP[,]>(key, out QZP[,] points))
                {
                    QZP[,] conjugate = AM;
                    // Middle of the grid, index [10, 10] for the 21 by 21 grid.
                    QZP middle = conjugate[(gridRows - 1) / 2, (gridColumns - 1) / 2];
                    QZP onFlank = ZG.BZO(middle, false).UM;
                    // The angle difference, by JZP.TG, between the middle conjugate point and its
                    // ZG.BZO match is applied as one rotation to every point, so the whole grid
                    // turns rigidly.
                    double rotation = JZP.TG(middle) - JZP.TG(onFlank);
                    QZP[,] rotated = VUV.AD<QZP, QZP>(conjugate, point => JZP.CT(point, rotation));
                    JT.set_CT(key, points = rotated);
                }
                return points;
            }
        }

        public QZP[,] CM
        {
            get
            {
                string key = "ConjugateOfRealWheelSurfaceInWheelMeshCSRotatedToRealPinionSurface";
                if (!JT.FT<QZP[,]>(key, out QZP[,] points))
                {
                    // Applies HE to the rotated KM points, so CM and FM differ only by the
                    // rotation KM adds.
                    QZP[,] transformed = VUV.AD<QZP, QZP>(KM, ToWheelMeshRotated);
                    JT.set_CT(key, points = transformed);
                }
                return points;
            }
        }

        public QZP[,] FM
        {
            get
            {
                string key = "ConjugateOfRealWheelSurfaceInWheelMeshCS";
                if (!JT.FT<QZP[,]>(key, out QZP[,] points))
                {
                    // Same HE transform as CM, applied to the unrotated AM points.
                    QZP[,] transformed = VUV.AD<QZP, QZP>(AM, ToWheelMesh);
                    JT.set_CT(key, points = transformed);
                }
                return points;
            }
        }

        public QZP[,] AM
        {
            get
            {
                string key = "ConjugateOfRealWheelSurfaceInPinionLCS";
                if (!JT.FT<QZP[,]>(key, out QZP[,] points))
                {
                    var conjugate = new QZP[gridRows, gridColumns];
                    // Runs in sequence; QM and VM are read inside the loop, so their stored arrays
                    // are looked up again for each point.
                    for (var row = 0; row != gridRows; row++)
                    {
                        for (var column = 0; column != gridColumns; column++)
                        {
                            // The wheel roll angle is scaled by DD.LBZ before it drives VD; with a
                            // roll angle of zero the matrix equals the GE composition VD(0, WG)
                            // and PD(LG).
                            double roll = QM[row, column] * DD.LBZ;
                            QZP actionPoint = VM[row, column];
                            // Moves each action point into the pinion system at the pinion
                            // rotation belonging to that point's own roll angle.
                            conjugate[row, column] = QZP.SOIT(BBP.SOIT(VD(roll, WG), PD(LG)), actionPoint);
                        }
                    }
                    JT.set_CT(key, points = conjugate);
                }
                return points;
            }
        }

        public GDE IM
        {
            get
            {
                string key = "ActionSurfaceNurbInWheelLocalCS";
                if (!JT.FT<GDE>(key, out GDE surface))
                {
                    // Takes the action surface points to the wheel local system with WD(0) before
                    // interpolating; EE searches this surface.
                    QZP[,] points = VUV.AD<QZP, QZP>(VM, ToWheelLocal);
                    GDE interpolated = new CDE(points).SBTT;
                    JT.set_CT(key, surface = interpolated);
                }
                return surface;
            }
        }

        public GDE PM
        {
            get
            {
                string key = "ActionSurfaceNurbInPinionLocalCS";
                if (!JT.FT<GDE>(key, out GDE surface))
                {
                    // Takes the action surface points to the pinion local system with GE before
                    // interpolating; JE searches this surface.
                    QZP[,] points = VUV.AD<QZP, QZP>(VM, ToPinionLocal);
                    GDE interpolated = new CDE(points).SBTT;
                    JT.set_CT(key, surface = interpolated);
                }
                return surface;
            }
        }

        public GDE NM
        {
            get
            {
                string key = "ActionSurfaceNurbInWheelMeshCS";
                if (!JT.FT<GDE>(key, out GDE surface))
                {
                    // Interpolates the action surface points as they are, in the wheel mesh
                    // system; OM searches this surface.
                    GDE interpolated = new CDE(VM).SBTT;
                    JT.set_CT(key, surface = interpolated);
                }
                return surface;
            }
        }

        /// <summary>
        ///     point of the action surface closest to the mean point of the flank.
        /// </summary>
        public KNM OM()
        {
            // Builds the query point from MD.CQCT.CACT as first coordinate and DD.QIGT.VJL as
            // second, with zero as third, and returns the surface point BZO finds for it.
            var actionSurface = NM;  // cache

            var v = DD.QIGT.VJL;
            var u = MD.CQCT.CACT;
            var potQzp = new QZP(u, v, 0);

            var rtn = actionSurface.BZO(potQzp, false);
            return rtn;
        }

        /// <summary>
        ///     action surface points in wheel mesh cs.
        /// </summary>
        public QZP[,] VM
        {
            get
            {
                string key = "ActionSurfaceInWheelMeshCS";
                if (!JT.FT<QZP[,]>(key, out QZP[,] points))
                {
                    // Each grid point is moved by YD at its own roll angle from QM; rows run in
                    // parallel and each worker writes only its own row.
                    var actionPoints = new QZP[gridRows, gridColumns];
                    double[,] rollAngles = QM;
                    OHV.GT.MT(0, gridRows, row =>
                    {
                        for (var column = 0; column != gridColumns; column++)
                        {
                            KNM gridPoint = TM[row, column];
                            double roll = rollAngles[row, column];
                            actionPoints[row, column] = QZP.SOIT(YD(roll), gridPoint.UM);
                        }
                    });
                    JT.set_CT(key, points = actionPoints);
                }
                return points;
            }
        }

        public double BM(in QZP P)
        {
            // Without a hull there is no offset, so FlankSeparation reduces to the plain normal
            // distance.
            if (wheelConvexHull is null)
            {
                return 0;
            }

            // The point goes through JZP.RG and the parameter map's IK to a (u, v) pair, which is
            // then passed through the unit square path's XK with tolerance 1e-05 before the hull's
            // NOY is evaluated.
            UZP checkPoint = wheelParameterMap.IK(JZP.RG(P));
            var uvPath = new OBM(new List<UZP>
            {
                new UZP(0, 0),
                new UZP(1, 0),
                new UZP(1, 1),
                new UZP(0, 1)
            });
            checkPoint = uvPath.XK(checkPoint, 1e-05);

            return wheelConvexHull.NOY(checkPoint.QOA, checkPoint.ROA);
        }

        public MathUtility.DoubleRange ZM
        {
            get
            {
                string key = "WheelRollAngleRange";
                if (!JT.FT<MathUtility.DoubleRange>(key, out MathUtility.DoubleRange range))
                {
                    // Only the four corner grid points are evaluated, and KWP.MT turns their roll
                    // angles into the range; the grid is square, so one last index serves both
                    // dimensions.
                    KNM[,] grid = TM;
                    int last = grid.GetLength(1) - 1;
                    var angles = new List<double>
                    {
                        WheelRollAngle(grid[0, 0]),
                        WheelRollAngle(grid[0, last]),
                        WheelRollAngle(grid[last, 0]),
                        WheelRollAngle(grid[last, last])
                    };
                    JT.set_CT(key, range = KWP.MT(angles));
                }
                return range;
            }
        }

        /// <summary>
        ///     returns the mat to convert pinion local cs to wheel mesh cs with zero rotation and the entered face width.
        /// </summary>
        public BBP HE
        {
            get
            {
                string key = "TransformMatrixFromPinionLocalToWheelMeshZeroRotation";
                if (!JT.FT<BBP>(key, out BBP matrix))
                {
                    // AD(LG) followed by OD(0, WG); CM, FM, LU and WU use this composition.
                    BBP transform = BBP.SOIT(AD(LG), OD(0, WG));
                    JT.set_CT(key, matrix = transform);
                }
                return matrix;
            }
        }

        /// <summary>
        ///     returns the mat to convert wheel mesh cs to pinion local cs with zero rotation and the entered face width.
        /// </summary>
        public BBP GE
        {
            get
            {
                string key = "TransformMatrixFromWheelMeshToPinionLocalZeroRotation";
                if (!JT.FT<BBP>(key, out BBP matrix))
                {
                    // VD(0, WG) followed by PD(LG); AM uses the same pair with a nonzero rotation
                    // for each point.
                    BBP transform = BBP.SOIT(VD(0, WG), PD(LG));
                    JT.set_CT(key, matrix = transform);
                }
                return matrix;
            }
        }

        /// <summary>
        ///     returns the mat to convert pinion local cs to wheel local cs with zero rotation and the entered face width.
        /// </summary>
        public BBP UE
        {
            get
            {
                string key = "TransformMatrixFromPinionLocalToWheelLocalZeroRotation";
                if (!JT.FT<BBP>(key, out BBP matrix))
                {
                    // WD(0), AD(LG) and OD(0, WG) combined in that order; EE and JE use this
                    // matrix to move between the two flanks.
                    BBP transform = BBP.SOIT(BBP.SOIT(WD(0), AD(LG)), OD(0, WG));
                    JT.set_CT(key, matrix = transform);
                }
                return matrix;
            }
        }

        /// <summary>
        ///     input is a wheel mesh cs potential, output is the matching point on the pinion flank
        /// </summary>
        public KNM EE(KNM potential)
        {
            // Reading IM first builds the action surface before the search.
            var actionSurface = IM; //cache
            QZP wheelMeshPot = potential.UM;

            // XNIT on the action surface may find nothing for the point, in which case EE returns
            // null.
            var localWheelPot = actionSurface.XNIT(wheelMeshPot, false);
            if (localWheelPot is null) { return null; }
            // The point on the action surface is mapped with UE.UEUG(), and ZG.BZO then finds the
            // pinion flank point.
            QZP pinionLocalPot = QZP.SOIT(UE.UEUG(), localWheelPot.UM);
            return ZG.BZO(pinionLocalPot, false);
        }

        /// <summary>
        ///     input is a wheel mesh cs potential, output is the matching point on the wheel flank
        /// </summary>
        public KNM JE(in QZP P)
        {
            // Searches the pinion local action surface PM; when XNIT finds nothing, null goes back
            // to callers, which treat it as off the flank.
            var actionPoint = PM.XNIT(P, false);
            if (actionPoint is null)
            {
                return null;
            }

            // The action point is taken through UE, and HD.BZO finds the wheel flank point for it.
            QZP rtn = QZP.SOIT(UE, actionPoint.UM);
            return HD.BZO(rtn, false);
        }

        private List<ContactLine> ClippedContactLines
        {
            get
            {
                string key = "ClippedContactLinesCurvesInPinionProjectionPlane";
                if (!JT.FT<List<ContactLine>>(key, out List<ContactLine> lines))
                {
                    // Covers the whole roll angle range in RollAngleStepCount steps, unlike OE,
                    // which steps out from a given angle.
                    List<ContactLine> contactLines = ContactLinesForRollAngles(RollAngles);
                    JT.set_CT(key, lines = contactLines);
                }
                return lines;
            }
        }

        /// <summary>
        ///     generates one contact line for each roll angle.
        /// </summary>
        private List<ContactLine> ContactLinesForRollAngles(List<double> rollAngles)
        {
            var lines = new List<ContactLine>();

            // Reading JM, OU and NU here builds them before the parallel loop, so the workers in
            // ContactLineAt and TrimToFlanks only read them.
            var rollSurface = JM;     // cache
            var wheelBoundary = OU;   // cache
            var pinionBoundary = NU;  // cache

            var contactLines = new ContactLine[rollAngles.Count];
            // Each worker writes its own slot; a slot stays null when ContactLineAt finds no line,
            // and nulls are kept so the list stays aligned with rollAngles.
            OHV.GT.MT(0, contactLines.Length, i => { contactLines[i] = ContactLineAt(rollAngles[i]); });

            foreach (var line in contactLines) { lines.Add(line); }

            return lines;
        }

        /// <summary>
        ///     generates the contact lines for the roll angles stepping out from the given roll angle.
        /// </summary>
        private List<ContactLine> ContactLinesFrom(double rollAngle)
        {
            // Builds the roll angles spaced by MD.YYRT around rollAngle and turns each into a
            // contact line.
            var rollAngles = AE(rollAngle);

            return ContactLinesForRollAngles(rollAngles);
        }

        public List<double> AE(double rollAngle)
        {
            // A roll angle outside ZM is first walked toward the range in steps of MD.YYRT. For
            // example, with ZM from -0.1 to 0.1, a step of 0.05 and a start of 0.23, the walk goes
            // 0.18, 0.13 and then 0.08, which is inside.
            var abortSearch = false;
            // if the roll angle is not in range find the closest one in range
            if (!ZM.ContainsDistance(rollAngle))
            {
                // Below or at the minimum the walk goes up; otherwise it goes down.
                var step = rollAngle <= ZM.Min ? 1 : -1;
                while (!ZM.ContainsDistance(rollAngle))
                {
                    rollAngle += step * MD.YYRT;
                    // A step that jumps past the far end of the range, as when the range is
                    // narrower than one step, stops the walk.
                    if ((step == 1 && rollAngle > ZM.Max) || (step == -1 && rollAngle < ZM.Min))
                    {
                        abortSearch = true;
                        break;
                    }
                }
            }

            if (abortSearch)
            {
                // No roll angle on the step grid lies inside ZM, so no contact line can be built.
                throw new InvalidOperationException("Roll Angle cannot be found on action surface");
            }

            var rtn = new List<double>
            {
                rollAngle
            };

            // previous roll angles
            var nextRollAngle = rollAngle - MD.YYRT;
            while (ZM.ContainsDistance(nextRollAngle))
            {
                rtn.Insert(0, nextRollAngle);
                nextRollAngle -= MD.YYRT;
            }

            // following roll angles
            nextRollAngle = rollAngle + MD.YYRT;
            while (ZM.ContainsDistance(nextRollAngle))
            {
                rtn.Add(nextRollAngle);
                nextRollAngle += MD.YYRT;
            }

            return rtn;
        }

        /// <summary>
        ///     converts a contact line to a tca result holding the points on the pinion, the wheel and the conjugate flank.
        /// </summary>
        private GGD ContactGridFromLine(ContactLine line, bool withConjugate = true)
        {
            // Null lines and lines with a degenerate curve give no result; ContactGrids drops null
            // results.
            if (line == null || ZGE.HRGT(line.Curve, null)) { return null; }

            ZGE curve = line.Curve;
            double wheelRoll = line.RollAngle;

            // The start of contact is the curve parameter where the separation is zero; with no
            // root the whole line is dropped.
            SGE start = StartOfContact(curve);
            if (start is null) { return null; }

            QZP startPoint = JZP.KG(start.MT);
            KNM pinionPoint = ZG.BZO(startPoint, false);
            KNM wheelPoint = JE(startPoint);
            // Evaluated at the root StartOfContact found with the same zero offsets, so this is
            // the leftover residual of that search.
            double separation = SeparationOnCurve(start.UT, curve, 0d, 0d);
            // A start point JE cannot map onto the wheel flank drops the line; this check follows
            // the separation call because that call does not use the wheel point.
            if (wheelPoint is null) { return null; }

            double radius = JZP.BT(wheelPoint.UM);
            // WIU.NTCT turns the negated start separation, DD.DAGT.KDL and the wheel point's
            // radius into a roll correction; the pinion rotation is the corrected wheel roll
            // scaled by DD.LBZ.
            double rollCorrection = WIU.NTCT(-separation, DD.DAGT.KDL, radius);
            double rotation = (wheelRoll + rollCorrection) * DD.LBZ;
            var tooth = new WTD(this, rotation, pinionPoint, wheelRoll, wheelPoint);

            ZGE conjugateCurve = null;
            // The conjugate curve is the part of the contact line where the separation equals the
            // start separation plus QD.
            if (withConjugate) { conjugateCurve = ConjugateCurve(curve, start, separation); }

            // Equally spaced curve parameters from 0 to 1, one per contact point; the same
            // parameters are used on the contact curve and the conjugate curve, so their points
            // pair up by index.
            double[] parameters = new MathUtility.DoubleRange(0, 1).GriddedValues(ContactPointCount - 1, false).ToArray();
            var conjugatePoints = new KNM[parameters.Length];
            var wheelPoints = new KNM[parameters.Length];
            var pinionPoints = new KNM[parameters.Length];
            var separations = new double[parameters.Length];
            // Each worker writes only index i of the arrays, so the parallel loop needs no lock.
            OHV.GT.MT(0, parameters.Length, i =>
            {
                double parameter = parameters[i];
                SGE sample = curve.SIIT(parameter);
                QZP meshPoint = JZP.KG(sample.MT);
                KNM onPinion = ZG.BZO(meshPoint, false);
                KNM onWheel = JE(meshPoint);
                // Without the conjugate, conjugatePoints keeps null entries, and these nulls are
                // still added to XT below so all lists keep the same length.
                if (withConjugate)
                {
                    SGE conjugateSample = conjugateCurve.SIIT(parameter);
                    QZP conjugatePoint = JZP.KG(conjugateSample.MT);
                    // JE can return null here, and such null conjugate points are kept.
                    conjugatePoints[i] = JE(conjugatePoint);
                }

                wheelPoints[i] = onWheel;
                pinionPoints[i] = onPinion;
                separations[i] = FlankSeparation(meshPoint);
            });

            var eo = new QGD(tooth);
            eo.CT = rollCorrection;

            var spacings = new List<double>();
            // The spacings between neighbouring pinion points are collected while the result lists
            // are filled; a null at any point, the last included, drops the whole line.
            for (var i = 0; i != parameters.Length; ++i)
            {
                var current = pinionPoints[i];
                if (i != parameters.Length - 1)
                {
                    var next = pinionPoints[i + 1];
                    if (next is null || current is null) { return null; }
                    spacings.Add(JZP.NG(next.UM, current.UM));
                }

                eo.XT.Add(conjugatePoints[i]);
                eo.AT.Add(wheelPoints[i]);
                eo.WT.Add(current);
                eo.YT.Add(separations[i]);
            }

            // VT is twice the mean spacing between neighbouring pinion points along the line.
            eo.VT = spacings.Average() * 2;

            return eo;
        }

        /// <summary>
        /// Truncated toward zero; for example a spread of 0.5 with DD.DAGT.YYRT at 0.25 and CD at 3
        /// gives 0.5 / 0.25 * 3 = 6 steps.
        /// </summary>
        private int RollAngleStepCount => (int)(ZM.Spread / DD.DAGT.YYRT * CD);

        /// <summary>
        ///     the wheel roll angles that define the grid of TCA calcs, equally spaced over the roll angle range.
        /// </summary>
        private List<double> RollAngles => ZM.GriddedValues(RollAngleStepCount - 1, false).ToList();

        /// <summary>
        ///     main TCA public procedure that returns one line of TCA contact grids
        /// </summary>
        public override List<GGD> OE(double rollAngle, bool withConjugate = true)
        {
            // Contact lines stepped out from rollAngle, not the stored full-range lines, so each
            // call builds its lines again.
            var contactLines = ContactLinesFrom(rollAngle);
            var rtn = ContactGrids(contactLines, withConjugate);
            return rtn;
        }

        /// <summary>
        ///     generates TCA contact grids from the contact lines.
        /// </summary>
        private List<GGD> ContactGrids(List<ContactLine> lines, bool withConjugate = true)
        {
            var results = new List<GGD>();
            var currentIndex = 1;

            // Without a progress object from YG, a null progress stands in so the calls below need
            // no null checks.
            var progress = YG ?? MastaAPIUtility.TaskProgress.NullTaskProgress;
            using (var task = progress.CreateNewTask("TCA", NE_Count(), true, false, false))
            {
                // Lines are processed in parallel; results are added under resultLock because
                // List.Add is not thread safe.
                OHV.GT.MT(0, lines.Count, i =>
                {
                    var result = ContactGridFromLine(lines[i], withConjugate);

                    if (result != null)
                    {
                        lock (resultLock)
                        {
                            results.Add(result);
                        }
                    }

                    // The completion index is counted up once per line, whether or not the line
                    // gave a result.
                    task.SetCurrentCompletion(currentIndex);
                    currentIndex += 1;

                    // When the user aborts, the status message is updated.
                    if (progress.IsAborting) { progress.UpdateStatus("User Cancelled"); }
                });
            }

            // Parallel workers finish in any order, so sorting with GGD.LT gives the result list a
            // fixed order.
            results.Sort(GGD.LT);
            return results;
        }

        /// <summary>
        /// The task size is the count of roll angles over the whole range, matching the stored
        /// full-range lines XG processes.
        /// </summary>
        private int NE_Count() => RollAngles.Count;

        /// <summary>
        ///     calculates everything needed for the TCA and stores the results.
        /// </summary>
        public override void XG()
        {
            // NG must come first: it may change NT and OT, which LG and WG return and every
            // transform, grid and contact line depends on.
            NG();
            QT = true;
            // Uses the stored full-range contact lines with conjugate points included.
            ET = ContactGrids(ClippedContactLines, true);
            FU();
            tcaDone = true;
        }

        /// <summary>
        ///     finds the point on the contact line where the flanks touch
        /// </summary>
        private SGE StartOfContact(ZGE curve)
        {
            // Both ends are kept 0.001 inside the curve's parameter range, so the search runs over
            // 0.001 to 0.999.
            var gap = 0.001;
            var solver = new YRN(SeparationOnCurve, new MathUtility.DoubleRange(gap, 1 - gap), 1e-07, 1e-09, new object[] { curve, 0d, 0d });
            solver.QD(0.5);
            var output = solver.FU();
            // A NaN from the solver means no zero-separation point was found, and the caller drops
            // the line.
            return double.IsNaN(output) ? null : curve.SIIT(output);
        }

        private double FindSeparationRoot(MathUtility.DoubleRange range, ZGE curve, SGE start, double separation)
        {
            // The args give FlankSeparation minus separation minus QD as the function, so the root
            // is where the separation reaches separation + QD.
            var solver = new IRN(SeparationOnCurve, range, 1e-07, 1e-09, new object[] { curve, QD, separation });
            solver.CM = false;
            // The search is seeded at the start of contact, so the first root found lies on either
            // side of it.
            solver.QD(start.UT);
            return solver.FU();
        }

        /// <summary>
        ///     trims the contact line to the part where the separation lies within the given value.
        /// </summary>
        private ZGE ConjugateCurve(ZGE curve, SGE start, double separation)
        {
            var gap = 0.001;
            var fullRange = new MathUtility.DoubleRange(gap, 1 - gap);
            var first = FindSeparationRoot(fullRange, curve, start, separation);

            // With no root at all the curve is kept whole.
            if (double.IsNaN(first))
            {
                return curve;
            }

            // The second root is looked for on the side of the start opposite the first. For
            // example, with the start at 0.5 and the first root at 0.2, the search runs from 0.5
            // to 0.999.
            var otherRange = first < start.UT ? new MathUtility.DoubleRange(start.UT, 1 - gap) : new MathUtility.DoubleRange(gap, start.UT);
            var second = FindSeparationRoot(otherRange, curve, start, separation);

            if (double.IsNaN(second))
            {
                // With only one root, the curve is kept from that root to the end on the start's
                // side, such as 0.2 to 0.999 for a first root of 0.2 and a start of 0.5.
                return first < start.UT
                    ? curve.WIIT(new MathUtility.DoubleRange(first, 1 - gap), 50)
                    : curve.WIIT(new MathUtility.DoubleRange(gap, first), 50);
            }

            // Two roots bound the curve on both sides; it is rebuilt over that span with 50 as the
            // WIIT argument.
            return curve.WIIT(new MathUtility.DoubleRange(first, second), 50);
        }

        /// <summary>
        ///     signed distance between the pinion flank and the conjugate surface at a wheel mesh cs point.
        /// </summary>
        private double FlankSeparation(in QZP point)
        {
            // Finds the closest points on the pinion flank and on the conjugate surface RM for the
            // same point.
            var conjugateSurface = RM;
            var pinionPoint = ZG.BZO(point, false);
            var conjugatePoint = conjugateSurface.BZO(point, false);
            // +1 for a Drive flank with UD.YSRT left-handed or a Coast flank right-handed, -1
            // otherwise; RotatedRollAngle pairs the hands the opposite way but reads MD.YSRT.
            var sign = (GD == Gears.GearDesigns.Conical.ActiveConicalFlank.Drive && UD.YSRT == Gears.Hand.Left) || (GD == Gears.GearDesigns.Conical.ActiveConicalFlank.Coast && UD.YSRT == Gears.Hand.Right) ? 1 : -1;

            // Missing points, or a pinion point for which JZP.CD holds, give zero separation,
            // which the root searches read as contact.
            if (conjugatePoint is null || pinionPoint is null || JZP.CD(pinionPoint.UM))
            {
                return 0;
            }

            // The signed distance from the conjugate point to the pinion point, projected on the
            // pinion normal, less the hull offset from BM.
            var separation = sign * JZP.NT(QZP.HVIT(pinionPoint.UM, conjugatePoint.UM), pinionPoint.EM);
            return separation - BM(point);
        }

        /// <summary>
        /// args must be, in order, the curve, the roll offset and the separation offset, both
        /// offsets as boxed doubles; the function is zero where the separation equals their sum.
        /// </summary>
        private double SeparationOnCurve(double parameter, params object[] args)
        {
            var curve = (ZGE)args[0];
            var rollOffset = (double)args[1];
            var separationOffset = (double)args[2];
            QZP point = JZP.KG(curve.SIIT(parameter).MT);
            return FlankSeparation(point) - separationOffset - rollOffset;
        }

        public int HJ
        {
            // ContactPointCount is read whenever a line is built, so lines already stored under
            // their key keep the count they were built with.
            get => halfPointCount;
            set => halfPointCount = value;
        }

        /// <summary>
        /// Always odd, so the gridded parameters have a middle point; 15 gives 31.
        /// </summary>
        private int ContactPointCount => 2 * halfPointCount + 1;

        /// <summary>
        ///     contact line on the flanks for one wheel roll angle, bounded by the edges of the roll angle surface.
        /// </summary>
        private ContactLine ContactLineAt(double rollAngle)
        {
            // The contact line for this roll angle is bounded where the roll angle level meets the
            // edges of the roll-angle surface JM.
            KNM vMax = EdgeCrossing(Edge.VMax, rollAngle);
            KNM vMin = EdgeCrossing(Edge.VMin, rollAngle);
            KNM uMin = EdgeCrossing(Edge.UMin, rollAngle);
            KNM uMax = EdgeCrossing(Edge.UMax, rollAngle);

            var crossings = new List<KNM>();
            if (!(vMax is null)) { crossings.Add(vMax); }
            if (!(vMin is null)) { crossings.Add(vMin); }
            if (!(uMin is null)) { crossings.Add(uMin); }
            if (!(uMax is null)) { crossings.Add(uMax); }

            // A single clean crossing of the surface enters and leaves through two edges; no
            // crossing, or a path through a corner that gives three or four edge hits, yields no
            // line.
            if (crossings.Count != 2)
            {
                return null;
            }

            var uRange = new MathUtility.DoubleRange();
            var vRange = new MathUtility.DoubleRange();
            // Sampling is by u, so two crossings at the same u within 1e-12 would leave an empty u
            // interval, and the line is dropped.
            if (!XBP.WG(crossings[0].LU, crossings[1].LU, 1e-12))
            {
                uRange = new MathUtility.DoubleRange(crossings[0].LU, crossings[1].LU);
                vRange = new MathUtility.DoubleRange(crossings[0].WU, crossings[1].WU);
            }
            else
            {
                return null;
            }

            double[] uValues = uRange.GriddedValues(ContactPointCount - 1, false).ToArray();
            // A nullable slot per u value keeps the points in u order after the parallel fill;
            // slots where no v solves stay empty.
            var points = new QZP?[uValues.Length];
            var rollSurface = JM; // cache
            OHV.GT.MT(0, uValues.Length, i =>
            {
                KNM potential = PotentialContactAt(uValues[i], rollAngle, vRange);
                if (!(potential is null))
                {
                    // The first two coordinates come from the surface point and the third is set
                    // to the target roll angle, not the surface value.
                    points[i] = new QZP(potential.UM.QOA, potential.UM.ROA, rollAngle);
                }
            });

            var found = new List<QZP>();
            foreach (QZP? point in points)
            {
                if (point.HasValue) { found.Add(point.Value); }
            }

            // More than five points are needed before a curve is fitted with KDE; fewer give no
            // line.
            if (found.Count > 5)
            {
                ZGE curve = new KDE(found, 3).OT;
                // TrimToFlanks may return null, so a ContactLine can carry a null curve, which
                // consumers check with ZGE.HRGT.
                ZGE trimmed = TrimToFlanks(curve);
                return new ContactLine(trimmed, rollAngle);
            }

            return null;
        }

        /// <summary>
        ///     trims the contact curve to the part that lies on both flanks.
        /// </summary>
        private ZGE TrimToFlanks(ZGE curve)
        {
            var trimmed = curve;
            // Each pass trims against one flank boundary, the wheel one when onWheel is true, and
            // works on the curve the previous pass left.
            foreach (bool onWheel in IQV.EG)
            {
                QZP lower = JZP.KG(trimmed.SIIT(trimmed.LIIT).MT);
                KNM lowerOnPinion = ZG.BZO(lower, false);
                // An end counts as outside when its flank point is missing or lies outside that
                // flank's boundary.
                bool lowerOutside = onWheel ? !IsInsideBoundary(JE(lower), true) : !IsInsideBoundary(lowerOnPinion, false);

                QZP upper = JZP.KG(trimmed.SIIT(trimmed.VIIT).MT);
                KNM upperOnPinion = ZG.BZO(upper, false);
                bool upperOutside = onWheel ? !IsInsideBoundary(JE(upper), true) : !IsInsideBoundary(upperOnPinion, false);

                double lowerBound = trimmed.LIIT, upperBound = trimmed.VIIT;
                if (lowerOutside || upperOutside)
                {
                    double inside = double.NaN;
                    const int sampleCount = 9;
                    // The interior samples, first and last left out, are scanned for a point on
                    // the flank to bracket the boundary search; with none, the line lies off this
                    // flank and is dropped.
                    var samples = trimmed.BIIT(sampleCount);
                    for (var i = 1; i != samples.Count - 1; ++i)
                    {
                        if (!IsOnFlankAt(samples[i].UT, new object[] { trimmed, onWheel }))
                        {
                            continue;
                        }

                        inside = samples[i].UT;
                        break;
                    }

                    if (double.IsNaN(inside)) { return null; }

                    if (lowerOutside)
                    {
                        // Each outside end is searched between the inside sample and that end,
                        // with tolerance 1e-08, for where IsOnFlankAt switches.
                        var lowerSearch = new LQN(IsOnFlankAt, new MathUtility.DoubleRange(inside, trimmed.LIIT), 1e-08, new object[] { trimmed, onWheel });
                        lowerBound = lowerSearch.ET();
                    }

                    if (upperOutside)
                    {
                        var upperSearch = new LQN(IsOnFlankAt, new MathUtility.DoubleRange(trimmed.VIIT, inside), 1e-08, new object[] { trimmed, onWheel });
                        upperBound = upperSearch.ET();
                    }

                    // The range is given as upperBound first and lowerBound second, and the curve
                    // is rebuilt over it with 50 as the WIIT argument.
                    trimmed = trimmed.WIIT(new MathUtility.DoubleRange(upperBound, lowerBound), 50);
                }
            }

            return trimmed;
        }

        /// <summary>
        ///     true if the curve point lies within the flank boundary
        /// </summary>
        private bool IsOnFlankAt(double parameter, object[] args)
        {
            // args must be, in order, the curve and a boxed bool choosing the wheel boundary; the
            // pinion point is found even when only the wheel is tested.
            var curve = (ZGE)args[0];
            var onWheel = (bool)args[1];
            QZP point = JZP.KG(curve.SIIT(parameter).MT);
            KNM onPinion = ZG.BZO(point, false);
            return onWheel ? IsInsideBoundary(JE(point), true) : IsInsideBoundary(onPinion, false);
        }

        private bool IsInsideBoundary(KNM potential, bool onWheel)
        {
            // OU is used for the wheel and NU for the pinion; a null potential point is outside by
            // definition.
            var boundary = onWheel ? OU : NU;
            // Tests the potential point's LU and WU against the boundary with tolerance 1e-09.
            return !(potential is null) && boundary.TQ(new UZP(potential.LU, potential.WU), 1e-09);
        }

        #region potential contact method

        private KNM PotentialContactAt(double u, double rollAngle, MathUtility.DoubleRange vRange)
        {
            // Solves for the v within vRange where the roll-angle surface at the fixed u matches
            // the target roll angle; a NaN means no v in the range.
            var solver = new IRN(RollAngleDifference, vRange, 1e-09, 1e-09, new object[] { rollAngle, u });
            var v = solver.FU();
            if (double.IsNaN(v))
            {
                return null;
            }

            return JM.YZO(u, v);
        }

        /// <summary>
        /// args must be, in order, the target roll angle and u as boxed doubles; the result is the
        /// target minus the roll value UM.IOA of JM at (u, v).
        /// </summary>
        private double RollAngleDifference(double v, params object[] args)
        {
            var rollAngle = (double)args[0];
            var u = (double)args[1];

            var rollSurface = JM;
            return rollAngle - rollSurface.YZO(u, v).UM.IOA;
        }
        #endregion

        /// <summary>
        ///     point where the given roll angle meets an edge of the roll angle surface.
        /// </summary>
        private KNM EdgeCrossing(Edge edge, double rollAngle)
        {
            // The edge parameter runs over 0 to 1; the edges are u = 0, u = 1, v = 0 and v = 1 of
            // the roll-angle surface.
            var rollSurface = JM;
            var range = new MathUtility.DoubleRange(0, 1);
            var solver = new IRN(EdgeRollAngleDifference, range, 1e-09, 1e-09, new object[] { rollAngle, edge });
            var parameter = solver.FU();
            // No root means the roll angle level does not meet this edge.
            if (double.IsNaN(parameter))
            {
                return null;
            }

            switch (edge)
            {
                case Edge.UMin:
                    return rollSurface.YZO(0, parameter);
                case Edge.UMax:
                    return rollSurface.YZO(1, parameter);
                case Edge.VMax:
                    return rollSurface.YZO(parameter, 1);
                case Edge.VMin:
                    return rollSurface.YZO(parameter, 0);
                default:
                    return null;
            }
        }

        /// <summary>
        /// args must be the target roll angle and the Edge; each case evaluates JM along the same
        /// edge as EdgeCrossing, and an unknown edge gives NaN, which the solver cannot use as a
        /// root.
        /// </summary>
        private double EdgeRollAngleDifference(double parameter, params object[] args)
        {
            var rollAngle = (double)args[0];
            var edge = (Edge)args[1];
            var rollSurface = JM;
            switch (edge)
            {
                case Edge.UMin:
                    return rollAngle - rollSurface.YZO(0, parameter).UM.IOA;
                case Edge.UMax:
                    return rollAngle - rollSurface.YZO(1, parameter).UM.IOA;
                case Edge.VMax:
                    return rollAngle - rollSurface.YZO(parameter, 1).UM.IOA;
                case Edge.VMin:
                    return rollAngle - rollSurface.YZO(parameter, 0).UM.IOA;
                default:
                    return double.NaN;
            }
        }

        /// <summary>
        ///     draws the gear edges, the flank grids and the action surface.
        /// </summary>
        public override void AG(TOM renderer, double rollAngle, bool showGears, bool showEaseOff, int alpha)
        {
            // Nothing is drawn unless both the gears and the ease-off are shown; the edges use
            // alpha over gold.
            if (showGears && showEaseOff)
            {
                var colour = Color.FromArgb(alpha, Color.Gold);
                COM pinionEdges = DD.DAGT.VFV;
                using (new QVM.GVM())
                {
                    QVM.OG(colour, true);
                    // The pinion edges are placed with YD at the given roll angle, then rotated
                    // -90° about the second axis and shifted by -DD.DAGT.MJL.
                    QVM.HG(YD(rollAngle));
                    GL.Rotate(-90f, 0f, 1f, 0f);
                    GL.Translate(0d, 0d, -DD.DAGT.MJL);
                    pinionEdges.JAL(renderer);
                }

                COM wheelEdges = DD.GAGT.VFV;
                using (new QVM.GVM())
                {
                    QVM.OG(colour, true);
                    // The wheel edges use the HE composition with the roll angle scaled by DD.LBZ
                    // in place of zero.
                    QVM.HG(BBP.SOIT(AD(LG), OD(rollAngle * DD.LBZ, WG)));
                    GL.Rotate(-90f, 0f, 1f, 0f);
                    GL.Translate(0d, 0d, -DD.GAGT.MJL);
                    wheelEdges.JAL(renderer);
                }

                // axis end points of both gears
                QZP wheelAxisEnd = QZP.FUCT(QZP.KOA, EZP.SOIT(DD.GAGT.MJL, BD));
                QVM.KG(wheelAxisEnd, 0.002);
                // Each axis end lies at MJL of its gear along BD or ZD from the origin, marked
                // with a 0.002 point.
                QZP pinionAxisEnd = QZP.FUCT(QZP.KOA, EZP.SOIT(DD.DAGT.MJL, ZD));
                QVM.KG(pinionAxisEnd, 0.002);

                DrawSurface(WU, Color.Blue);
                DrawSurface(SU, Color.Blue);
                QVM.KG(SU[0, 0], 0.002);
                QZP wheelStart = SU[0, 0];
                // The normal markers end a tenth of MD.JEL along the normal of the first grid
                // point of each flank.
                double length = MD.JEL * 0.1;
                QZP wheelNormalEnd = QZP.FUCT(wheelStart, EZP.SOIT(length, JZP.HG(ZU[0, 0], true)));
                QVM.KG(wheelNormalEnd, 0.002);

                QVM.KG(WU[0, 0], 0.002);
                QZP pinionStart = WU[0, 0];
                length = MD.JEL * 0.1;
                QZP pinionNormalEnd = QZP.FUCT(pinionStart, EZP.SOIT(length, JZP.HG(LU[0, 0], true)));
                QVM.KG(pinionNormalEnd, 0.002);
                // The action surface is drawn in red over the two blue flank grids.
                DrawSurface(VM, Color.Red);
            }
        }

        private void DrawSurface(QZP[,] surface, Color colour)
        {
            using (new QVM.GVM())
            {
                // The fill pass turns off face culling and uses two-sided lighting, so both sides
                // of the surface are lit.
                GL.Disable(EnableCap.CullFace);
                // The polygon offset pushes the filled polygons back in depth, so the red second
                // pass drawn at the same depth stays visible.
                GL.PolygonOffset(2.0f, 2.0f);
                GL.LightModel(LightModelParameter.LightModelTwoSide, 1);
                GL.Enable(EnableCap.PolygonOffsetFill);
                var fillColour = Color.FromArgb(100, colour);
                QVM.OG(fillColour, true);
                QVM.LG(surface);
                // Two-sided lighting and culling are restored, and lighting is turned off for the
                // red pass drawn with QVM.QU set.
                GL.LightModel(LightModelParameter.LightModelTwoSide, 0);
                GL.Enable(EnableCap.CullFace);
                GL.Disable(EnableCap.Lighting);
                QVM.QU = true;
                QVM.OG(Color.Red, true);
                QVM.LG(surface);
                QVM.QU = false;
                // Lighting is enabled again and polygon offset fill is turned off, whatever their
                // state was before DrawSurface.
                GL.Enable(EnableCap.Lighting);
                GL.Disable(EnableCap.PolygonOffsetFill);
            }
        }

        #region Report

        public YOM PJ(bool conjugate)
        {
            // NG runs first so the chart is built on the settings it chooses.
            NG();

            // The chart takes the surface from VU for the chosen flank; the title names the actual
            // or the conjugate pinion flank.
            var chart = new YOM(VU(conjugate), SCV.SD, SCV.SD, SCV.SU);
            chart.ECIT = conjugate ? "Pinion Flank Conjugate to Wheel" : "Actual Pinion Flank";
            return chart;
        }

        #endregion

        #region TCASearchesToSetRelativePosition

        /// <summary>
        ///     mean contact point in wheel uv
        /// </summary>
        public override UZP VG
        {
            get
            {
                string key = "MeanContactPointPairUVWheel";
                if (!JT.FT<UZP>(key, out UZP point))
                {
                    // The search starts from the middles of the two HD.LZO ranges every time no
                    // value is stored, so each HQ trial starts from the same point.
                    NJ = HD.LZO.ED.Middle;
                    OJ = HD.LZO.JD.Middle;
                    SearchMeanContactPoint();
                    JT.set_CT(key, point = meanContactPoint);
                }
                return point;
            }
        }

        /// <summary>
        /// Always zero for this class.
        /// </summary>
        public override double OG => 0;

        /// <summary>
        /// NJ and OJ are the two variables SearchMeanContactPoint optimises; the attribute labels
        /// them for display.
        /// </summary>
        [SFL("Current Ease Off Optimisation Wheel U", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Number, new UVL[] { })]
        public double NJ
        {
            get => currentWheelU;
            set => currentWheelU = value;
        }

        [SFL("Current Ease Off Optimisation Wheel V", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Number, new UVL[] { })]
        public double OJ
        {
            get => currentWheelV;
            set => currentWheelV = value;
        }

        /// <summary>
        /// The potential point is moved by its own roll angle and taken into the pinion system as
        /// in AM. The result is the difference, by JZP.TG, between the pinion flank point found by
        /// ZG.BZO and that point, signed by the flank and hand rule of FlankSeparation but negated.
        /// NaN when ZG.BZO finds no point.
        /// </summary>
        private double ContactSeparation(KNM potential)
        {
            var rollAngle = WheelRollAngle(potential);
            QZP meshPoint = QZP.SOIT(YD(rollAngle), potential.UM);
            QZP pinionLocalPoint = QZP.SOIT(BBP.SOIT(VD(rollAngle * DD.LBZ, WG), PD(LG)), meshPoint);
            var onPinion = ZG.BZO(pinionLocalPoint, false);
            if (onPinion is null) { return double.NaN; }

            var difference = JZP.TG(onPinion.UM) - JZP.TG(pinionLocalPoint);
            var sign = (GD == Gears.GearDesigns.Conical.ActiveConicalFlank.Drive && UD.YSRT == Gears.Hand.Left) || (GD == Gears.GearDesigns.Conical.ActiveConicalFlank.Coast && UD.YSRT == Gears.Hand.Right) ? 1 : -1;
            return -sign * difference;
        }

        public IComparable LJ(out bool valid, out string message)
        {
            // The message is always empty and valid is always true; points outside the wheel
            // boundary return NaN instead.
            message = "";

            // Evaluates HD at the optimiser's current NJ and OJ.
            var pot = HD.YZO(NJ, OJ);

            valid = true;

            if (!IsInsideBoundary(pot, true))
            {
                return double.NaN;
            }

            var returnvalue = ContactSeparation(pot);

            return returnvalue;
        }

        private void SearchMeanContactPoint()
        {
            // The two optimised variables are NJ and OJ, each bounded by the matching parameter
            // range of HD.
            var optimiser = new VUN(LJ, new IUN[] { DUN.AT<HDD>(x => x.NJ, this, HD.LZO.ED), DUN.AT<HDD>(x => x.OJ, this, HD.LZO.JD) });
            // After NQ returns, NJ and OJ are read back and evaluated on HD to form the mean
            // contact point.
            optimiser.NQ();
            var point = HD.YZO(NJ, OJ);

            // Only the LU and WU of the found point are kept.
            meanContactPoint = new UZP(point.LU, point.WU);
        }

        #endregion

        #region base classes for ConfilledEO

        /// <summary>
        /// Reads NT, which OptimiseSettings sets to NaN on failure and NG resets to zero.
        /// </summary>
        public override double LG => NT;

        /// <summary>
        /// Reads OT, set together with NT by HQ.
        /// </summary>
        public override double WG => OT;

        public override void NG()
        {
            // WT makes NG run its body once; it is set on every path that completes.
            if (WT) { return; }
            // Parsed as !FD || (IT == 0.0 && PT == 0.0): with FD false, or with zero target
            // offsets in both directions, no settings search runs.
            if (!FD || IT == 0.0 && PT == 0.0)
            {
                WT = true;
                return;
            }

            // The mean contact point under the current NT and OT is the base position; HQ adds the
            // IT and PT offsets to it.
            UZP meanPoint = VG;
            VT = meanPoint.QOA;
            LT = meanPoint.ROA;
            OptimiseSettings();
            // A failed search leaves NaN in NT and OT; JT.AT is then called, both are reset to
            // zero and PXL.ET is called with RD, UGD.DT and the flank name.
            if (double.IsNaN(WG) || double.IsNaN(LG))
            {
                JT.AT();
                NT = 0;
                OT = 0;
                PXL.ET(RD, UGD.DT, GD.ToString());
            }
            WT = true;
        }
        #endregion

        /// <summary>
        /// Symmetric about zero with half width DD.QTGT.GBO; PG uses the same bounds.
        /// </summary>
        public override MathUtility.DoubleRange IG => new MathUtility.DoubleRange(-DD.QTGT.GBO, DD.QTGT.GBO);

        public override MathUtility.DoubleRange PG => new MathUtility.DoubleRange(-DD.QTGT.GBO, DD.QTGT.GBO);

        /// <summary>
        ///     searches the settings that move the mean contact point to the requested position.
        /// </summary>
        private void OptimiseSettings()
        {
            // The step size is 5% of the spread of the HD.LZO.JD range; both tolerances are 1e-7.
            var step = 0.05 * HD.LZO.JD.Spread;
            var solver = new NRN(HQ, PG, IG, 0.0000001, 0.0000001, step, Array.Empty<object>());
            var solution = solver.PG();
            // A null solution sets NT and OT to NaN, which NG checks afterwards.
            if (solution is null)
            {
                NT = double.NaN;
                OT = double.NaN;
            }
        }

        public GRN HQ(double first, double second, params object[] args)
        {
            // Each trial writes the candidate settings into NT and OT first, so LG, WG and
            // everything built from them use the candidate.
            NT = first;
            OT = second;
            // JT.AT is called before VG is read, and VG runs the mean contact point search again
            // whenever it finds no stored value.
            JT.AT();
            UZP point = VG;
            // A point flagged by GVDG gives NaN errors for this trial.
            if (point.GVDG)
            {
                return new GRN(NT, OT, double.NaN, double.NaN);
            }

            // Targets are the base point plus IT and PT times the range spreads. For example, VT =
            // 0.5, IT = 0.1 and an ED spread of 2 give a target u of 0.7; a point u of 0.65 gives
            // an error of -0.05.
            double uError = point.QOA - (VT + IT * HD.LZO.ED.Spread);
            double vError = point.ROA - (LT + PT * HD.LZO.JD.Spread);
            // The v error is passed before the u error.
            return new GRN(NT, OT, vError, uError);
        }

        private QZP ToWheelMeshRotated(QZP point)
        {
            // Same HE transform as ToWheelMesh; CM differs from FM only through the rotated KM
            // input.
            return QZP.SOIT(HE, point);
        }

        private QZP ToWheelMesh(QZP point)
        {
            return QZP.SOIT(HE, point);
        }

        private QZP ToWheelLocal(QZP point)
        {
            // WD at zero rotation, used to build IM.
            return QZP.SOIT(WD(0), point);
        }

        private QZP ToPinionLocal(QZP point)
        {
            // Uses GE, the wheel mesh to pinion local matrix at zero rotation, to build PM.
            return QZP.SOIT(GE, point);
        }

        /// <summary>
        /// Pairs a contact curve with the wheel roll angle it was built for; the curve may be null
        /// after trimming, so consumers check it before use.
        /// </summary>
        internal sealed class ContactLine
        {
            public ContactLine(ZGE curve, double rollAngle)
            {
                Curve = curve;
                RollAngle = rollAngle;
            }

            public ZGE Curve { get; set; }

            public double RollAngle { get; set; }

            public override string ToString()
            {
                return string.Format("RollAngle: {0}", RollAngle);
            }
        }
    }
}
