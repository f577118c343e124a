/*
 * Maps points of one gear flank onto a grinding wheel profile at the fixed height KT, then
 * expresses them as errors. ToWheelPoint does the core work: it turns the curve slope into a
 * normal angle, root-searches the contact rotation on ContactResidual, builds the pose in
 * ComputePose and converts it to an X-C wheel point. CT applies this to every flank point. PT
 * searches along the curve for the point at a given radius, and YT subtracts the error measured at
 * the reference radius ZNJT. LT and the reference error stay cached in an HGV until BT clears it.
 */
using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// Gear point to be grinded (outside definition)
    /// 目标齿线的齿面点
    /// </summary>
    public sealed class OKD
    {
        private readonly LKD setup;
        private readonly CALLEMEX.Gears.CylindricalFlanks flank;
        private readonly double height;
        private readonly int circumferentialError;
        /// <summary>
        /// Holds the profile error list and the reference-circle error under string keys; only BT
        /// clears it.
        /// </summary>
        private HGV cache = new HGV();

        public OKD(LKD P, CALLEMEX.Gears.CylindricalFlanks TT, double GT, int DT)
        {
            setup = P;
            flank = TT;
            height = GT;
            circumferentialError = DT;
        }

        public LKD MT
        {
            get
            {
                return setup;
            }
        }

        public DZU ET
        {
            get
            {
                return MT.RIV;
            }
        }

        public CALLEMEX.Gears.CylindricalFlanks JT
        {
            get
            {
                return flank;
            }
        }

        /// <summary>
        /// 齿面，左侧为-1，右侧为+1
        /// </summary>
        public double QT
        {
            get
            {
                // Used as a sign factor in ToWheelPoint and ComputePose, so switching flanks
                // mirrors the slope angle and the normal's cosine terms.
                return JT == CALLEMEX.Gears.CylindricalFlanks.Right ? 1 : -1;
            }
        }

        /// <summary>
        /// 齿向，右旋为+1，左旋为-1
        /// </summary>
        public double RT
        {
            get
            {
                return ET.CLFT == CALLEMEX.Gears.Hand.Right ? 1 : -1;
            }
        }

        public double KT
        {
            get
            {
                return height;
            }
        }

        /// <summary>
        /// 砂轮半径方向顶面线型误差，取整齿面减去齿廓误差，使用的X-C轴
        /// </summary>
        public List<QZP> CT
        {
            get
            {
                List<QZP> points = new List<QZP>();
                // Every read rebuilds the list, running one contact root search per flank point.
                foreach (UZP flankPoint in MT.YCET(JT))
                {
                    QZP wheelPoint = ToWheelPoint(flankPoint);
                    points.Add(wheelPoint);
                }
                return points;
            }
        }

        private QZP ToWheelPoint(UZP point)
        {
            WBM curve = MT.BCET(JT);
            // The range check runs first so that curve.KC and the solver never see a position
            // outside ED.
            if (!curve.ED.ContainsDistance(point.QOA))
            {
                throw new ArgumentOutOfRangeException("grinderPoint", "Grinding point out of range");
            }
            // The sign follows the flank: a slope of 1 gives -π/4 on the right flank and +π/4 on
            // the left.
            double angle = -QT * Math.Atan(curve.KC(point.QOA));
            // Contact rotation is searched within ±0.25·Math.PI to tolerances of 1e-9; point and
            // angle go to ContactResidual through args.
            IRN solver = new IRN(new CRN(ContactResidual), new CALLEMEX.MathUtility.DoubleRange(-0.25 * Math.PI, 0.25 * Math.PI), 1E-09, 1E-09, new object[] { point, angle });
            double rotation = ((FRN)solver).FU();
            CALLEMEX.MathUtility.Vector6D pose = ComputePose(point, angle, rotation);
            // The height gap to KT is scaled to a feed and then to a turn. The pose is rotated by
            // that turn in X-Y and shifted by feed terms. Example: a gap of 2 with EFET = QFET = 1
            // and ZIET = 20 gives feed 2 and turn 0.1 rad.
            double offset = KT - pose.Z;
            double scaled = offset / MT.EFET;
            double feed = scaled / MT.QFET;
            double turn = feed / MT.ZIET;
            double sinTurn = Math.Sin(turn);
            double cosTurn = Math.Cos(turn);
            double x = pose.X * cosTurn - pose.Y * sinTurn + feed * MT.MFET;
            double y = pose.X * sinTurn + pose.Y * cosTurn - feed * MT.EFET * MT.JFET;
            return new QZP(x, y, KT);
        }

        private double ContactResidual(double rotation, params object[] args)
        {
            UZP point = (UZP)args[0];
            double angle = (double)args[1];
            CALLEMEX.MathUtility.Vector6D pose = ComputePose(point, angle, rotation);
            // The contact rotation is the root of this function. When MBO is 0, only ThetaZ must
            // vanish; otherwise X·ThetaY - Y·ThetaX + ZIET·ThetaZ must vanish.
            if (ET.MBO == 0)
            {
                return pose.ThetaZ;
            }
            double residual = pose.X * pose.ThetaY - pose.Y * pose.ThetaX + MT.ZIET * pose.ThetaZ;
            return residual;
        }

        /// <summary>
        /// Y为砂轮半径方向
        /// </summary>
        private CALLEMEX.MathUtility.Vector6D ComputePose(UZP point, double angle, double rotation)
        {
            // Point and normal go through the same two mixing steps, X with Z via EFET/MFET and
            // then Y with Z via QFET/JFET, which keeps the normal in the point's frame. The
            // starting radius is ZBV times the curve position.
            double sinRotation = Math.Sin(rotation);
            double cosRotation = Math.Cos(rotation);
            double radius = ET.ZBV * point.QOA;
            double offset = point.ROA;
            double x0 = MT.HDUT + 0.5 * MT.KCET - radius * cosRotation;
            double y0 = -radius * sinRotation * MT.GFET - offset * MT.TFET;
            double z0 = -radius * sinRotation * MT.TFET + offset * MT.GFET;
            double x1 = x0 * MT.EFET + z0 * MT.MFET;
            double y1 = y0;
            double z1 = -x0 * MT.MFET + z0 * MT.EFET;
            double x2 = x1;
            double y2 = y1 * MT.QFET - z1 * MT.JFET;
            double z2 = y1 * MT.JFET + z1 * MT.QFET;
            double sinAngle = Math.Sin(angle);
            double cosAngle = Math.Cos(angle);
            double nx0 = sinAngle * cosRotation;
            double ny0 = sinAngle * sinRotation * MT.GFET + QT * cosAngle * MT.TFET;
            double nz0 = sinAngle * sinRotation * MT.TFET - QT * cosAngle * MT.GFET;
            double nx1 = nx0 * MT.EFET + nz0 * MT.MFET;
            double ny1 = ny0;
            double nz1 = -nx0 * MT.MFET + nz0 * MT.EFET;
            double nx2 = nx1;
            double ny2 = ny1 * MT.QFET - nz1 * MT.JFET;
            double nz2 = ny1 * MT.JFET + nz1 * MT.QFET;
            return new CALLEMEX.MathUtility.Vector6D(x2, y2, z2, nx2, ny2, nz2);
        }

        /// <summary>
        /// 砂轮半径方向顶面线型误差，取理论点，使用的X-C轴
        /// </summary>
        public QZP IT
        {
            get
            {
                return PT(ET.ZNJT);
            }
        }

        /// <summary>
        /// 砂轮半径方向顶面线型误差，使用的X-C轴
        /// </summary>
        public QZP PT(double P)
        {
            WBM curve = MT.BCET(JT);
            // Searches the whole curve range for the wheel point at radius |P|, so a negative P
            // counts as its magnitude. A NaN position means no crossing was found and is thrown.
            IRN solver = new IRN(new CRN(RadiusResidual), curve.ED, 1E-09, 1E-09, new object[] { Math.Abs(P) });
            double position = ((FRN)solver).FU();
            if (double.IsNaN(position))
            {
                throw new CALLEMEX.MathUtility.Exceptions.CannotInterpolateException("Failed to find gear point - grinding wheel intersection.");
            }
            return WheelPointAt(position);
        }

        private double RadiusResidual(double position, params object[] args)
        {
            double target = (double)args[0];
            QZP wheelPoint = WheelPointAt(position);
            return JZP.YT(ref wheelPoint) - target;
        }

        private QZP WheelPointAt(double position)
        {
            WBM curve = MT.BCET(JT);
            UZP point = curve.RC(position);
            return ToWheelPoint(point);
        }

        /// <summary>
        /// 砂轮圆周方向顶面线型误差
        /// </summary>
        public int VT
        {
            get
            {
                return circumferentialError;
            }
        }

        /// <summary>
        /// 砂轮圆周方向顶面线型误差，使用X-R坐标系
        /// </summary>
        public List<UZP> LT
        {
            get
            {
                List<UZP> errors;
                if (!cache.FT<List<UZP>>("ProfileErrors", out errors))
                {
                    List<UZP> points = new List<UZP>();
                    foreach (QZP wheelPoint in CT)
                    {
                        // The copy is needed because a foreach variable can't be passed by ref.
                        QZP current = wheelPoint;
                        UZP error = YT(ref current);
                        if (!error.SEUG)
                        {
                            points.Add(error);
                        }
                    }
                    // With fewer than 20 usable points, null is cached and returned, so callers
                    // must handle null.
                    if (points.Count < 20)
                    {
                        points = null;
                    }
                    cache["ProfileErrors"] = errors = points;
                }
                return errors;
            }
        }

        /// <summary>
        /// 砂轮圆周方向顶面线型误差
        /// </summary>
        private double ReferenceProfileError
        {
            get
            {
                double error;
                if (!cache.FT("ProfileErrorAtReferenceCircle", out error))
                {
                    LKD owner = MT;
                    UZP measured;
                    QZP referencePoint = IT;
                    measured = owner.HFET(ref referencePoint, JT);
                    if (measured.GVDG)
                    {
                        // A failed lookup returns NaN without caching, so the next read retries;
                        // until then YT yields NaN errors.
                        return double.NaN;
                    }
                    cache["ProfileErrorAtReferenceCircle"] = error = measured.ROA;
                }
                return error;
            }
        }

        /// <summary>
        /// 转换坐标系，使用X-R坐标系
        /// </summary>
        public UZP YT([System.Runtime.InteropServices.In][CEG] ref QZP P)
        {
            UZP measured = MT.HFET(ref P, JT);
            if (measured.GVDG)
            {
                return UZP.COA;
            }
            // Errors are measured from the error at the reference radius, so the point at ZNJT
            // maps to error 0.
            return new UZP(measured.QOA, measured.ROA - ReferenceProfileError);
        }

        /// <summary>
        /// 重置缓存的计算结果
        /// </summary>
        public void BT()
        {
            // Calling this is the only way to make LT and the reference error be recomputed.
            cache.AT();
        }
    }
}
