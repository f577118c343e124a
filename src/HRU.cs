/*
 * Base for conical flank views that share one gear record (LT) and one flank selector (WT);
 * subclasses supply the grids AT, IT and XT and the FT evaluators. The shared code maps grid
 * points into a manufacture frame with AG and builds curves and surfaces from them. Each built
 * object is cached per instance under a string key, so later calls return the stored object. XG
 * and AG use opposite rotation signs for right-hand gears.
 */
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears;

namespace CALLEMEX
{
    public abstract class HRU
    {
        protected HRU(RNU gearData, Gears.GearDesigns.Conical.ConicalFlanks conicalFlank)
        {
            flank = conicalFlank;
            gear = gearData;
        }

        /// <summary>
        /// The conical gear data
        /// </summary>
        public RNU LT
        {
            get { return gear; }
        }

        protected Gears.GearDesigns.Conical.ConicalFlanks WT
        {
            get { return flank; }
        }

        public abstract QZP[,] AT { get; }
        public abstract QZP[,] IT { get; }
        public abstract EZP[,] XT { get; }
        /// <summary>
        /// YT slices IT and BT slices AT; VUV.HU takes the slice at index and VUV.ZT turns it into
        /// a list.
        /// </summary>
        public List<QZP> YT(int index)
        {
            return VUV.ZT<QZP>(VUV.HU<QZP>(IT, index));
        }
        public List<QZP> BT(int index)
        {
            return VUV.ZT<QZP>(VUV.HU<QZP>(AT, index));
        }
        /// <summary>
        /// Builds the tip curve through one row of IT: the last row when atEnd is true, otherwise
        /// row 0. For a 5 by 7 grid with atEnd true, that is row 4 with seven AG-mapped points. The
        /// key ends in True or False, so each end is built once.
        /// </summary>
        public ZGE ZT(bool atEnd)
        {
            string key = "TipNurbsCurve" + atEnd;
            ZGE curve = null;
            if (!((MGV<string, object>)cache).FT(key, out curve))
            {
                QZP[] points = new QZP[IT.GetLength(1)];
                int row = atEnd ? IT.GetLength(0) - 1 : 0;
                for (int column = 0; column != IT.GetLength(1); column++)
                {
                    points[column] = AG(in IT[row, column], LT, WT);
                }
                KDE interpolator = new KDE(points.ToList(), 3);
                ((MGV<string, object>)cache)[key] = curve = ((UDE)interpolator).OT;
            }
            return curve;
        }
        public CDE ST()
        {
            return JG(false);
        }
        public CDE HG()
        {
            return JG(true);
        }
        /// <summary>
        /// TG uses the same key as JG and fills it from the same AG-mapped grid, so whichever runs
        /// first creates the interpolator and the other returns that object.
        /// </summary>
        public CDE TG(bool inner)
        {
            string key = "NurbsSurfaceInterpolatorInManufactureCS" + inner;
            CDE interpolator = null;
            if (!((MGV<string, object>)cache).FT(key, out interpolator))
            {
                QZP[,] source = inner ? IT : AT;
                QZP[,] transformed = new QZP[source.GetLongLength(0), source.GetLongLength(1)];
                for (int row = 0; row != source.GetLongLength(0); row++)
                {
                    for (int column = 0; column != source.GetLongLength(1); column++)
                    {
                        transformed[row, column] = AG(in source[row, column], LT, WT);
                    }
                }
                ((MGV<string, object>)cache)[key] = interpolator = new CDE(transformed, 3, 3, NurbsInterpolatorParameterMethod.ChordLength);
            }
            return interpolator;
        }
        public QZP[,] DG
        {
            get
            {
                return EG(true);
            }
        }
        public QZP[,] UG
        {
            get
            {
                return EG(false);
            }
        }

        /// <summary>
        /// Returns a new grid of the same shape with every point of IT (inner) or AT mapped by AG;
        /// it is not cached, so DG and UG rebuild it on each read.
        /// </summary>
        private QZP[,] EG(bool inner)
        {
            QZP[,] source = inner ? IT : AT;
            QZP[,] transformed = new QZP[source.GetLongLength(0), source.GetLongLength(1)];
            for (int row = 0; row != source.GetLongLength(0); row++)
            {
                for (int column = 0; column != source.GetLongLength(1); column++)
                {
                    transformed[row, column] = AG(in source[row, column], LT, WT);
                }
            }
            return transformed;
        }

        public CDE JG(bool inner)
        {
            string key = "NurbsSurfaceInterpolatorInManufactureCS" + inner;
            CDE interpolator = null;
            if (!((MGV<string, object>)cache).FT(key, out interpolator))
            {
                QZP[,] transformed = EG(inner);
                ((MGV<string, object>)cache)[key] = interpolator = new CDE(transformed, 3, 3, NurbsInterpolatorParameterMethod.ChordLength);
            }
            return interpolator;
        }

        public VQG QG()
        {
            return KG(true);
        }
        public VQG RG()
        {
            return KG(false);
        }

        /// <summary>
        /// Cached apart from JG: the first call builds or reuses JG's interpolator and wraps its
        /// SBTT together with LT in a VQG.
        /// </summary>
        public VQG KG(bool inner)
        {
            string key = "NurbsSurfaceInManufactureCS" + inner;
            VQG surface = null;
            if (!((MGV<string, object>)cache).FT(key, out surface))
            {
                ((MGV<string, object>)cache)[key] = surface = new VQG(LT, ((FDE)JG(inner)).SBTT);
            }
            return surface;
        }

        public BBP FG
        {
            // Builds a new BBP through HEUG with minus pi over two on each read.
            get { return BBP.HEUG(-1.5707963267948966); }

        }
        /// <summary>
        /// Negates QOA first; only when LT.NAGT is false and WT is 0 does it then rotate with
        /// JZP.JT, by -YYRT for right hand and by +YYRT otherwise.
        /// </summary>
        public EZP XG(in EZP point)
        {
            EZP result = new EZP(point.IOA, point.ROA, -point.QOA);
            if (!LT.NAGT && WT == 0)
            {
                if (LT.YSRT == Hand.Right)
                {
                    result = JZP.JT(in result, -LT.YYRT);
                }
                else
                {
                    result = JZP.JT(in result, LT.YYRT);
                }
            }
            return result;
        }
        public QZP XG(in QZP point)
        {
            QZP result = new QZP(point.IOA, point.ROA, -point.QOA);
            if (!LT.NAGT && WT == 0)
            {
                int sign = LT.YSRT == Hand.Right ? -1 : 1;
                result = JZP.JT(in result, sign * LT.YYRT);
            }
            return result;
        }

        /// <summary>
        /// Rotates first and mirrors second: for NAGT false and flank 0 the angle is +YYRT for
        /// right hand and -YYRT otherwise, and then IOA is negated. In every other case only the
        /// negation applies.
        /// </summary>
        public static QZP AG(in QZP point, RNU gearData, Gears.GearDesigns.Conical.ConicalFlanks conicalFlank)
        {
            QZP result = point;
            if (!gearData.NAGT && conicalFlank == 0)
            {
                int sign = gearData.YSRT == Hand.Right ? 1 : -1;
                result = JZP.JT(in result, sign * gearData.YYRT);
            }
            return new QZP(-result.IOA, result.ROA, result.QOA);
        }
        public static EZP AG(in EZP point, RNU gearData, Gears.GearDesigns.Conical.ConicalFlanks conicalFlank)
        {
            var tempPoint = new QZP(in point);
            var temp = AG(in tempPoint, gearData, conicalFlank);
            return new EZP(in temp);
        }
        public abstract EZP FT(int i, int j);
        public abstract EZP FT(double u, double v);
        readonly private Gears.GearDesigns.Conical.ConicalFlanks flank;
        readonly private RNU gear;
        /// <summary>
        /// Shared by ZT, TG, JG and KG; nothing here removes entries, so later changes to IT or AT
        /// do not reach stored results.
        /// </summary>
        private readonly HGV cache = new HGV();
    }
}
