/*
 * Turns a conical mesh's contact results into plots for one gear. RT maps each contact line's
 * points through the gear's ZG or HD mapping and pairs the first two mapped coordinates with that
 * point's result value. KT collects each loaded contact line that has points as a row of moved
 * points and values, then draws them as a surface. Both methods tell the gears apart by comparing
 * the gear with GAGT of IT cast to WIU, and both read the mesh results AT passed to the base
 * constructor. KT takes its colour range from WT for the gear's settings, converted to SI units.
 */
using System;
using System.Linq;
using CALLEMEX.Geometry;
using CALLEMEX.MathUtility;
using System.Collections.Generic;
using CALLEMEX.UtilityGUI;
using CALLEMEX.UtilityGUI.Charts;
using System.Drawing;
using CALLEMEX.Gears.LTCA;

namespace CALLEMEX
{
    public sealed class MJG : CJG
    {
        /// <summary>
        /// Supplies the point mappings used in RT and the transforms used in KT; it is set once, in
        /// the constructor.
        /// </summary>
        private readonly UGD geometry;

        public MJG(IEnumerable<ATU> meshResults, CCU gearSet, UGD geometry, int refinement = 1) : base(meshResults, gearSet, refinement)
        {
            this.geometry = geometry;
        }

        protected override FYP RT(JCU gear, ContactResultType resultType, Gears.ContactResultLocation location)
        {
            FYP fyp = new FYP();
            // The first gear uses GWV and ZG here; the other gear uses UWV and HD.
            var isFirstGear = gear == ((WIU)IT).GAGT;
            foreach (ATU atu in AT)
            {
                UZP[] contactPoints = isFirstGear ? atu.GWV : atu.UWV;
                double[] results = atu.KVQT(resultType);
                List<QZP> right = new List<QZP>();
                UJG mapping = isFirstGear ? geometry.ZG : geometry.HD;
                // Reads RVV + 1 points and results from each line, so both arrays must hold at
                // least that many entries; the mapped third coordinate is replaced by the result
                // value.
                for (int i = 0; i < atu.RVV + 1; ++i)
                {
                    UZP uzp = mapping.ZZO(contactPoints[i]);
                    right.Add(new QZP(uzp.QOA, uzp.ROA, results[i]));
                }
                fyp.KT(right);
            }
            return fyp;
        }
        protected override void KT(JCU gear, Gears.LTCA.ContactResultType resultType, GTU settings, bool includeTips, string surfaceName)
        {
            List<List<QZP>> points = new List<List<QZP>>();
            List<List<double>> values = new List<List<double>>();
            EZP identity = EZP.YVOT;
            bool isFirstGear = gear == ((WIU)IT).GAGT;
            EZP transform = isFirstGear ? EZP.SOIT(BBP.SOIT(geometry.AD(), geometry.OD(0.0)), identity) : EZP.SOIT(geometry.WD(0.0).UEUG(), identity);
            foreach (ConicalMeshLoadedContactLine atu in AT.Cast<ConicalMeshLoadedContactLine>())
            {
                // Lines without points add no row, so each point row keeps the same index as its
                // list of values.
                if (atu.RVV > 0)
                {
                    List<QZP> row = new List<QZP>();
                    List<double> rowValues = new List<double>();
                    // The first gear takes NT with its sign negated and the flank points of ITGT;
                    // the other gear takes OT as given and the flank points of PTGT.
                    double offset = isFirstGear ? atu.HWQT.NT : atu.HWQT.OT;
                    double[] results = atu.KVQT(resultType);
                    for (int i = 0; i < atu.RVV; ++i)
                    {
                        double value = results[i];
                        QZP qzp;
                        if (!isFirstGear)
                        {
                            qzp = atu.NWV(atu.EUGT.PTGT).ElementAt(i);
                            qzp = JZP.ET(ref qzp, ref transform, offset);
                        }
                        else
                        {
                            qzp = atu.NWV(atu.EUGT.ITGT).ElementAt(i);
                            qzp = JZP.ET(ref qzp, ref transform, -offset);
                        }
                        row.Add(qzp);
                        rowValues.Add(value);
                    }
                    points.Add(row);
                    values.Add(rowValues);
                }
            }
            YOM yom = WT(gear, resultType, settings.NVV(gear));
            DoubleRange range = yom.NCIT.ToSIUnitsFromCurrentUnitFor(yom.DCIT);
            VVP plotSettings = new VVP(range, resultType.GetColours(false));
            UG(points, values, plotSettings, surfaceName);
        }
    }
}
