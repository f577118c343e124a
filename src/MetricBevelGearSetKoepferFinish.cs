/*
 * Keeps a lazily calculated surface point on one tooth flank: a location, its normals and scalars,
 * and separately a fillet normal with three fillet values. Point getters call PM and fillet
 * getters call NM, and each runs the overridable KU or CU once under its own lock, after which the
 * calculated flag stops further work. Setters write fields directly without calculating, which is
 * how KU and CU store results. Static helpers write a grid of points as a table or draw it as row
 * and column lines. KED adds a BMD setting through which the gear set is reached.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Geometry;
using CALLEMEX.Gears.Manufacturing.Bevel;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public abstract class QED
    {
        private readonly ActiveConicalFlank mFlank;

        /// <summary>
        /// GT and DT hold the point and its normal, and UT the fillet normal; UM, EM and JM expose
        /// them.
        /// </summary>
        protected QZP GT;
        protected EZP DT;
        protected EZP UT;
        private double mFirstParameter;
        private double mSecondParameter;
        /// <summary>
        /// Volatile so the unlocked first check in PM sees a flag written by another thread's
        /// calculation.
        /// </summary>
        private volatile bool mPointCalculated;
        private bool mPointCalculating;
        private volatile bool mFilletCalculated;
        private bool mFilletCalculating;
        private QZP mLocation;
        private EZP mLocationNormal;
        private EZP mSecondNormal;
        private EZP mThirdNormal;
        private double mFirstOffset;
        private double mSecondOffset;

        public abstract HNU FU { get; }

        protected HGV P = new HGV();
        /// <summary>
        /// JT, QT and RT are reset to NaN before each fillet calculation, so a CU that leaves one
        /// unset yields NaN from its getter.
        /// </summary>
        protected double JT = double.NaN;
        protected double QT = double.NaN;
        protected double RT = double.NaN;
        /// <summary>
        /// Separate locks mean a point calculation and a fillet calculation don't block each other,
        /// and CU can still read point values.
        /// </summary>
        private readonly XYO mPointLock = new XYO();
        private readonly XYO mFilletLock = new XYO();

        protected QED() { }

        protected QED(ActiveConicalFlank flank)
            : this()
        {
            mFlank = flank;
        }

        public override string ToString()
        {
            return this.UM.ToString();
        }

        /// <summary>The tooth flank</summary>
        public ActiveConicalFlank RM { get { return mFlank; } }

        /// <summary>
        /// +1 for the drive flank and -1 for any other, used as the sign factor in flank formulas
        /// such as EED.UU.
        /// </summary>
        public double KM { get { return RM == ActiveConicalFlank.Drive ? +1.0 : -1.0; } }

        /// <summary>
        /// Setting CM back to false makes the next point getter recalculate; setting it true makes
        /// getters return the fields as they stand without running KU.
        /// </summary>
        public bool CM { get { return mPointCalculated; } set { mPointCalculated = value; } }

        public bool FM { get { return mFilletCalculated; } set { mFilletCalculated = value; } }

        /// <summary>
        /// Stores without going through PM; CalculatePoint uses it to reset point and normal before
        /// KU.
        /// </summary>
        public void AM(in QZP point, in EZP normal)
        {
            GT = point;
            DT = normal;
        }

        /// <summary>
        /// Stores the fillet normal and the three fillet values directly, without going through NM.
        /// </summary>
        public void IM([In, CEG] ref EZP normal, double first, double second, double third)
        {
            UT = normal;
            JT = first;
            QT = second;
            RT = third;
        }

        /// <summary>If the point value is not calculated, base method calculates</summary>
        public void PM()
        {
            // Fast path without the lock; the second check inside the lock keeps two threads from
            // both calculating.
            if (CM) return;
            // The lock is re-entrant on the calculating thread, so a getter called from KU gets
            // in, finds mPointCalculating set and reads whatever KU has stored so far.
            lock (mPointLock)
                if (!CM && !mPointCalculating)
                    CalculatePoint();
        }

        /// <summary>If the fillet value is not calculated, base method calculates</summary>
        protected void NM()
        {
            if (FM) return;
            lock (mFilletLock)
                if (!FM && !mFilletCalculating)
                    CalculateFillet();
        }

        /// <summary>
        /// An in-progress marker is set before the work so that property getters called from KU,
        /// which call PM again, return at once instead of recursing; the calculated flag is set after.
        /// </summary>
        private void CalculatePoint()
        {
            lock (mPointLock)
            {
                mPointCalculating = true;
                try
                {
                    // Point and normal are reset to the COA values first, so KU starts from a
                    // known state instead of earlier results.
                    var point = QZP.COA;
                    var normal = EZP.COA;
                    AM(ref point, ref normal);
                    KU();
                }
                finally
                {
                    // Set in finally, so when KU throws the point still counts as calculated and
                    // later reads return the reset or partial values instead of retrying.
                    CM = true;
                    mPointCalculating = false;
                }
            }
        }

        private void CalculateFillet()
        {
            lock (mFilletLock)
            {
                // Marked in progress for the same reason as in CalculatePoint: CU may read fillet
                // properties, which call NM.
                mFilletCalculating = true;
                try
                {
                    var normal = EZP.COA;
                    // The fillet normal is cleared to COA and all three fillet values to NaN
                    // before CU runs.
                    IM(ref normal, double.NaN, double.NaN, double.NaN);
                    CU();
                }
                finally
                {
                    // As with the point, a CU that throws still leaves FM true.
                    FM = true;
                    mFilletCalculating = false;
                }
            }
        }

        /// <summary>
        /// The base versions do nothing, so a class that overrides neither keeps the reset values.
        /// </summary>
        protected virtual void KU() { }

        protected virtual void CU() { }

        public double BM { get { PM(); return mFirstParameter; } set { mFirstParameter = value; } }

        public double ZM { get { PM(); return mSecondParameter; } set { mSecondParameter = value; } }

        /// <summary>
        /// Angle taken from FU for this flank; GE and UE recompute its sine and cosine on every
        /// read.
        /// </summary>
        public double HE { get { return FU.GBMT(RM); } }

        /// <summary>The sine of <see cref="HE"/></summary>
        public double GE { get { return Math.Sin(HE); } }

        /// <summary>The cosine of <see cref="HE"/></summary>
        public double UE { get { return Math.Cos(HE); } }

        public EZP EE { get { PM(); return mLocationNormal; } set { mLocationNormal = value; } }

        public QZP JE { get { PM(); return mLocation; } set { mLocation = value; } }

        /// <summary>
        /// Reading QE on an EJD instance throws InvalidOperationException before any calculation;
        /// the setter has no such check.
        /// </summary>
        public EZP QE { get { if (this is EJD) { throw new InvalidOperationException(""); } PM(); return mSecondNormal; } set { mSecondNormal = value; } }

        public EZP KE { get { PM(); return mThirdNormal; } set { mThirdNormal = value; } }

        public double XE { get { PM(); return mFirstOffset; } set { mFirstOffset = value; } }

        public double AE { get { PM(); return mSecondOffset; } set { mSecondOffset = value; } }

        /// <summary>Normal</summary>
        public EZP EM { get { PM(); return DT; } set { DT = value; } }

        public EZP JM { get { NM(); return UT; } set { UT = value; } }

        public double IE { get { NM(); return JT; } set { JT = value; } }

        public double PE { get { NM(); return QT; } set { QT = value; } }

        /// <summary>
        /// XU, AU, IU and QM are read-only aliases: XU of IE (JT), AU of NE (RT), IU of PE (QT) and
        /// QM of JM.
        /// </summary>
        public double XU { get { return IE; } }

        public double AU { get { return NE; } }

        public double IU { get { return PE; } }

        public EZP QM { get { return JM; } }

        public double NE { get { NM(); return RT; } set { RT = value; } }

        /// <summary>Point</summary>
        public QZP UM { get { PM(); return GT; } set { GT = value; } }

        /// <summary>
        /// Always true.
        /// </summary>
        public bool PU { get { return true; } }

        /// <summary>
        /// Pairs the point's QOA coordinate with JZP.BT of the point; each UM read may trigger PM.
        /// </summary>
        public UZP OE
        {
            get
            {
                var x = this.UM.QOA;
                var point = this.UM;
                return new UZP(x, JZP.BT(ref point));
            }
        }

        /// <summary>
        /// Resets point and normal without clearing CM, so getters return the reset values until CM
        /// is set false.
        /// </summary>
        public void VE()
        {
            var point = QZP.COA;
            var normal = EZP.COA;
            AM(ref point, ref normal);
        }

        /// <summary>
        /// Also clears the fillet normal and sets the fillet values to NaN; FM is left unchanged.
        /// </summary>
        protected virtual void NU()
        {
            VE();
            var normal = EZP.COA;
            IM(ref normal, double.NaN, double.NaN, double.NaN);
        }

        /// <summary>
        /// Inner and Outer map the point through gear.RCCT and then UKCT or MKCT; Mean subtracts
        /// offset from the point's QOA and is the only case that uses offset. Any other section
        /// value returns 0.0 without calling KWP.RT.
        /// </summary>
        public double LE(RNU gear, Sections section, double offset)
        {
            double result = 0.0;
            QZP point;
            switch (section)
            {
                case Sections.Inner:
                    point = UM;
                    result = KWP.RT(gear.UKCT.NE(gear.RCCT(ref point)));
                    break;
                case Sections.Mean:
                    result = KWP.RT(UM.QOA - offset);
                    break;
                case Sections.Outer:
                    point = UM;
                    result = KWP.RT(gear.MKCT.NE(gear.RCCT(ref point)));
                    break;
            }
            return result;
        }

        /// <summary>Write the points and normals</summary>
        /// <param name="writer"><see cref="PRE"/> to write with</param>
        /// <param name="title">Table name</param>
        /// <param name="points">Points and normals</param>
        public static void WE(PRE writer, string title, QED[,] points)
        {
            // Writes the normals as stored, not negated.
            WE<QED>(writer, title, points, false);
        }

        public static void WE<TPoint>(PRE writer, string title, TPoint[,] points, bool reverseNormals) where TPoint : QED
        {
            // Spaces are removed only for the table name, so "Point Table" becomes "PointTable";
            // the heading keeps the title as given.
            var name = new StringBuilder(title);
            name.Replace(" ", "");
            var table = new RQE(name.ToString());
            writer.ONB(new WRE((MRE)table, 8, 1));
            writer.AXPT(title, 8);
            writer.ONB("Row", "Column",
              "x" + SCV.SD.QMQG.HTMLSymbolWithBrackets,
              "y" + SCV.SD.QMQG.HTMLSymbolWithBrackets,
              "z" + SCV.SD.QMQG.HTMLSymbolWithBrackets,
              "nx",
              "ny",
              "nz");
            // reverseNormals negates only the three normal columns; location columns are
            // unaffected.
            var sign = reverseNormals ? -1.0 : +1.0;
            // Rows and columns are written 1-based; reading UM and EM may trigger PM for each
            // point.
            for (var row = (0); row < points.GetLength(0); row++)
                for (var column = (0); column < points.GetLength(1); column++)
                {
                    var point = points[row, column];
                    writer.ONB(row + 1,
                      column + 1,
                      SCV.SD.CXY(point.UM.QOA, true),
                      SCV.SD.CXY(point.UM.ROA, true),
                      SCV.SD.CXY(point.UM.IOA, true),
                      SCV.VU.CXY(sign * point.EM.QOA, true),
                      SCV.VU.CXY(sign * point.EM.ROA, true),
                      SCV.VU.CXY(sign * point.EM.IOA, true));
                }
        }

        /// <summary>Plot the results</summary>
        /// <param name="chart">Results plot</param>
        /// <param name="points">Points</param>
        /// <param name="gear">Gear</param>
        public static void YE(CALLEMEX.UtilityGUI.Charts.MathChartControl chart, QED[,] points, RNU gear)
        {
            // One black line per row and then one per column, so the points appear as a mesh; each
            // location goes through gear.RCCT before plotting.
            for (var row = (0); row != points.GetLength(0); row++)
            {
                var line = new CEN
                {
                    TSDG = SCV.SD,
                    JPUG = SCV.SD
                };
                for (var column = (0); column != points.GetLength(1); column++)
                {
                    var location = points[row, column].UM;
                    line.FGO(gear.RCCT(ref location));
                }
                chart.Chart.PlotLine(line, "", System.Drawing.Color.Black, 1, false, false, false, CALLEMEX.UtilityGUI.Charts.CALLEMEXAxis.Primary, CALLEMEX.UtilityGUI.Charts.CALLEMEXAxis.Primary3, CALLEMEX.UtilityGUI.Charts.CALLEMEXChartPointShape.None);
            }
            for (var column = (0); column != points.GetLength(1); column++)
            {
                var line = new CEN
                {
                    TSDG = SCV.SD,
                    JPUG = SCV.SD
                };
                for (var row = (0); row != points.GetLength(0); row++)
                {
                    var location = points[row, column].UM;
                    line.FGO(gear.RCCT(ref location));
                }
                chart.Chart.PlotLine(line, "", System.Drawing.Color.Black, 1, false, false, false, CALLEMEX.UtilityGUI.Charts.CALLEMEXAxis.Primary, CALLEMEX.UtilityGUI.Charts.CALLEMEXAxis.Primary3, CALLEMEX.UtilityGUI.Charts.CALLEMEXChartPointShape.None);
            }
        }
    }

    /// <summary>
    /// Every accessor here reaches its object through the BMD setting passed to the constructor.
    /// </summary>
    public abstract class KED : QED
    {
        private readonly BMD mSetting;

        protected KED(BMD setting, ActiveConicalFlank flank)
            : base(flank)
        {
            mSetting = setting;
        }

        /// <summary>The bevel gear set</summary>
        public WIU BE { get { return NJ.BT; } }

        /// <summary>Design for the bevel gear set</summary>
        public LNU IJ { get { return BE.QTGT; } }

        /// <summary>
        /// The setting's JG; RED.CU calls XT on it to fill the fillet values.
        /// </summary>
        public EED PJ { get { return NJ.JG; } }

        public BMD NJ { get { return mSetting; } }

        public RNU OJ { get { return BE.GAGT; } }

        public RNU VJ { get { return BE.DAGT; } }

        public BNU LJ { get { return BE.EIGT; } }

        public BNU YJ { get { return BE.QIGT; } }
    }
}
