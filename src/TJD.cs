/*
 * Shared base for contour positions on the RNU of an ODD. It holds the section, its position, and
 * a width RR and depth YQ that subclasses set while searching. QC or a subclass equivalent builds
 * JE and EE from these and passes them to RC, which hands this object to TC.ZPMT.HG. KC is the
 * residual that the subclass searches drive to zero, and JC turns GT and DT by TC.HOMT afterwards.
 * Reading RR or YQ calls PM first; writing them does not.
 */
using System;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// تابعی که کانتور پروفیل را مدل می کند
    /// </summary>
    public abstract class TJD : QED
    {
        #region Fields (6)

        private readonly ODD owner;
        private readonly Sections section;
        private readonly double sectionPosition;
        private double width, depth;

        #endregion Fields (6)

        #region Constructors (3)

        /// <summary>
        /// سازنده
        /// </summary>
        protected TJD(ODD P, ActiveConicalFlank TT)
            : base(TT)
        {
            owner = P;
        }

        /// <summary>
        /// سازنده
        /// </summary>
        protected TJD(ODD P, ActiveConicalFlank TT, Sections GT)
            : this(P, TT)
        {
            // This constructor leaves sectionPosition at 0.
            section = GT;
        }

        /// <summary>
        /// سازنده
        /// </summary>
        protected TJD(ODD P, ActiveConicalFlank TT, double GT)
            : this(P, TT)
        {
            // A numeric position always measures at Sections.Mean.
            section = Sections.Mean;
            sectionPosition = GT;
        }

        #endregion Constructors (3)

        #region Properties (8)

        public DED TC
        {
            get { return owner.YLMT; }
        }

        /// <summary>
        /// چرخ دنده
        /// </summary>
        public RNU OJ
        {
            get { return owner.MFW; }
        }

        public override HNU FU
        {
            get { return TC.MQL; }
        }

        public PJD GC
        {
            // Direct cast, so an FU that is not a PJD throws InvalidCastException.
            get { return (PJD)FU; }
        }

        public double RR
        {
            get
            {
                PM();
                return width;
            }
            set { width = value; }
        }


        public double YQ
        {
            get
            {
                PM();
                return depth;
            }
            set { depth = value; }
        }

        protected double DC
        {
            // Half-width of the depth range UC. For example, JRV 2, OXV 1 and KEL 0 give DC = 2
            // and UC = [-2, 2].
            get { return OJ.JRV / (FU.OXV * Math.Cos(OJ.KEL)); }
        }

        protected DoubleRange UQ
        {
            // Width runs to 1.5 times SDL + HUL, so 10 gives [0, 15].
            get { return new DoubleRange(0.0, 1.5 * (OJ.SDL + OJ.HUL)); }
        }

        protected DoubleRange UC
        {
            get { return new DoubleRange(-DC, DC); }
        }

        /// <summary>
        /// حد جستجو
        /// </summary>
        public ZNP EC
        {
            get { return new GBP(UQ, UC); }
        }

        #endregion Properties (8)

        #region Methods (6)

        // Protected Methods (3) 

        protected void JC()
        {
            // The point and the vector are turned by the same TC.HOMT value so they stay paired.
            GT = JZP.CT(GT, TC.HOMT);
            DT = DT.WJUG(TC.HOMT);
        }

        /// <summary>
        /// محاسبه خط پروفیل از داده های عرض و ارتفاع
        /// </summary>
        protected void QC()
        {
            // Reads the fields directly, so building the profile does not run PM. The depth is
            // passed negated.
            JE = GC.VECT(-depth, width, RM == ActiveConicalFlank.Coast);
            EE = GC.LECT(-depth, width, RM == ActiveConicalFlank.Coast, OJ.YSRT);
            QZP point = JE;
            EZP normal = EE;
            RC(in point, in normal);
        }

        /// <summary>
        /// داده بردار و بردار واحد
        /// </summary>
        protected void RC(in QZP P, in EZP TT)
        {
            TC.ZPMT.HG(this);
        }

        protected double KC
        {
            get
            {
                double result = LE(OJ, section, sectionPosition);
                return result;
            }
        }

        /// <summary>
        /// پر کردن موقعیت
        /// </summary>
        protected override void CU()
        {
            throw new InvalidOperationException("Method not implemented. ");
        }
        #endregion Methods (3)
    }
}
