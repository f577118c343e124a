/*
 * Holds the manufacturing setup for a conical pinion: a configuration per flank, finish and rough
 * cutters, a rough machine setting, and finish and rough machines. It builds that setup from
 * defaults or from an XML element and writes it back with YGO. Derived results such as finish
 * stock grids, actual machine settings and manufactured geometry are computed on demand and kept
 * in Cache under string keys. Those entries are dropped before stock scoring and in IOO. Changes
 * to a cutter or machine are reported back through LTV or EWMT. updateStatus combines the flank,
 * cutter, stock and machine checks into one status.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.UtilityGUI.Databases;

namespace CALLEMEX
{
    [Description("Conical Pinion Manufacturing Config")]
    public sealed class ODD : OUD, PTW
    {
        /// <summary>
        /// Drive is paired with the concave flank and Coast with the convex flank, here and in
        /// every TED and TMD this class creates.
        /// </summary>
        TMD concaveConfig;
        TMD convexConfig;
        DED roughMachineSetting;
        AJD finishCutter;
        PJD roughCutter;
        DDD finishMachine;
        DDD roughMachine;

        /// <summary>
        /// Property setters run in this order: finish cutter, rough cutter, rough machine setting,
        /// then both machines. Because JLMT is assigned before roughMachineSetting exists, EWMT has
        /// to tolerate a null YLMT.
        /// </summary>
        public ODD(RNU pinion, QMD owner)
            : base(pinion, owner)
        {
            concaveConfig = new TMD(this, ActiveConicalFlank.Drive);
            convexConfig = new TMD(this, ActiveConicalFlank.Coast);
            ELMT = CreateDefaultFinishCutter();
            JLMT = CreateDefaultRoughCutter();
            roughMachineSetting = new DED(this);
            BLMT = DDD.EPMT;
            SLMT = DDD.EPMT;
            // When pinion.QTGT.IXCT holds, finish cutter values are copied from the hypoid
            // design's GAGT.XT. QKL takes the negated MT. The topremium entry type is set to
            // Values before KMCT and CMCT are computed through NMCT for the concave and convex
            // flank.
            if (pinion.QTGT.IXCT)
            {
                QUE hypoidDesign = pinion.QTGT.SHL;
                ELMT.QKL = -hypoidDesign.GAGT.XT.MT;
                ELMT.RKL = hypoidDesign.GAGT.XT.UT;
                var pt = hypoidDesign.GAGT.XT;
                ELMT.NXV = pt.QT;
                ELMT.IXV = pt.RT;
                ELMT.EKL = pt.AT;
                ELMT.JKL = pt.IT;
                ELMT.JMCT = TopremEntryType.Values;
                ELMT.XMCT = pt.CT;
                ELMT.AMCT = pt.XT;
                ELMT.KMCT = ELMT.NMCT(pt.KT, ConicalFlanks.Concave);
                ELMT.CMCT = ELMT.NMCT(pt.FT, ConicalFlanks.Convex);
            }
        }

        /// <summary>
        /// No defaults are built here. Every field comes from WHV, which also supplies defaults for
        /// any child node that is missing.
        /// </summary>
        public ODD(XmlElement element, RNU pinion, QMD owner)
            : base(pinion, owner)
        {
            WHV(element);
        }

        /// <summary>
        /// The {0} placeholder in these messages is filled with a value formatted through SCV.SD in
        /// the status methods below.
        /// </summary>
        [ParameterDescription("max value")]
        static readonly TranslatableString1Parameter ConcaveEdgeRadiusTooLarge = (TranslatableString1Parameter)"The Concave Edge Radius of Pinion Finish Cutter is greater than the maximum possible value ({0}).";
        [ParameterDescription("min value")]
        static readonly TranslatableString1Parameter ConcaveStockBelowMinimum = (TranslatableString1Parameter)"Finish Stock on concave flank is less than the minimum specified of {0} at some points";
        [ParameterDescription("min value")]
        static readonly TranslatableString1Parameter ConvexStockBelowMinimum = (TranslatableString1Parameter)"Finish Stock on convex flank is less than the minimum specified of {0} at some points";

        /// <summary>
        /// Reads the layout that YGO writes: "Concave" and "Convex" child elements, three optional
        /// cutter and setting nodes, and two machine-name attributes.
        /// </summary>
        public override void WHV(XmlElement element)
        {
            base.WHV(element);
            var designs = HRV.HG(element.OwnerDocument);
            PIMT(element["Concave"], element["Convex"]);
            XmlElement finishCutterNode = element["PinionFinishCutter"];
            if (finishCutterNode != null)
            {
                // On an existing object this assignment replaces the old cutter. The ELMT setter
                // therefore unsubscribes the old cutter and calls LTV.
                ELMT = new AJD(finishCutterNode);
            }
            else
            {
                ELMT = new AJD(MFW.EQL);
            }
            // The stored cutter's MJCT is overwritten whichever branch ran. For example, SDL + HUL
            // = 10 gives the range -5 to 15.
            var hw = MFW.SDL + MFW.HUL;
            ELMT.MJCT = new DoubleRange(-0.5 * hw, 1.5 * hw);
            XmlElement roughCutterNode = element["PinionRoughCutter"];
            if (roughCutterNode != null)
            {
                JLMT = new PJD(roughCutterNode);
            }
            else
            {
                JLMT = new PJD();
            }
            JLMT.MJCT = new DoubleRange(-0.5 * hw, 1.5 * hw);
            XmlElement roughMachineSettingNode = element["PinionRoughMachineSetting"];
            if (roughMachineSettingNode != null)
            {
                roughMachineSetting = new DED(this, roughMachineSettingNode);
            }
            else
            {
                roughMachineSetting = new DED(this);
            }
            YGW finishMachineName = new YGW(HRV.ReadAttribute<string>(element, "PinionFinishManufacturingMachine"));
            YGW roughMachineName = new YGW(HRV.ReadAttribute<string>(element, "PinionRoughManufacturingMachine"));
            var db = HED.Instance;
            // Machines are resolved by name through designs.OG against the HED.Instance database.
            // An unmatched name falls back to DDD.EPMT below, so neither machine stays null after
            // loading.
            BLMT = db[designs.OG<YGW>(db, finishMachineName)];
            SLMT = db[designs.OG<YGW>(db, roughMachineName)];
            if (BLMT == null)
            {
                BLMT = DDD.EPMT;
            }
            if (SLMT == null)
            {
                SLMT = DDD.EPMT;
            }
        }

        /// <summary>
        /// Derives default blade angles from the gear type. OAU gets 35 and 14 degrees. Any other
        /// type gets 31 degrees for TMCT, and 10 or 14 degrees for GMCT depending on MFW.OEL.
        /// </summary>
        AJD CreateDefaultFinishCutter()
        {
            AJD cutter = new AJD();
            var hw = MFW.SDL + MFW.HUL;
            cutter.MJCT = new DoubleRange(-0.5 * hw, 1.5 * hw);
            if (MFW is OAU)
            {
                cutter.TMCT = UnitConversions.ToRadians(35);
                cutter.GMCT = UnitConversions.ToRadians(14);
            }
            else
            {
                cutter.TMCT = UnitConversions.ToRadians(31);
                var d = 1E-05;
                double ts;
                // GMCT becomes 10 degrees only when XBP.WG accepts MFW.OEL against 16 degrees with
                // d = 1E-05. Otherwise it becomes 14 degrees.
                if (XBP.WG(MFW.OEL, UnitConversions.ToRadians(16), d))
                {
                    ts = 10;
                }
                else
                {
                    ts = 14;
                }
                cutter.GMCT = UnitConversions.ToRadians(ts);
            }
            return cutter;
        }

        PJD CreateDefaultRoughCutter()
        {
            var cutter = new PJD();
            var hw = MFW.SDL + MFW.HUL;
            cutter.MJCT = new DoubleRange(-0.5 * hw, 1.5 * hw);
            return cutter;
        }

        /// <summary>
        /// Replaces both flank configurations at once. A null element is passed through unchanged
        /// to the TMD constructor.
        /// </summary>
        public void PIMT(XmlElement concaveElement, XmlElement convexElement)
        {
            concaveConfig = new TMD(concaveElement, this, ActiveConicalFlank.Drive);
            convexConfig = new TMD(convexElement, this, ActiveConicalFlank.Coast);
        }

        /// <summary>
        /// Writes the child elements and attributes under the same names WHV reads, so a saved
        /// element can be loaded back. The saved finish machine name is whatever BLMT returns,
        /// which may be the database's ZTET item and not the stored field.
        /// </summary>
        protected override void YGO(XmlElement element)
        {
            base.YGO(element);
            XIMT.ZHV(element, "Concave");
            AIMT.ZHV(element, "Convex");
            XmlElement pinionFinishNode = HRV.WT(element, "PinionFinishCutter");
            ELMT.ZHV(pinionFinishNode);
            XmlElement pinionRoughNode = HRV.WT(element, "PinionRoughCutter");
            JLMT.ZHV(pinionRoughNode);
            XmlElement pinionRoughMachineNode = HRV.WT(element, "PinionRoughMachineSetting");
            YLMT.ZHV(pinionRoughMachineNode);
            HRV.NT(element, "PinionFinishManufacturingMachine", BLMT.Name);
            HRV.NT(element, "PinionRoughManufacturingMachine", SLMT.Name);
        }

        [Browsable(false)]
        [ExpandableProperty("Mesh Config")]
        public MMD UAMT
        {
            // Casts the first JTGT entry to MMD, so that entry must be an MMD or the cast throws
            // InvalidCastException.
            get { return (MMD)JTGT[0]; }
        }

        public YDD MIMT
        {
            get { return QTGT.MIMT; }
        }

        /// <summary>
        /// The base is disposed first. Nulling the machines then goes through their setters, which
        /// unregister ZBMT from each machine. A null value triggers no LTV.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            BLMT = null;
            SLMT = null;
        }

        [ExpandableProperty("Pinion Concave (OB) Configuration")]
        public TMD XIMT
        {
            get { return concaveConfig; }
        }

        [ExpandableProperty("Pinion Convex (IB) Configuration")]
        public TMD AIMT
        {
            get { return convexConfig; }
        }

        /// <summary>
        /// Concave returns the concave config; any other ConicalFlanks value, not only Convex,
        /// returns the convex one.
        /// </summary>
        public TMD MLMT(ConicalFlanks flank)
        {
            switch (flank)
            {
                case ConicalFlanks.Concave:
                    {
                        return XIMT;
                    }
                default:
                    {
                        return AIMT;
                    }
            }
        }

        [ExpandableProperty("Pinion Finish Cutter")]
        public AJD ELMT
        {
            get { return finishCutter; }
            // Moves the QXM subscription from the old cutter to the new one. LTV runs only when an
            // existing cutter is replaced by a non-null one, not on the first assignment.
            // Assigning null unsubscribes and leaves no cutter.
            set
            {
                bool isFirst = true;
                if (finishCutter != null)
                {
                    finishCutter.QXM -= HandleFinishCutterChanged;
                    isFirst = false;
                }
                finishCutter = value;
                if (finishCutter != null)
                {
                    if (isFirst == false)
                    {
                        LTV();
                    }
                    finishCutter.QXM += HandleFinishCutterChanged;
                }
            }
        }

        [ExpandableProperty("Pinion Rough Cutter")]
        public PJD JLMT
        {
            get { return roughCutter; }
            // EWMT runs on every assignment, including null and the first one made by the
            // constructor, when YLMT is still null.
            set
            {
                bool isFirst = true;
                if (roughCutter != null)
                {
                    roughCutter.QXM -= HandleRoughCutterChanged;
                    isFirst = false;
                }
                roughCutter = value;
                EWMT();
                if (roughCutter != null)
                {
                    if (isFirst == false)
                    {
                        EWMT();
                    }
                    roughCutter.QXM += HandleRoughCutterChanged;
                }
            }
        }

        void HandleFinishCutterChanged(object sender, EventArgs e)
        {
            LTV();
        }

        /// <summary>
        /// Concave finish stock grid, built from XIMT.KSMT the first time Cache.FT misses and then
        /// returned from Cache until that key is cleared.
        /// </summary>
        public ZED[,] RLMT
        {
            get
            {
                ZED[,] grid;
                if (!Cache.FT("FinishStockGridConcave", out grid))
                {
                    OED[,] stocks = XIMT.KSMT;
                    Cache["FinishStockGridConcave"] = grid = CreateStockGrid(stocks);
                }
                return grid;
            }
        }

        /// <summary>
        /// Convex counterpart of RLMT, built from AIMT.KSMT under its own cache key.
        /// </summary>
        public ZED[,] KLMT
        {
            get
            {
                ZED[,] grid;
                if (!Cache.FT("FinishStockGridConvex", out grid))
                {
                    OED[,] stocks = AIMT.KSMT;
                    Cache["FinishStockGridConvex"] = grid = CreateStockGrid(stocks);
                }
                return grid;
            }
        }

        /// <summary>
        /// The flank of element [0, 0] is applied to every grid point, so an empty array throws
        /// IndexOutOfRangeException. Each ZED gets this config, that flank, the point's QOA and
        /// JZP.BT applied to the point through a local passed by ref.
        /// </summary>
        ZED[,] CreateStockGrid(OED[,] stocks)
        {
            var flank = stocks[0, 0].RM;
            return VUV.AD<OED, ZED>(stocks, stock =>
            {
                var point = stock.UM;
                return new ZED(this, flank, stock.UM.QOA, JZP.BT(ref point));
            });
        }

        /// <summary>
        /// All stock values of both flanks, with no filtering.
        /// </summary>
        public List<double> FLMT
        {
            get { return XLMT(false); }
        }

        /// <summary>
        /// Concave values come first, then convex, each in the order the per-flank overload
        /// produces.
        /// </summary>
        public List<double> XLMT(bool onlyBelowMinimum)
        {
            var stocks = new List<double>();
            stocks.AddRange(XLMT(onlyBelowMinimum, ConicalFlanks.Concave));
            stocks.AddRange(XLMT(onlyBelowMinimum, ConicalFlanks.Convex));
            return stocks;
        }

        /// <summary>
        /// Row 0 is added first, unconditionally, column by column. The row loop then runs from the
        /// last row back to row 0 and adds a value only when it is below YLMT.DGET or
        /// onlyBelowMinimum is false. With onlyBelowMinimum false, row 0 therefore appears twice.
        /// Row and column counts are read from RLMT for both flanks.
        /// </summary>
        public List<double> XLMT(bool onlyBelowMinimum, ConicalFlanks flank)
        {
            var result = new List<double>();
            double stock;
            var stocks = flank == ConicalFlanks.Concave ? XIMT.KSMT : AIMT.KSMT;
            var finishGrid = flank == ConicalFlanks.Concave ? RLMT : KLMT;
            for (int iCol = 0; iCol < RLMT.GetLength(1); ++iCol)
            {
                const int firstRow = 0;
                stock = NLMT(stocks[firstRow, iCol], finishGrid[firstRow, iCol]);
                result.Add(stock);
            }
            for (int iRow = RLMT.GetLength(0) - 1; iRow >= 0; --iRow)
            {
                for (int iCol = 0; iCol < RLMT.GetLength(1); ++iCol)
                {
                    stock = NLMT(stocks[iRow, iCol], finishGrid[iRow, iCol]);
                    if (stock < YLMT.DGET || !onlyBelowMinimum)
                    {
                        result.Add(stock);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Cache.AT is called on both grid keys before the stock list is built. Negative stocks
        /// count a hundredfold in the sum. For example, stocks 0.1, 0.2 and -0.05 give sum = 0.3 -
        /// 5 = -4.7, min = -0.05 and max = 0.2, so the result is 3 * 0.25 / -4.7 ≈ -0.16.
        /// </summary>
        public double ALMT(bool onlyBelowMinimum)
        {
            Cache.AT("FinishStockGridConcave");
            Cache.AT("FinishStockGridConvex");
            var sum = 0.0;
            var max = double.NaN;
            var min = double.NaN;
            double count = 0;
            var finishStock = XLMT(onlyBelowMinimum);
            foreach (var stock in finishStock)
            {
                if (stock < 0)
                {
                    sum += stock * 100;
                }
                else
                {
                    sum += stock;
                }
                // min and max start as NaN, so the first stock seeds both. With an empty list they
                // stay NaN and the result is NaN.
                if (double.IsNaN(min))
                {
                    min = stock;
                }
                else
                {
                    min = Math.Min(min, stock);
                }
                if (double.IsNaN(max))
                {
                    max = stock;
                }
                else
                {
                    max = Math.Max(max, stock);
                }
                count++;
            }
            double areaAverage = count * (max - min) / sum;
            return areaAverage;
        }

        /// <summary>
        /// Returns each stock's margin over YLMT.DGET, concave then convex. For example, a stock of
        /// 0.08 with DGET 0.05 gives 0.03.
        /// </summary>
        public List<double> ILMT()
        {
            var concaveStocks = XLMT(false, ConicalFlanks.Concave);
            var convexStocks = XLMT(false, ConicalFlanks.Convex);
            var result = new List<double>();
            var total = YLMT.DGET;
            foreach (var stock in concaveStocks)
            {
                result.Add(stock - total);
            }
            foreach (var stock in convexStocks)
            {
                result.Add(stock - total);
            }
            return result;
        }

        /// <summary>
        /// Blends the two scores linearly. Weight 0.3 gives 0.3 × below-minimum score + 0.7 ×
        /// overall score. A weight of exactly 0 skips the below-minimum pass and a weight of
        /// exactly 1 skips the overall pass, so each skipped score contributes 0.
        /// </summary>
        public double PLMT(double weight)
        {
            var belowMinimumScore = 0.0;
            var overallScore = 0.0;
            if (weight != 0)
            {
                belowMinimumScore = PLMT(true);
            }
            if (weight != 1)
            {
                overallScore = PLMT(false);
            }
            return belowMinimumScore * weight + overallScore * (1 - weight);
        }

        /// <summary>
        /// Scores the spread of finish stock as the larger of the two flank variances. The averages
        /// always come from the unfiltered lists, even when only below-minimum stocks are scored.
        /// If the filtered list is empty, its variance is 0 divided by 0, which is NaN.
        /// </summary>
        public double PLMT(bool onlyBelowMinimum)
        {
            Cache.AT("FinishStockGridConcave");
            Cache.AT("FinishStockGridConvex");
            var concaveStocks = XLMT(onlyBelowMinimum, ConicalFlanks.Concave);
            var convexStocks = XLMT(onlyBelowMinimum, ConicalFlanks.Convex);
            var concaveAverage = XLMT(false, ConicalFlanks.Concave).Average();
            var convexAverage = XLMT(false, ConicalFlanks.Convex).Average();
            var concaveVariance = 0.0;
            var convexVariance = 0.0;
            var belowMinimumCount = 0;
            double result;
            foreach (double stock in concaveStocks)
            {
                var value = stock;
                // A stock below DGET is pushed far from the average. With DGET 0.05, a stock of
                // 0.02 becomes (0.02 - 0.05) * -1E+12 = 3E+10 before it is squared.
                if (stock < YLMT.DGET)
                {
                    belowMinimumCount++;
                    value -= YLMT.DGET;
                    value *= -1E+12;
                }
                concaveVariance += Math.Pow(value - concaveAverage, 2);
            }
            concaveVariance /= concaveStocks.Count;
            foreach (double stock in convexStocks)
            {
                var value = stock;
                if (stock < YLMT.DGET)
                {
                    belowMinimumCount++;
                    value -= YLMT.DGET;
                    value *= -1E+12;
                }
                convexVariance += Math.Pow(value - convexAverage, 2);
            }
            convexVariance /= convexStocks.Count;
            result = Math.Max(concaveVariance, convexVariance);
            // Each below-minimum stock on either flank multiplies the result by e. Two such stocks
            // scale it by e² ≈ 7.39.
            if (belowMinimumCount != 0)
            {
                result *= Math.Pow(Math.E, belowMinimumCount);
            }
            return result;
        }

        /// <summary>
        /// Projects the gap between the grid point and the stock point onto the stock normal,
        /// scaled by MFW.NQCT for the flank. Point and normal are first transformed by
        /// UAMT.GAGT.LRCT for that flank. Only the ROA and IOA components are used. For example,
        /// grid (1.0, 2.0), point (0.9, 1.95), normal (0.6, 0.8) and fac 1 give 0.06 + 0.04 = 0.10.
        /// </summary>
        public double NLMT(OED stock, ZED gridPoint)
        {
            var point = stock.UM;
            var normal = stock.EM;
            var fac = MFW.NQCT(stock.RM);
            point = JZP.CT(ref point, UAMT.GAGT.LRCT(stock.RM));
            normal = normal.WJUG(UAMT.GAGT.LRCT(stock.RM));
            var result = fac * ((gridPoint.UM.ROA - point.ROA) * normal.ROA + (gridPoint.UM.IOA - point.IOA) * normal.IOA);
            return result;
        }

        /// <summary>
        /// Built on first access and then served from Cache. ShowActualMachineSettingStatus reads
        /// it, so a status update creates it if it is absent.
        /// </summary>
        public TED OLMT
        {
            get
            {
                var key = "PinionFinishConcaveActualMachineSetting";
                TED setting;
                if (!Cache.FT(key, out setting))
                {
                    Cache[key] = setting = new TED(this, ActiveConicalFlank.Drive);
                }
                return setting;
            }
        }

        public TED VLMT
        {
            get
            {
                var key = "PinionFinishConvexActualMachineSetting";
                TED setting;
                if (!Cache.FT(key, out setting))
                {
                    Cache[key] = setting = new TED(this, ActiveConicalFlank.Coast);
                }
                return setting;
            }
        }

        [ExpandableProperty("Pinion Cutter Parameters Concave")]
        public KDD LLMT
        {
            get { return XIMT.QZMT; }
        }

        [ExpandableProperty("Pinion Cutter Parameters Convex")]
        public KDD WLMT
        {
            get { return AIMT.QZMT; }
        }

        [ExpandableProperty("Pinion Rough Machine Setting")]
        public DED YLMT
        {
            get { return roughMachineSetting; }
        }

        /// <summary>
        /// When QTGT.MFW.IXCT holds, the getter returns the database's ZTET item and ignores the
        /// stored field. The setter still stores the field and moves the ZBMT registration, with
        /// LTV only when one machine replaces another.
        /// </summary>
        public DDD BLMT
        {
            get
            {
                if (QTGT.MFW.IXCT)
                {
                    var db = HED.Instance;
                    return db[db.ZTET];
                }
                return finishMachine;
            }
            set
            {
                bool isFirst = true;
                if (finishMachine != null)
                {
                    finishMachine.UNS(this, ZBMT);
                    isFirst = false;
                }
                finishMachine = value;
                if (finishMachine != null)
                {
                    if (!isFirst)
                    {
                        LTV();
                    }
                    finishMachine.DNS(this, ZBMT);
                }
            }
        }

        [SFL("Pinion Finish Manufacturing Machine")]
        public DatabaseWithSelectedItem ZLMT
        {
            get { return new DatabaseWithSelectedItem(HED.Instance, BLMT); }
            // The selected item is cast to DDD, so a selection of another type throws
            // InvalidCastException.
            set { BLMT = (DDD)value.SelectedItem; }
        }

        public DDD SLMT
        {
            get { return roughMachine; }
            // Same pattern as BLMT: ZBMT moves from the old machine to the new one, and LTV runs
            // only on a replacement, never on the first assignment.
            set
            {
                bool isFirst = true;
                if (roughMachine != null)
                {
                    roughMachine.UNS(this, ZBMT);
                    isFirst = false;
                }
                roughMachine = value;
                if (roughMachine != null)
                {
                    if (isFirst == false)
                    {
                        LTV();
                    }
                    roughMachine.DNS(this, ZBMT);
                }
            }
        }

        [SFL("Pinion Rough Manufacturing Machine")]
        public DatabaseWithSelectedItem HWMT
        {
            get { return new DatabaseWithSelectedItem(HED.Instance, SLMT); }
            set { SLMT = (DDD)value.SelectedItem; }
        }

        /// <summary>
        /// Uses the stock table only when both the concave cutter parameters report FVMT and the
        /// rough setting reports BGET. Otherwise it gives a one-line red message.
        /// </summary>
        public PRE TWMT
        {
            get
            {
                var report = new PRE();
                if (!(XIMT.QZMT.FVMT && YLMT.BGET))
                {
                    report.FGO(new JRE("Pinion concave finish stock could not be calculated. ", Color.Red));
                }
                else
                {
                    report = DWMT(RLMT, XIMT.KSMT);
                }
                return report;
            }
        }

        /// <summary>
        /// Convex counterpart of TWMT, gated on AIMT.QZMT.FVMT and YLMT.BGET.
        /// </summary>
        public PRE GWMT
        {
            get
            {
                var report = new PRE();
                if (!(AIMT.QZMT.FVMT && YLMT.BGET))
                {
                    report.FGO(new JRE("Pinion convex finish stock could not be calculated. ", Color.Red));
                }
                else
                {
                    report = DWMT(KLMT, AIMT.KSMT);
                }
                return report;
            }
        }

        /// <summary>
        /// The title spans nCol + 1 columns because the first column holds the row labels. Drive on
        /// the first stock selects the concave title. Rows and columns are numbered from 1, and
        /// each cell is the NLMT stock formatted by SCV.SD.CXY.
        /// </summary>
        public PRE DWMT(ZED[,] grid, OED[,] stocks)
        {
            var report = new PRE();
            var nRow = grid.GetLength(0);
            var nCol = grid.GetLength(1);
            if (stocks[0, 0].RM == ActiveConicalFlank.Drive)
            {
                report.AXPT("Pinion Concave Finish Stock " + SCV.SD.QMQG.HTMLSymbolWithBrackets, nCol + 1);
            }
            else
            {
                report.AXPT("Pinion Convex Finish Stock " + SCV.SD.QMQG.HTMLSymbolWithBrackets, nCol + 1);
            }
            var row = new BRE();
            row.FAPT("Row \\ Col");
            for (int i = 0; i < nCol; i++)
            {
                row.FAPT(i + 1);
            }
            report.ONB(row);
            for (int iRow = 0; iRow < nRow; iRow++)
            {
                row = new BRE();
                row.FAPT(iRow + 1);
                for (int iCol = 0; iCol < nCol; iCol++)
                {
                    var stock = NLMT(stocks[iRow, iCol], grid[iRow, iCol]);
                    row.FAPT(SCV.SD.CXY(stock, true));
                }
                report.ONB(row);
            }
            return report;
        }

        /// <summary>
        /// Only clears the two grid cache entries and calls base.BFV. The actual machine settings
        /// and geometry stay cached.
        /// </summary>
        public void UWMT()
        {
            ClearFinishStockGrids();
        }

        private void HandleRoughCutterChanged(object sender, EventArgs e)
        {
            EWMT();
        }

        /// <summary>
        /// The null-conditional call covers the constructor path, where the rough cutter is
        /// assigned before the rough machine setting exists.
        /// </summary>
        public void EWMT()
        {
            base.BFV();
            YLMT?.ZFY();
        }

        /// <summary>
        /// The rough setting is handled first, then each flank's BFV, and base.BFV last.
        /// </summary>
        public void IIMT()
        {
            YLMT?.OAV();
            XIMT.BFV();
            AIMT.BFV();
            base.BFV();
        }

        /// <summary>
        /// Runs the base step, then IIMT, then the grid reset, and calls KAMT on each flank last.
        /// </summary>
        public override void IOO()
        {
            base.IOO();
            IIMT();
            ClearFinishStockGrids();
            XIMT.KAMT();
            AIMT.KAMT();
        }

        private void ClearFinishStockGrids()
        {
            Cache.AT("FinishStockGridConcave");
            Cache.AT("FinishStockGridConvex");
            base.BFV();
        }

        /// <summary>
        /// Base status first, then the cutter and actual setting checks, then the flank and rough
        /// setting statuses merged in. Finish stock is checked only when status.EHGT is false after
        /// those merges, and the machine check runs last.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            ShowFinishCutterStatus(status);
            ShowActualMachineSettingStatus(status);
            status.FZRG(XIMT.Status);
            status.FZRG(AIMT.Status);
            status.FZRG(YLMT.Status);
            if (!status.EHGT)
            {
                ShowFinishStockStatus(status);
            }
            ShowManufacturingMachineStatus(status);
        }

        /// <summary>
        /// Each flag adds one message and attaches a fix that sets the matching edge radius to 99%
        /// of the reported value. For example, a reported radius of 2.0 gives a fix of 1.98. Both
        /// branches use the ConcaveEdgeRadiusTooLarge text.
        /// </summary>
        void ShowFinishCutterStatus(HAL status)
        {
            if (MFW.QTGT.GTL)
            {
                return;
            }
            if (ELMT.QDET)
            {
                var radius = ELMT.CDET(ActiveConicalFlank.Drive);
                var message = PXL.ET(status, ConcaveEdgeRadiusTooLarge, SCV.SD.TEQG(radius, true));
                message.YBRG = () => new AOV[] { PropertyFixes.Create<AJD, double, double>(ELMT, x => x.EKL, 0.99 * radius) };
            }
            if (ELMT.RDET)
            {
                var radius = ELMT.CDET(ActiveConicalFlank.Coast);
                var message = PXL.ET(status, ConcaveEdgeRadiusTooLarge, SCV.SD.TEQG(radius, true));
                message.YBRG = () => new AOV[] { PropertyFixes.Create<AJD, double, double>(ELMT, x => x.JKL, 0.99 * radius) };
            }
        }

        /// <summary>
        /// Adds at most one message per flank, because the loop breaks at the first stock below
        /// YLMT.DGET. The message shows DGET itself, not the offending stock.
        /// </summary>
        private void ShowFinishStockStatus(HAL status)
        {
            if (MFW.QTGT.GTL)
            {
                return;
            }
            var concaveStocks = XLMT(false, ConicalFlanks.Concave);
            var convexStocks = XLMT(false, ConicalFlanks.Convex);
            foreach (var stock in concaveStocks)
            {
                if (stock < YLMT.DGET)
                {
                    PXL.JT(status, ConcaveStockBelowMinimum, SCV.SD.GEQG(YLMT.DGET, true));
                    break;
                }
            }
            foreach (var stock in convexStocks)
            {
                if (stock < YLMT.DGET)
                {
                    PXL.JT(status, ConvexStockBelowMinimum, SCV.SD.GEQG(YLMT.DGET, true));
                    break;
                }
            }
        }

        /// <summary>
        /// One CPD message is added if either flank's actual setting lacks MT. Reading OLMT and
        /// VLMT here may build and cache them.
        /// </summary>
        void ShowActualMachineSettingStatus(HAL status)
        {
            if (MFW.QTGT.GTL)
            {
                return;
            }
            if (!OLMT.MT || !VLMT.MT)
            {
                PXL.ET(status, CPD);
            }
        }

        void ShowManufacturingMachineStatus(HAL status)
        {
            if (MFW.QTGT.GTL)
            {
                return;
            }
            // Curved blades cannot be used with the CALLEMEX setting method. Both flanks' VAMT
            // flags are cleared as well as the status message being added.
            if (ELMT.EMCT != CutterBladeType.Straight && QTGT.WTET == ConicalMachineSettingCalculationMethods.CALLEMEX)
            {
                PXL.ET(status, KPD);
                XIMT.VAMT = false;
                AIMT.VAMT = false;
            }
        }

        /// <summary>
        /// The two checks are independent and compare by reference, so an item used as both
        /// machines is replaced in both. The finish machine is compared through the BLMT getter,
        /// which can differ from the stored field.
        /// </summary>
        public override void ReplaceItem(object oldItem, object newItem)
        {
            if (BLMT == oldItem)
            {
                BLMT = (DDD)newItem;
            }
            if (SLMT == oldItem)
            {
                SLMT = (DDD)newItem;
            }
        }

        /// <summary>
        /// Yields the base items, then the finish and rough machines. These may be the DDD.EPMT
        /// defaults.
        /// </summary>
        public override IEnumerable<WGW> QTV()
        {
            foreach (var item in base.QTV())
            {
                yield return item;
            }
            yield return BLMT;
            yield return SLMT;
        }

        /// <summary>
        /// Manufactured geometry pairs a concave and a convex GRU built from MFW and QTGT. It is
        /// cached under "ManufacturedGeometry", a key that none of this class's reset methods
        /// clear.
        /// </summary>
        public override IPU VFV
        {
            get
            {
                var key = "ManufacturedGeometry";
                IPU geometry;
                if (!Cache.FT(key, out geometry))
                {
                    var geomConcave = new GRU(MFW, QTGT, ConicalFlanks.Concave);
                    var geomConvex = new GRU(MFW, QTGT, ConicalFlanks.Convex);
                    Cache[key] = geometry = new JPU(geomConcave, geomConvex);
                }
                return geometry;
            }
        }

        /// <summary>
        /// Writes four text files into the given folder. The concave configuration supplies the
        /// pinion concave and wheel convex files, and the convex configuration the pinion convex
        /// and wheel concave files. A true argument selects the pinion output and false the wheel
        /// output. model chooses HSMT over FWMT.
        /// </summary>
        public void FWMT(string path, bool model)
        {
            var pinionConvex = Path.Combine(path, "Pinion Convex.txt");
            var pinionConcave = Path.Combine(path, "Pinion Concave.txt");
            var wheelConvex = Path.Combine(path, "Wheel Convex.txt");
            var wheelConcave = Path.Combine(path, "Wheel Concave.txt");
            if (model)
            {
                HEV.GT(XIMT.HSMT(true), pinionConcave);
                HEV.GT(XIMT.HSMT(false), wheelConvex);
                HEV.GT(AIMT.HSMT(true), pinionConvex);
                HEV.GT(AIMT.HSMT(false), wheelConcave);
            }
            else
            {
                HEV.GT(XIMT.FWMT(true), pinionConcave);
                HEV.GT(XIMT.FWMT(false), wheelConvex);
                HEV.GT(AIMT.FWMT(true), pinionConvex);
                HEV.GT(AIMT.FWMT(false), wheelConcave);
            }
        }

        /// <summary>
        /// The machine selectors, both cutter parameter sets, the rough setting and both cutters
        /// are added only when QTGT.MFW.GTL holds. The status methods above skip their checks under
        /// the same kind of condition.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                if (QTGT.MFW.GTL)
                {
                    yield return () => HWMT;
                    yield return () => ZLMT;
                    yield return () => LLMT;
                    yield return () => WLMT;
                    yield return () => YLMT;
                    yield return () => JLMT;
                    yield return () => ELMT;
                }
            }
        }

        /// <summary>
        /// The per-flank cutter parameter properties are always added after whatever the base
        /// lists.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
        {
            get
            {
                foreach (var property in base.hiddenReportableProperties)
                {
                    yield return property;
                }
                yield return () => LLMT;
                yield return () => WLMT;
            }
        }

        /// <summary>
        /// The report is laid out eight columns wide. Each border percentage takes a four-column
        /// label and a four-column value formatted by SCV.MD. The flank entries carry the ids
        /// "ConvexFlank" and "ConcaveFlank", and the closing RQE refers to "ConcaveFlank".
        /// </summary>
        public PRE XWMT(TDD border, bool extended)
        {
            var report = new PRE();
            report.AXPT("Measurements Report for " + MFW.Name, 8);
            report.ONB(new WRE(new XRE(SQE.BKPT(MFW.Name + " Convex Flank"), "ConvexFlank"), 8, 1));
            report.ONB(new WRE(new XRE(SQE.BKPT(MFW.Name + " Concave Flank"), "ConcaveFlank"), 8, 1));
            report.JXPT(8);
            report.IXPT("Measurement Border", 8);
            report.JXPT(8);
            report.ONB(new WRE("Percent of Working Depth at Tip", 4, 1), new WRE(SCV.MD.GEQG(border.PercentOfWorkingDepthAtTip, true), 4, 1));
            report.ONB(new WRE("Percent of Working Depth at Root", 4, 1), new WRE(SCV.MD.GEQG(border.PercentOfWorkingDepthAtRoot, true), 4, 1));
            report.ONB(new WRE("Percent of Face Width at Toe", 4, 1), new WRE(SCV.MD.GEQG(border.PercentOfFaceWidthAtToe, true), 4, 1));
            report.ONB(new WRE("Percent of Face Width at Heel", 4, 1), new WRE(SCV.MD.GEQG(border.PercentOfFaceWidthAtHeel, true), 4, 1));
            report.JXPT(8);
            report.FGO(new RQE("ConcaveFlank"));
            return report;
        }
    }
}
