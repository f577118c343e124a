using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving;
using CALLEMEX.MathUtility;
namespace CALLEMEX
{
    /// <summary>
    /// Enveloping geometry for external/internal cylindrical gear tool, which is a mirrored copy of the tooth surface. 
    /// All methods in this class that takes a profile roll angle as input has a leading compensating wirte angle that resembles the write angle with tip and root relief as with the data passed into this class.
    /// </summary>
    public class UGM : XDM, ZSO
    {
        /// <summary>
        /// Data object that makes it possible to define the entire micro-geometry in one go. 
        /// Member passed into this object can only be modified through this class. The data within this object will automatically fire the Changed event of this class.
        /// </summary>
        private readonly DRD leftMicroGeometry;

        /// <summary>
        /// Micro-geometry data present on the opposite surface. OB the definition is concerning the right surface.
        /// </summary>
        private readonly DRD rightMicroGeometry;

        /// <summary>
        /// The tool macro-geometry
        /// </summary>
        protected readonly KGM BME;

        /// <summary>
        /// Resembles the ToothAngles object of this gear(The original one not the tool version because it has been made partially redundant.)
        /// </summary>
        protected readonly YHE ZME;

        public UGM(KGM P)
            : this(new DRD(true, P), new DRD(false, P))
        {
        }

        private readonly HGV cache = new HGV();
        private readonly bool extendFaceWidth = true;
        public UGM(DRD P, DRD TT, bool GT = true)
            : base()
        {
            this.BME = P.VUET;
            // Both flanks must share one macro-geometry object, because BME is taken from the left
            // data only.
            System.Diagnostics.Trace.Assert(ReferenceEquals(P.VUET, TT.VUET), "Macro-geometry mismatch creating tooth surface.");
            extendFaceWidth = GT;
            this.leftMicroGeometry = P;
            this.rightMicroGeometry = TT;
            // Both data objects are hooked to this instance so any change clears the cache through
            // CallBack; when one object serves both flanks it is hooked only once, so the cache is
            // not cleared twice per change.
            this.leftMicroGeometry.Changed = BSO.TT(this.leftMicroGeometry.Changed, (ZSO)this);
            if (!ReferenceEquals(leftMicroGeometry, rightMicroGeometry))
            {
                this.rightMicroGeometry.Changed = BSO.TT(this.rightMicroGeometry.Changed, (ZSO)this);
            }
            ZME = CGM.WD(this.BME, this.BME.XNV);
        }

        void ZSO.CallBack(object P)
        {
            // Every cached value depends on the relief data, so the whole cache is cleared rather
            // than single entries.
            cache.AT();
        }

        protected override DoubleRange SFL(double P, bool TT)
        {
            // The roll angle range runs from half of QWO to half of LOV, as in OUW.
            DoubleRange range = new DoubleRange((BME.QWO / 2), (BME.LOV / 2));
            return range;
        }

        /// <summary>
        /// Return right flank if P is false, else return left flank.
        /// </summary>
        /// <param name="P"></param>
        /// <returns></returns>
        public DRD IKL(bool P)
        {
            // False selects the right flank; true selects the left one.
            if (!P)
            {
                return rightMicroGeometry;
            }
            return leftMicroGeometry;
        }
        public IEnumerable<QZP> OUW(double P, bool TT)
        {
            double lowerBound = (BME.QWO / 2);
            DoubleRange range = new DoubleRange(lowerBound, (BME.LOV / 2));
            List<QZP> points = ComputeProfileLine(P, TT, range, UWD.LYY.EKJT);
            return points;
        }

        private List<QZP> ComputeProfileLine(double faceWidthPosition, bool leftFlank, DoubleRange rollAngleRange, int pointCount)
        {
            List<QZP> points = new List<QZP>(); 
            foreach (double rollAngle in rollAngleRange.GriddedValues(pointCount, false))
            {
                QZP point = HXL(faceWidthPosition, rollAngle, leftFlank);
                points.Add(point);
            }
            return points;
        }

        public virtual double ZFL(double P, double TT, YHE GT, bool DT)
        {
            DRD microGeometry = DT ? leftMicroGeometry : rightMicroGeometry;
            // The relief function is evaluated at twice TT, matching the doubled roll angle used
            // with ZME.CI here and in HXL.
            double relief = microGeometry.BNUT(P, 2 * TT);
            // For arc-length definitions the relief is projected with the cosine at that profile
            // position; otherwise it is used as given.
            if (KUET == MicroGeometryDefinitionMethod.ArcLength)
            { 
                relief *= Math.Cos(GT.CI(2 * TT));
            }
            return relief;
        }

        public virtual double BFL(double P, bool TT)
        {
            DRD microGeometry = TT ? leftMicroGeometry : rightMicroGeometry;
            double relief = microGeometry.IUET.MUET(P);
            // This uses the transverse pressure angle cosine from the cache, unlike ZFL which uses
            // the cosine at the profile position.
            if (this.RUET == MicroGeometryDefinitionMethod.ArcLength)
            {
                relief *= this.CosTransversePressureAngle;
            }
            return relief;
        }

        public MicroGeometryDefinitionMethod RUET
        {
            get
            {
                return this.leftMicroGeometry.RUET;
            }
        }
        public MicroGeometryDefinitionMethod KUET
        {
            get
            {
                return this.leftMicroGeometry.KUET;
            }
        }

        /// <summary>
        /// Find point on surface by rotating points in MSM about the Z-axis by some amount based on H and then translating by PHI. If GT is true use left flank otherwsie use right flank.
        /// </summary>
        /// <param name="P"></param>
        /// <param name="TT"></param>
        /// <param name="GT"></param>
        /// <returns></returns>
        public override QZP HXL(double P, double TT, bool GT)
        {
            // The relief is divided by the cosine here and multiplied by it again two lines below,
            // so leadRelief equals BFL's result; with a cosine of 0.9 and a relief of 0.009 the
            // arc length is 0.01 and the lead relief is 0.009 again.
            double reliefArcLength = BFL(P, GT) / this.CosTransversePressureAngle; // microgeometry relief arc length
            double twistAngle = ExtrusionTwistAnglePerFaceWidth * P; // extrusion twist angle at face width point
            double leadRelief = reliefArcLength * this.CosTransversePressureAngle; //  microgeometry relief processed on the profile tooth face
            double leadReliefAngle = leadRelief / Math.Cos(ZME.CI(TT*2));
            UZP profilePoint = ZME.JI(TT);
            double[] coordinates = profilePoint.ToArray();
            QZP point = new QZP(GT ? -coordinates[0] : coordinates[0], coordinates[1], P);
            double reliefAngle = ZFL(P, TT, ZME, GT)/Math.Cos(ZME.CI(2*TT)); // relief function value * 1/cosb_profile = angle of relief in radians gapped of effective involute
            reliefAngle += leadReliefAngle;
            // Dividing by TT turns the relief into a rotation about the Z-axis scaled to the roll
            // angle. A roll angle of zero gives an infinite or undefined angle, so callers must
            // keep TT away from zero.
            double compensatingAngle = reliefAngle / TT; // important to divide by TT for the compensating angle
            // The left flank is mirrored by negating x, so its compensating rotation must also
            // change sign to move the point into the same side of the tooth.
            if (GT)
            {
                // mirror angle for left surface
                compensatingAngle *= -1;
            }
            // Twist and relief compensation are applied in one combined rotation, so their order
            // does not matter; both are subtracted.
            point = JZP.JT(ref point, -twistAngle - compensatingAngle);
            return point;
        }

        /// <summary>
        /// Returns the extrusion twist angle per face width.
        /// </summary>
        private double ExtrusionTwistAnglePerFaceWidth
        {
            get
            {
                return cache.LT<double>("extrusionTwistAnglePerFaceWidth", ComputeExtrusionTwistAnglePerFaceWidth);
            }
        }

        #region Overriden class methods.

        public IEnumerable<QZP> LNXT(double P, bool TT)
        {
            // P is a fraction of face width JRV, so 0.5 with JRV 20 gives position 10.
            double faceWidthPosition = P * BME.JRV;
            double twistAngle = CGM.AT(BME) * faceWidthPosition;
            double radius = BME.HWO / 2;
            UZP tipPoint = ZME.VQ(radius);
            double startAngle = tipPoint.PXET;
            // The arc sweeps from the tip point's angle to half of Math.PI.
            double sweepAngle = 0.5 * Math.PI - startAngle;
            HBM arc = new HBM(UZP.KOA, tipPoint.XEY, startAngle, sweepAngle);
            IEnumerable<UZP> arcPoints = arc.HM(UWD.LYY.MKJT, true);
            // The left flank uses the arc points transformed by GJUG.
            if (TT)
            {
                arcPoints = arcPoints.Select(arcPoint => arcPoint.GJUG());
            }
            // Each arc point is extruded along Z to the face width position while being turned by
            // the twist angle, sign matching HXL.
            IEnumerable<Vector4D> sweptPoints = arcPoints.SelectMany(arcPoint => new Vector4D(arcPoint[0], arcPoint[1], 0).HQUG(UWD.LYY.TKJT, Vector4D.ZAxis, faceWidthPosition, Vector4D.ZAxis, -twistAngle));
            return sweptPoints.Select(vector => new QZP(vector));
        }

        private List<QZP> GetLeftFlankSurface(double faceWidthFactor = 1)
        {
            List<QZP> surface; 
            // The key includes the face width factor, so surfaces built with different factors are
            // cached side by side.
            if (!cache.FT<List<QZP>>($"leftFlankSurface{faceWidthFactor}", out surface))
            {
                cache[$"leftFlankSurface{faceWidthFactor}"] = surface = ComputeFlankSurface(faceWidthFactor, true);
            }
            return surface;
        }

        private List<QZP> GetRightFlankSurface(double faceWidthFactor = 1)
        {
            List<QZP> surface;
            if (!cache.FT<List<QZP>>($"rightFlankSurface{faceWidthFactor}", out surface))
            {
                cache[$"rightFlankSurface{faceWidthFactor}"] = surface = ComputeFlankSurface(faceWidthFactor, false);
            }
            return surface;
        }

        private List<QZP> ComputeFlankSurface(double faceWidthFactor, bool leftFlank)
        {
            List<QZP> surface = new List<QZP>();
            DoubleRange faceWidthRange;
            double halfFaceWidth = faceWidthFactor * BME.JRV / 2;
            faceWidthRange = new DoubleRange(-halfFaceWidth, halfFaceWidth);
            // Profile lines are computed in parallel, so they arrive in any order. The list is
            // locked because List<T> is not thread-safe, and the result is sorted afterwards.
            faceWidthRange.GriddedValues(UWD.LYY.GKJT, false).AsParallel().ForAll(faceWidthPosition =>
            {
                IEnumerable<QZP> profilePoints = OUW(faceWidthPosition, leftFlank);
                lock (surface)
                {
                    surface.AddRange(profilePoints);
                }
            });
            // Sorting by IOA restores a deterministic order along face width. OrderBy is stable,
            // but points that share an IOA keep the order in which the threads added them.
            return surface.OrderBy(point => point.IOA).ToList();
        }

        public override IEnumerable<QZP> TXL
        {
            get
            {
                List<QZP> cornerPoints;
                if (!cache.FT<List<QZP>>("LeftFlankCornerPoints", out cornerPoints))
                {
                    cache["LeftFlankCornerPoints"] = cornerPoints = GetCornerPoints(GetLeftFlankSurface(UWD.LYY.HKJT)).ToList();
                }
                return cornerPoints;
            }
        }
        public override IEnumerable<QZP> GXL
        {
            get
            {
                List<QZP> cornerPoints;
                if (!cache.FT<List<QZP>>("RightFlankCornerPoints", out cornerPoints))
                {
                    cache["RightFlankCornerPoints"] = cornerPoints = GetCornerPoints(GetRightFlankSurface(UWD.LYY.HKJT)).ToList();
                }
                return cornerPoints;
            }
        }

        /// <summary>
        /// Returns the cos of the transverse pressure angle.
        /// </summary>
        private double CosTransversePressureAngle
        {
            get
            {
                return cache.LT<double>("cosTransversePressureAngle", ComputeCosTransversePressureAngle);
            }
        }

        private static IEnumerable<QZP> GetCornerPoints(IEnumerable<QZP> surface)
        {
            XBP.EG(surface.Select(point => point.IOA), out double firstPosition, out double lastPosition);
            // Edge points are matched with a 1e-12 tolerance, so only points on the first and last
            // gridded face width positions are counted.
            IEnumerable<QZP> firstEdge = surface.Where(point => XBP.WG(point.IOA, firstPosition, 1e-12));
            IEnumerable<QZP> lastEdge = surface.Where(point => XBP.WG(point.IOA, lastPosition, 1e-12));
            QZP firstEdgeStart = firstEdge.MT<QZP, double>(point => point.ROA);
            QZP lastEdgeStart = lastEdge.MT<QZP, double>(point => point.ROA);
            QZP firstEdgeEnd = firstEdge.UT<QZP, double>(point => point.ROA);
            QZP lastEdgeEnd = lastEdge.UT<QZP, double>(point => point.ROA);
            // The order is fixed: the minimum ROA on the first and last edges, then the maximum
            // ROA on the first and last edges. Callers depend on this order.
            return new List<QZP>()
            {
                firstEdgeStart,lastEdgeStart,firstEdgeEnd,lastEdgeEnd,
            };
        }

        #region Surface property

        public override List<QZP> DXL()
        {
            List<QZP> surface;
            if (!cache.FT<List<QZP>>("SurfaceLeft", out surface))
            {
                // With extension on, the surface spans 1.2 times the HKJT factor, wider than the
                // corner points, which use the unscaled HKJT. For example, a factor of 1 gives 1.2
                // times the face width.
                surface = GetLeftFlankSurface(extendFaceWidth ? 1.2 * UWD.LYY.HKJT : 1);
                cache["SurfaceLeft"] = surface;
            }
            return surface;
        }
        public override List<QZP> UXL()
        {
            List<QZP> surface;
            if (!cache.FT<List<QZP>>("SurfaceRight", out surface))
            {
                surface = GetRightFlankSurface(extendFaceWidth ? 1.2 * UWD.LYY.HKJT : 1);
                cache["SurfaceRight"] = surface;
            }
            return surface;
        }
        #endregion

        #endregion
        /// <summary>
        /// For debug purpose.
        /// </summary>
        /// <param name="P"></param>
        /// <param name="TT"></param>
        /// <returns></returns>
        public QZP HOXT(HWD P, bool TT)
        {
            QZP point = HXL(P.JRV, P.OXV, TT);
            return point;
        }

        private double ComputeExtrusionTwistAnglePerFaceWidth()
        {
            return CGM.AT(BME);
        }

        private double ComputeCosTransversePressureAngle()
        {
            return Math.Cos(ZME.CI(CGM.RT(BME)));
        }
    }
}
