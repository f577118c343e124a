/*
 * Builds a second copy of a gear design and hands its cutter to a numerical search, then compares
 * the result with the original design. The constructor takes the copy from a KKD cutter database
 * and gives it a clone of the original cutter named "(Optimised)". OMET runs Optimise, which
 * passes YMET to a VUN as the function to evaluate; YMET returns the critical-section product plus
 * large penalties, and a lower result counts as better. Afterwards ZMET, CGHT and CreateDrawable
 * read the original and optimised analyses side by side, and NMET copies the cutter back. WMET
 * must be set before OMET, because YMET, IMUT and the report all branch on it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Materials;
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX
{
    /// <summary>
    /// Optimises the cutter edge shape to improve the gear fillet.
    /// </summary>
    public sealed class PRD : XYM, CYM, IDisposable
    {
        #region Fields .............................................
        /// <summary>
        /// Holds the copy that the search changes; not readonly because Dispose passes it by ref to
        /// IQV.XG.
        /// </summary>
        JKD m_optimisedDesign;
        /// <summary>
        /// Cache for IMUT; null until the first read and never cleared afterwards.
        /// </summary>
        double? m_criticalSectionParameter;
        readonly JKD m_originalDesign;
        YQE m_errorReport;
        /// <summary>
        /// Set to true only at the end of a completed Optimise run; every early return or exception
        /// leaves it false.
        /// </summary>
        bool m_succeeded;
        bool m_filletOptimised;
        CALLEMEX.Gears.Manufacturing.Cylindrical.FilletOptimisationMethods m_method;
        #endregion
        #region Constructors .......................................
        public PRD(JKD design)
        {
            m_originalDesign = design;

            // The KKD database is built from the design's QTGT and from BNL.QTGT, so the design it
            // holds is separate from m_originalDesign.
            KKD cutterDb = KUL.QT(design.QTGT, x => new KKD(x, design.BNL.QTGT));

            // Picks the design in the new database whose BNL equals the original's; Single throws
            // if there is no match or more than one.
            m_optimisedDesign = cutterDb.NTGT
                .Single(x => x.BNL == design.BNL);

            // m_optimisedDesign must be assigned first, because OptimisedDesign reads it here and
            // the OptimisedCutter setter below writes into it.
            IYD clone = (IYD)((VTW)(ERD.TT(OptimisedDesign.PEET)))
                .PBW(OriginalCutter.Name + " (Optimised)", (LTW)OriginalCutter);
            // From here on the optimised design's DJET is the named clone, and the original cutter
            // stays with m_originalDesign.
            OptimisedCutter = clone;
        }
        #endregion
        #region Properties .........................................
        internal bool MMET
        {
            get { return m_filletOptimised; }
            set { m_filletOptimised = value; }
        }
        JKD OptimisedDesign
        {
            get { return m_optimisedDesign; }
        }
        JCU Gear
        {
            get { return OptimisedDesign.MFW; }
        }
        IYD OriginalCutter
        {
            get { return m_originalDesign.DJET; }
        }
        /// <summary>
        /// The original getters read QKQT and UKQT from WJET, while the optimised ones read JKQT
        /// and DKQT; swapping them changes which data every comparison uses.
        /// </summary>
        GZD OriginalAnalysis
        {
            get { return m_originalDesign.WJET.QKQT; }
        }
        RSD OriginalProfile
        {
            get { return m_originalDesign.WJET.UKQT; }
        }
        IYD OptimisedCutter
        {
            get { return m_optimisedDesign.DJET; }
            set { m_optimisedDesign.DJET = value; }
        }
        AWD OptimisedCutterDrawing
        {
            get { return OptimisedCutter.FPV.DOV(); }
        }
        AWD OriginalCutterDrawing
        {
            get { return OriginalCutter.FPV.DOV(); }
        }
        GZD OptimisedAnalysis
        {
            get { return m_optimisedDesign.WJET.JKQT; }
        }
        RSD OptimisedProfile
        {
            get { return m_optimisedDesign.WJET.DKQT; }
        }
        /// <summary>
        /// Places a fillet point in report coordinates and offsets Y by half of
        /// OriginalProfile.OUQT. When Gear.AGY is false, the point is first passed through HZP.PT
        /// with Math.PI / Gear.SYO and then GJUG.
        /// </summary>
        UZP TransformFilletPoint(UZP point)
        {
            UZP pp;
            if (Gear.AGY)
            {
                // In this branch the half-OUQT offset is added before TJUG; in the other it is
                // subtracted after GJUG, so the offset is applied in different frames.
                pp = new UZP(point.QOA, point.ROA + OriginalProfile.OUQT / 2).TJUG();
            }
            else
            {
                UZP temp = HZP.PT(point, Math.PI / Gear.SYO).GJUG();
                pp = new UZP(temp.QOA, temp.ROA - OriginalProfile.OUQT / 2);
            }
            return pp;
        }
        CEN OriginalFilletPoints
        {
            get
            {
                // Builds a new list on each read, in the order of HEQT, with every point passed
                // through TransformFilletPoint.
                CEN points = new CEN();
                foreach (var ii in m_originalDesign.WJET.UKQT.HEQT)
                {
                    UZP pp = TransformFilletPoint(ii);
                    points.FGO(pp);
                }
                return points;
            }
        }
        CEN OptimisedFilletPoints
        {
            get
            {
                // Same as OriginalFilletPoints, but reads the optimised profile's HEQT.
                CEN points = new CEN();
                foreach (var ii in OptimisedProfile.HEQT)
                {
                    UZP pp = TransformFilletPoint(ii);
                    points.FGO(pp);
                }
                return points;
            }
        }
        #endregion
        #region Methods ............................................
        public void NMET()
        {
            // Hands the optimised cutter to the original design; clearing the optimised reference
            // afterwards leaves it owned by the original design only.
            m_originalDesign.DJET = OptimisedCutter;
            if (m_optimisedDesign.LYHT == CylindricalMftFinishingMethods.FormWheelGrinding)
            {
                // For form wheel grinding IQET is part of the search (see Optimise), so it is
                // copied back as well.
                m_originalDesign.IQET = m_optimisedDesign.IQET;
            }
            OptimisedCutter = null;
        }
        public bool OMET(TaskProgress progress)
        {
            string tt;
            // The message is discarded; failures are reported through ErrorReport, which CGHT
            // returns when Succeeded is false.
            Optimise(progress, out tt);
            return Succeeded;
        }
        bool Succeeded
        {
            get { return m_succeeded; }
        }
        void Optimise(TaskProgress progress, out string message)
        {
            // KWRT here and RWRT(true) in the finally block bracket the whole run, so RWRT runs on
            // early returns and on exceptions too.
            Gear.QTGT.KWRT();
            try
            {
                m_succeeded = false;

                bool isOk;
                // Evaluates the design before GNV touches the cutter, so a bad starting design is
                // reported as such.
                IComparable value = YMET(out isOk, out message);
                if (!isOk)
                {
                    ErrorReport = new YQE(new JRE("Error Optimising Fillet, check original design is valid: " + message));
                    return;
                }

                // After GNV the cutter is evaluated again, so that the search starts only from a
                // valid state.
                OptimisedCutter.GNV();

                value = YMET(out isOk, out message);

                if (!isOk)
                {
                    ErrorReport = new YQE(new JRE("Error Optimising Fillet, check original design is valid: " + message));
                    return;
                }

                // The cutter's TNV values are the starting point; VUN calls YMET for each trial
                // point.
                var initialGuess = OptimisedCutter.TNV;

                if (m_optimisedDesign.LYHT == CylindricalMftFinishingMethods.FormWheelGrinding)
                {
                    // For form wheel grinding, an IUN.AT entry built from IQET, with the range
                    // 0.01 to 1 and 0.01, is passed to XT together with the guess.
                    initialGuess = initialGuess.XT(IUN.AT(x => x.IQET, m_optimisedDesign,
                        new MathUtility.DoubleRange(0.01, 1),
                        0.01)).ToArray();
                }

                VUN r = new VUN(YMET, initialGuess);
                r.RQ = 15;
                // Progress advances by one for each HD event that VUN raises.
                r.HD += (_, __) => progress.IncrementProgress(1);
                r.NQ();
                // Re-evaluates the design that NQ leaves in place, so Succeeded reflects that
                // final state rather than any trial point.
                var resultValue = YMET(out isOk, out message);
                m_succeeded = isOk;
            }
            catch(MathUtility.Exceptions.CannotInterpolateException ex)
            {
                // Only CannotInterpolateException fills ErrorReport before being rethrown; other
                // exceptions propagate with ErrorReport unchanged.
                ErrorReport = new YQE(SQE.WKPT("Failed: " + ex.Message));
                throw;
            }
            finally
            {
                Gear.QTGT.RWRT(true);
            }
        }
        /// <summary>
        /// Objective for the search: it refreshes the optimised design, rejects it with NaN on any
        /// status error, and otherwise returns the critical-section product plus three penalties.
        /// isValid can end false without a NaN return, because tip interference and a NaN product
        /// still fall through to the sum.
        /// </summary>
        public IComparable YMET(out bool isValid, out string message)
        {
            message = "";

            // LTV runs on every call, so each evaluation sees the current cutter values.
            m_optimisedDesign.LTV();

            if (OptimisedCutter.FPV.Status.EHGT)
            {
                message = OptimisedCutter.FPV.Status.ToString();
                isValid = false;
                return double.NaN;
            }

            if (OptimisedAnalysis.XMQT.EHGT)
            {
                message = OptimisedAnalysis.XMQT.ToString();
                isValid = false;
                return double.NaN;
            }
            double valInit = CriticalSectionValue(OptimisedAnalysis);
            // A NaN product marks the result invalid but does not return early; the NaN then
            // carries through the sum at the end.
            isValid = !double.IsNaN(valInit);
            NSD wj = m_optimisedDesign.ZJET;

            if (OptimisedProfile.MMQT.ET())
            {
                isValid = false;
                message = "Tip interference.";
            }

            // Scales each shortfall into a large penalty, so any breach outweighs a change in the
            // product.
            double max = 1e6;
            double err1 = 0;
            double err2, err3;

            // With no ZJET result, the stub penalty stays 0 and the tip check reads WJET instead.
            // A finishing simulation with errors (no suitable finish cutter) has no shape to read.
            if (wj != null && wj.DKQT.XMQT.EHGT)
            {
                message = wj.DKQT.XMQT.ToString();
                isValid = false;
                return double.NaN;
            }
            if (wj != null)
            {
                const double StubLimit = 5e-6;
                // For example, AJQT = 2e-6 is 3e-6 below the limit, which gives err1 = 1e6 * 3e-6
                // = 3; at or above 5e-6 the penalty is 0.
                err1 = max * Math.Max(0, StubLimit - wj.DKQT.AJQT);
            }
            else
            {
                wj = m_optimisedDesign.WJET;
            }

            const double tipLimit = 125e-6;
            // For example, ZRQT = 100e-6 gives err2 = 1e6 * 25e-6 = 25; wj is WJET here when ZJET
            // is null.
            err2 = max * Math.Max(0, tipLimit - wj.ZRQT);

            // Penalises the optimised MKQT.OUQT only where it exceeds the original BNL.TWO; e.g.
            // an excess of 0.001 adds 1000.
            err3 = max * Math.Max(0, m_optimisedDesign.WJET.MKQT.OUQT - m_originalDesign.BNL.TWO);

            return valInit + err2 + err1 + err3;
        }
        YQE ErrorReport
        {
            get { return m_errorReport; }
            set { m_errorReport = value; }
        }
        public double ZMET
        {
            get
            {
                // Returns NaN when the last run did not succeed or when either product is NaN.
                if (!Succeeded) return double.NaN;
                double cdj = CriticalSectionValue(OriginalAnalysis);
                double dvj = CriticalSectionValue(OptimisedAnalysis);
                if (double.IsNaN(dvj) || double.IsNaN(cdj)) return double.NaN;
                // Relative drop of the product: original 2.0 and optimised 1.8 give (2.0 - 1.8) /
                // 2.0 = 0.1, shown as the improvement; a rise gives a negative value.
                double improvement = (cdj - dvj) / cdj;
                return improvement;
            }
        }
        public YQE CGHT
        {
            get
            {
                // When Succeeded is false the ErrorReport is returned instead, which is still null
                // if no error was recorded.
                if (Succeeded)
                {
                    YQE report = new YQE();

                    if (double.IsNaN(ZMET))
                    {
                        report.FGO(new JRE("Optimisation could not find a suitable fillet. "));
                        return report;
                    }

                    const string topLink = "topLink";

                    // Anchor that every "Top of Page" link below points to.
                    report.FGO(new RQE(topLink));

                    PRE summaryTable = new PRE();

                    if(WMET == CALLEMEX.Gears.Manufacturing.Cylindrical.FilletOptimisationMethods.WorstISO)
                    {
                        summaryTable.IXPT("Worst ISO Critical Section", 4);
                    }
                    else
                    {
                        summaryTable.IXPT("ISO Critical Section", 4);
                    }
                    double cci, cch, fch, fci;
                    // ISO reads QGQT and RGQT at the cached IMUT; WorstISO reads DDQT and UDQT;
                    // any other method leaves all four NaN.
                    if (WMET == CALLEMEX.Gears.Manufacturing.Cylindrical.FilletOptimisationMethods.ISO)
                    {
                        cci = OriginalAnalysis.QGQT(IMUT);
                        cch = OriginalAnalysis.RGQT(IMUT);
                        fci = OptimisedAnalysis.QGQT(IMUT);
                        fch = OptimisedAnalysis.RGQT(IMUT);
                    }
                    else if(WMET == CALLEMEX.Gears.Manufacturing.Cylindrical.FilletOptimisationMethods.WorstISO)
                    {
                        cch = OriginalAnalysis.UDQT;
                        cci = OriginalAnalysis.DDQT;
                        fch = OptimisedAnalysis.UDQT;
                        fci = OptimisedAnalysis.DDQT;
                    }
                    else
                    {
                        cch = cci = fch = fci = double.NaN;
                    }

                    summaryTable.ONB("", "Original", "Optimised", "Improvement");
                    // The Improvement cell on the Y_S row holds ZMET, which is the change in the
                    // product, not in Y_S alone.
                    summaryTable.ONB("Y<sub>S</sub>",
                        SCV.VU.CXY(cch, true),
                        SCV.VU.CXY(fch, true),
                        SCV.MD.GEQG(ZMET, true));
                    summaryTable.ONB("Y<sub>F</sub>",
                        SCV.VU.CXY(cci, true),
                        SCV.VU.CXY(fci, true));
                    // This row is the same quantity that YMET returns as valInit before penalties.
                    summaryTable.ONB("Y<sub>S</sub>*Y<sub>F</sub>",
                        SCV.VU.CXY(CriticalSectionValue(OriginalAnalysis),
                        true),
                        SCV.VU.CXY(CriticalSectionValue(OptimisedAnalysis), true));

                    if (WMET == CALLEMEX.Gears.Manufacturing.Cylindrical.FilletOptimisationMethods.WorstISO)
                    {
                        // Sets TAPT on cell (2, 3) to 3, the Improvement cell of the Y_S row (after the title and the headings).
                        summaryTable.FCV(2, 3).TAPT = 3;
                        double cfn, cfe, cfp, ffn, ffe, ffp;
                        cfn = OriginalAnalysis.OTQT;
                        cfe = OriginalAnalysis.PTQT;
                        cfp = OriginalAnalysis.VTQT;
                        ffn = OptimisedAnalysis.OTQT;
                        ffe = OptimisedAnalysis.PTQT;
                        ffp = OptimisedAnalysis.VTQT;
                        summaryTable.ONB("S<sub>Fn</sub>",
                            SCV.SD.CXY(cfn, true),
                            SCV.SD.CXY(ffn, true),
                            "");
                        summaryTable.ONB("h<sub>Fe</sub>",
                            SCV.SD.CXY(cfe, true),
                            SCV.SD.CXY(ffe, true),
                            "");
                        summaryTable.ONB("&rho;<sub>F</sub>",
                            SCV.SD.CXY(cfp, true),
                            SCV.SD.CXY(ffp, true),
                            "");
                    }

                    report.FGO(summaryTable);

                    const string isoExplanationLink = "isoExplanation";
                    // The link and the RQE anchor added at the end both depend on WorstISO, so
                    // they appear together.
                    if (WMET == CALLEMEX.Gears.Manufacturing.Cylindrical.FilletOptimisationMethods.WorstISO)
                    {
                        report.FGO(new XRE("What is the worst ISO critical section?", isoExplanationLink));
                        report.FGO(new FRE());
                    }
                    report.FGO(new FRE());
                    report.FGO(new XRE("Top of Page", topLink));
                    report.FGO(new FRE());

                    {
                        // One block per face of the optimised design's VQET; the running index
                        // places each block's formatted cell.
                        PRE table = new PRE();
                        table.AXPT("ISO 6336 Critical Section", 4);
                        int ii = 0;
                        foreach (var item in m_optimisedDesign.VQET)
                        {
                            AddCriticalSectionTable(item, table, ii);
                            ii++;
                        }
                        report.FGO(table);
                    }
                    report.FGO(new XRE("Top of Page", topLink));
                    report.FGO(new FRE());

                    {
                        PRE table = new PRE();
                        // The cutter point tables and GEET use the same HU(30) call on MOV.
                        AddPointTable(table, OriginalCutter.FPV.MOV.HU(30),
                            "Original Cutter Edge Shape");
                        report.FGO(table);
                    }
                    report.FGO(new XRE("Top of Page", topLink));
                    report.FGO(new FRE());

                    {
                        PRE table = new PRE();
                        AddPointTable(table,
                            OriginalFilletPoints,
                            "Original Gear Fillet");
                        report.FGO(table);
                    }
                    report.FGO(new XRE("Top of Page", topLink));
                    report.FGO(new FRE());

                    {
                        PRE table = new PRE();
                        AddPointTable(table,
                            OptimisedCutter.FPV.MOV.HU(30),
                            "Optimised Cutter Edge Shape");
                        report.FGO(table);
                    }
                    report.FGO(new XRE("Top of Page", topLink));
                    report.FGO(new FRE());

                    {
                        PRE table = new PRE();
                        AddPointTable(table, OptimisedFilletPoints,
                            "Optimised Gear Fillet");
                        report.FGO(table);
                    }
                    report.FGO(new XRE("Top of Page", topLink));
                    report.FGO(new FRE());

                    if (WMET == CALLEMEX.Gears.Manufacturing.Cylindrical.FilletOptimisationMethods.WorstISO)
                    {
                        // Target of the link added after the summary table.
                        report.FGO(new RQE(isoExplanationLink));
                        report.FGO(new JRE("Worst ISO Critical Section", true));
                        report.FGO(new FRE());
                        report.FGO(new FRE());
                        report.FGO(new JRE(
@"
The worst ISO Critical Section is the cross section on the fillet where the product of
Form Factor and Stress Correction Factor produces the highest value. The optimisation
assumes this section to be the weakest section on the fillet. The calculations of Bending
Moment, Tooth Root Chord and Root Fillet Radius are performed in the same way as ISO6336
once the critical section is determined. As the optimisation modifies the shape of the cutter
edge, the resulting new Worst ISO Critical Section is redetermined."
                            ));
                    }

                    return report;
                }
                return ErrorReport;
            }
        }
        /// <summary>
        /// Writes a title spanning two columns, an X/Y heading with the unit symbol from
        /// SCV.SD.QMQG, one row per point in list order, then JXPT(2).
        /// </summary>
        void AddPointTable(PRE table, CEN points, string title)
        {
            table.IXPT(title, 2);
            const string Xc = "X ";
            const string Yc = "Y ";
            table.ONB(Xc + SCV.SD.QMQG.HTMLSymbolWithBrackets,
                Yc + SCV.SD.QMQG.HTMLSymbolWithBrackets);
            foreach (var ii in points)
            {
                table.ONB(SCV.SD.CXY(ii.QOA, true),
                    SCV.SD.CXY(ii.ROA, true));
            }
            table.JXPT(2);
        }
        void AddCriticalSectionTable(RKD face, PRE table, int index)
        {
            // Must equal the rows added below (one IXPT and six ONB calls); adding a row without
            // changing this moves the TAPT cell onto the wrong row.
            const int numRowsPerTable = 7;
            double igm;
            // Computed afresh for each face, unlike IMUT, which caches the first face's value for
            // the summary.
            igm = CalculateCriticalSectionParameter(face);
            // Each face's block takes 7 rows after the table's title, and the Y_S Improvement cell
            // is offset by 3. For example, index 1 gives row 10.
            int ff = index * numRowsPerTable + 3;
            double ffa, ffr, ffm;
            double cca, ccr, ccm, ccz;
            ffa = OriginalAnalysis.RGQT(igm);
            ffr = OriginalAnalysis.QGQT(igm);
            ccm = OptimisedAnalysis.RGQT(igm);
            ccz = OptimisedAnalysis.QGQT(igm);
            double cb, eb;
            cb = ffa * ffr;
            eb = ccm * ccz;
            // For example, cb = 2.0 and eb = 1.5 give jb = 0.25.
            double jb = (cb - eb) / cb;
            table.IXPT(face.Name, 4);
            table.ONB("", "Original", "Optimised", "Improvement");
            table.ONB("Y<sub>S</sub>",
                SCV.VU.CXY(ffa, true),
                SCV.VU.CXY(ccm, true),
                SCV.MD.GEQG(jb, true));
            table.ONB("Y<sub>F</sub>",
                SCV.VU.CXY(ffr, true),
                SCV.VU.CXY(ccz, true));
            // This table uses TAPT 2, while the summary table uses 3.
            table.FCV(ff, 3).TAPT = 2;
            // The variables are reused; ccz is overwritten only after the Y_F row has been
            // written, so that row keeps the QGQT value.
            ffa = OriginalAnalysis.BTQT;
            ffr = OriginalAnalysis.MGQT(igm);
            ffm = OriginalAnalysis.ZTQT;
            cca = OptimisedAnalysis.BTQT;
            ccr = OptimisedAnalysis.MGQT(igm);
            ccz = OptimisedAnalysis.ZTQT;
            table.ONB("S<sub>Fn</sub>",
                SCV.SD.CXY(ffa, true),
                SCV.SD.CXY(cca, true),
                "");
            table.ONB("h<sub>Fe</sub>",
                SCV.SD.CXY(ffr, true),
                SCV.SD.CXY(ccr, true),
                "");
            table.ONB("&rho;<sub>F</sub>",
                SCV.SD.CXY(ffm, true),
                SCV.SD.CXY(ccz, true),
                "");
        }
        public List<LYM> OptionsForDrawing(string drawing)
        {
            // Only these two names are accepted; any other throws.
            if (drawing == "Normal Section" || drawing == "Virtual Section")
            {
                var options = new List<LYM>();

                // The names come from OptionsNames so that CreateDrawable's Contains checks match;
                // the cutter and section colours match the ones CreateDrawable applies.
                options.Add(new LYM(OptionsNames.OptimisedWorstIsoCriticalSection, true, Color.Blue));
                options.Add(new LYM(OptionsNames.OriginalWorstIsoCriticalSection, true, Color.Black));
                options.Add(new LYM(OptionsNames.OptimisedIsoCriticalSection, true, Color.DarkBlue));
                options.Add(new LYM(OptionsNames.OriginalIsoCriticalSection, true, Color.DarkGray));
                options.Add(new LYM(OptionsNames.OptimisedFillet, true, Color.Blue));
                options.Add(new LYM(OptionsNames.OriginalFillet, true, Color.Black));
                options.Add(new LYM(OptionsNames.OptimisedCutter, true, Color.Navy));
                options.Add(new LYM(OptionsNames.OriginalCutter, true, Color.Gray));

                return options;
            }
            throw new InvalidOperationException("Unrecognised drawing name.");
        }

        public VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            // Size passed to every section marker; e.g. LOV 10 and OUQT 8 give 0.015 * 2 / 2 =
            // 0.015.
            var z = 0.015 * (OptimisedProfile.LOV - OptimisedProfile.OUQT) / 2;

            VYM drawable = new VYM();

            // Each option is tested on its own, and items are added in a fixed order: cutters,
            // fillets, then sections.
            if (selectedDrawingOptions.Contains(OptionsNames.OptimisedCutter))
            {
                var tool = OptimisedCutterDrawing.EOV("Monochrome");
                // The cutter is flipped and raised by half of the matching analysis's YDL, so each
                // cutter uses its own design's offset.
                TEET(tool, Color.Navy, OptimisedAnalysis.YDL / 2);
                drawable.FGO(tool);
            }

            if (selectedDrawingOptions.Contains(OptionsNames.OriginalCutter))
            {
                var tool = OriginalCutterDrawing.EOV("Monochrome");
                TEET(tool, Color.Gray, OriginalAnalysis.YDL / 2);
                drawable.FGO(tool);
            }

            if (selectedDrawingOptions.Contains(OptionsNames.OptimisedFillet))
            {
                var fillet = OptimisedAnalysis.REQT.EOV();
                foreach (Prodige.Drawing.Group element in fillet.TIIT)
                {
                    // Only the optimised fillet is recoloured; the original fillet keeps the style
                    // that EOV gives it.
                    element.Stroke = new PYM(Color.Blue, 1).NT();
                }
                drawable.FGO(fillet);
            }

            if (selectedDrawingOptions.Contains(OptionsNames.OriginalFillet))
            {
                var fillet = OriginalAnalysis.REQT.EOV();
                drawable.FGO(fillet);
            }

            if (selectedDrawingOptions.Contains(OptionsNames.OptimisedWorstIsoCriticalSection))
            {
                TBM group = new TBM();
                BYM section = new BYM(OptimisedAnalysis.YGQT, z) { EU = { UT = new LBM(Color.Blue, 1), MT = DrawAction.FillAndStroke} };
                group.EM(section);
                VYM sectionDrawable = new VYM(group, true);
                drawable.FGO(sectionDrawable);
            }

            if (selectedDrawingOptions.Contains(OptionsNames.OriginalWorstIsoCriticalSection))
            {
                TBM group = new TBM();
                BYM section = new BYM(OriginalAnalysis.YGQT, z) { EU = { UT = new LBM(Color.Black, 1) , MT = DrawAction.FillAndStroke } };
                group.EM(section);
                VYM sectionDrawable = new VYM(group, true);
                drawable.FGO(sectionDrawable);
            }

            if (selectedDrawingOptions.Contains(OptionsNames.OptimisedIsoCriticalSection))
            {
                TBM group = new TBM();
                BYM section = new BYM(OptimisedAnalysis.BGQT, z) { EU = { UT = new LBM(Color.DarkBlue, 1), MT = DrawAction.FillAndStroke } };
                group.EM(section);
                VYM sectionDrawable = new VYM(group, true);
                drawable.FGO(sectionDrawable);
            }

            if (selectedDrawingOptions.Contains(OptionsNames.OriginalIsoCriticalSection))
            {
                TBM group = new TBM();
                BYM section = new BYM(OriginalAnalysis.BGQT, z) { EU = { UT = new LBM(Color.DarkGray, 1), MT = DrawAction.FillAndStroke } };
                group.EM(section);
                VYM sectionDrawable = new VYM(group, true);
                drawable.FGO(sectionDrawable);
            }

            return drawable;
        }

        /// <summary>
        /// Flips each top-level group with a Y scale of -1 and moves its Location by HJV.ET(0,
        /// XBP.BU(offset)). Inner groups then copy the outer group's stroke, and the whole drawing
        /// gets the given colour; the cast throws if TAIT is not a Composite.
        /// </summary>
        public static void TEET(VYM drawable, Color colour, double offset)
        {
            // Flip the rack in Y and shift it up
            foreach(var group in ((Prodige.Drawing.Composite)drawable.TAIT).Elements.OfType<Prodige.Drawing.Group>())
            {
                group.Scale(new Prodige.Drawing.Scaling(1, -1));
                group.Location += HJV.ET(0, XBP.BU(offset));

                // re-colour
                foreach(var group2 in group.Elements.OfType<Prodige.Drawing.Group>())
                {
                    group2.Stroke = group.Stroke;
                }
            }
            drawable.TAIT.Stroke = new Prodige.Drawing.Styles.Stroke(colour);
        }

        public List<string> AvailableDrawings
        {
            get
            {
                // Lists one name, which is one of the two that OptionsForDrawing accepts.
                return new List<string>() { "Virtual Section" };
            }
        }

        public CEN GEET
        {
            get
            {
                // Builds a new list on each read.
                var ii = OptimisedCutter.FPV.MOV.HU(30);
                return ii;
            }
        }
        public void Dispose()
        {
            // The cutter is passed to PWY on the same VTW that created the clone, and this must
            // happen before IQV.XG, because OptimisedCutter reads m_optimisedDesign.
            if(!OptimisedCutter.UOO)
            {
                ((VTW)ERD.TT(OptimisedDesign.PEET)).PWY((LTW)OptimisedCutter);
                OptimisedCutter = null;
            }
            IQV.XG(ref m_optimisedDesign);
        }
        /// <summary>
        /// Returns the product RGQT * QGQT at IMUT for ISO, or UDQT * DDQT for WorstISO (the
        /// report's Y_S * Y_F); any other method gives NaN, which YMET treats as invalid.
        /// </summary>
        double CriticalSectionValue(GZD analysis)
        {
            double value = double.NaN;

            switch (WMET)
            {
                case CALLEMEX.Gears.Manufacturing.Cylindrical.FilletOptimisationMethods.WorstISO:
                {
                    var critSectionAngle = analysis.DDQT;
                    var critSectionDistance = analysis.UDQT;

                    value = critSectionDistance * critSectionAngle;
                    break;
                }
                case CALLEMEX.Gears.Manufacturing.Cylindrical.FilletOptimisationMethods.ISO:
                {
                    var critSectionAngle = analysis.QGQT(IMUT);
                    var critSectionDistance = analysis.RGQT(IMUT);

                    value = critSectionDistance * critSectionAngle;
                    break;
                }
            }

            return value;
        }
        public double IMUT
        {
            get
            {
                // Computed once from the first face of VQET, which throws if there are none; later
                // changes to WMET or to the design do not refresh it.
                if(!m_criticalSectionParameter.HasValue)
                {
                    var firstFace = this.m_optimisedDesign.VQET.First();
                    m_criticalSectionParameter = CalculateCriticalSectionParameter(firstFace);
                }
                return m_criticalSectionParameter.Value;
            }
        }

        private double CalculateCriticalSectionParameter(RKD face)
        {
            // Reads the PQET data of this design and of its mate, not the WJET data used by the
            // analysis properties.
            JKD mate = face.OTGT(m_optimisedDesign);
            RSD profile = m_optimisedDesign.PQET.UKQT;
            RSD mateProfile = mate.PQET.UKQT;
            UZD contact = new UZD(face.BNL, new JZD(profile), new JZD(mateProfile));
            CZD analysis = new CZD(m_optimisedDesign.PQET.QKQT);
            CZD mateAnalysis = new CZD(mate.PQET.QKQT);
            // ISO and WorstISO select ISO2001_2001; any other value selects AGMA2001.
            CylindricalGearRatingMethods method = (m_method == CALLEMEX.Gears.Manufacturing.Cylindrical.FilletOptimisationMethods.ISO) || (m_method == FilletOptimisationMethods.WorstISO)
                ? CylindricalGearRatingMethods.ISO2001_2001 : CylindricalGearRatingMethods.AGMA2001;

            MZD rating = new MZD(face.BNL, contact, analysis, mateAnalysis);
            double value = rating.RT(method);
            return value;
        }

        /// <summary>
        /// Selects the critical-section measure for YMET, the report and the rating method, so it
        /// must be set before OMET and before the first read of IMUT.
        /// </summary>
        public CALLEMEX.Gears.Manufacturing.Cylindrical.FilletOptimisationMethods WMET
        {
            get { return m_method; }
            set { m_method = value; }
        }
        #endregion

        /// <summary>
        /// CreateDrawable matches these exact strings with Contains, so a renamed value must stay
        /// the same in OptionsForDrawing.
        /// </summary>
        static class OptionsNames
        {
            public const string OptimisedWorstIsoCriticalSection = "Optimised Worst ISO Critical Section";
            public const string OriginalWorstIsoCriticalSection = "Original Worst ISO Critical Section";
            public const string OptimisedIsoCriticalSection = "Optimised ISO Critical Section";
            public const string OriginalIsoCriticalSection = "Original ISO Critical Section";
            public const string OptimisedFillet = "Optimised Fillet";
            public const string OriginalFillet = "Original Fillet";
            public const string OptimisedCutter = "Optimised Cutter";
            public const string OriginalCutter = "Original Cutter";
        }
    }
}
