/*
 * Computes total flank modification over a grid of lead positions and roll distances for one
 * flank, and shows the result as 3D charts. SAV runs ISET on the last Z plane (XVET.FYET - 1).
 * ISET samples XLET at every roll distance for each lead band and sorts each band. It stores a
 * surface-corrected copy in PUU or NUU, depending on the flank, and returns the uncorrected bands.
 * OSET and VSET read those stored fields, so each chart shows only the latest run for its flank.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;

using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility;

using CALLEMEX.MathUtility;
using CALLEMEX.UtilityGUI;
using CALLEMEX.UtilityGUI.Charts;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Worm Grinding Process Total Modification Calculation")]
    public sealed class NID : KAD
    {

        public NID(JID p) : base(p)
        {

        }

        // The total modification has no single profile result.
        protected override List<UZP> ZAV(bool p, TaskProgress TT) => new List<UZP>();

        /// <summary>
        /// Returns the uncorrected bands from ISET; ISET also refreshes the corrected chart data
        /// for the chosen flank as a side effect.
        /// </summary>
        protected override FYP SAV(bool p, TaskProgress TT)
        {
            var data = ISET(XVET.FYET - 1, p, TT);
            return new FYP(data);
        }
        /// <summary>
        /// p is the Z-plane index and TT selects the left flank (true) or the right flank. Returns
        /// one list of points per lead band, each sorted by ROA descending.
        /// </summary>
        public List<List<QZP>> ISET(int p, bool TT, TaskProgress GT)
        {
            var leftFlank = TT;
            var ZPlane = p;

            DoubleRange ZPlaneLeadRange = new DoubleRange(YSET, WSET);
            List<double> leadVals = new List<double>();

            // A zero-width lead range gives exactly one band at YSET instead of DUU gridded
            // values; with the default AUU = XUU = 0 this is a single band at 0.
            if (ZPlaneLeadRange.Spread == 0)
            {
                leadVals.Add(YSET);
            }
            else
            {
                leadVals.AddRange(ZPlaneLeadRange.GriddedValues(this.DUU).ToList());
            }

            var flankToUse = leftFlank ? this.DIV : this.UIV;

            // Roll distances run from BHU to YDU in YZD steps and are shared by every lead band.
            DoubleRange majorCutRollDistanceRange = new DoubleRange(BHU, this.YDU);

            List<double> rollDistances = majorCutRollDistanceRange.GriddedValues(YZD).ToList();

            List<List<QZP>> profiles = new List<List<QZP>>();

            List<List<QZP>> result_L = new List<List<QZP>>();
            List<List<QZP>> result_R = new List<List<QZP>>();

            using (TaskProgress task = GT.CreateNewTask("Calculating Total Errors per Lead Band", leadVals.Count))
            {

                foreach (var leadVal in leadVals)
                {
                    List<QZP> data = new List<QZP>();
                    // Math.Floor rounds toward negative infinity, so negative offsets step down
                    // correctly. With ZSD 5, leadVal 2 and DSD 1 the offset is 3; with ZSD -
                    // leadVal = -0.5 it is -1, where an int cast would give 0.
                    var result = (int)Math.Floor((ZSD - leadVal) / DSD);
                    int startval = QLET + result;
                    int endval = RLET + result;

                    using (TaskProgress zPlaneTask = task.CreateNewTask("Calculating Errors at Z Plane", this.DUU, false, false, false))
                    {
                        // The callback can stop the loop early, so a band may end up with fewer
                        // points than rollDistances if the outer task is aborting.
                        OHV.GT.ET(rollDistances, (rollDistance, loop) =>
                         {
                             if (task.IsAborting)
                                 loop.Break();

                             QZP point;
                             var errors = XLET(ZPlane, leadVal, startval, endval, flankToUse, rollDistance, out point, false);

                             // The lock keeps concurrent callbacks from corrupting the shared
                             // list.
                             lock (data)
                             {
                                 data.Add(new QZP(leadVal, errors.QOA, errors.ROA));
                             }

                             zPlaneTask.IncrementProgress(1);

                         }, true);
                    }

                    // Points arrive in no fixed order, so sorting by ROA gives each band a stable
                    // order before it is corrected or returned.
                    var snapShot = (from w in data
                                    orderby w.ROA descending
                                    select w).ToList();

                    if (leftFlank)
                    {
                        var surface = GXM.IKL.OEAT;
                        // Subtracts the left flank surface value, sampled with the first
                        // coordinate shifted by half of GXM.JRV; with JRV 20, a lead value of -10
                        // is sampled at 0.
                        var newList = (from q in snapShot
                                       select new QZP(q.QOA, q.ROA, q.IOA - surface.TZQT(q.QOA + GXM.JRV / 2, q.ROA))).ToList();

                        result_L.Add(newList);
                    }
                    else
                    {
                        var surface = GXM.IKL.LEAT;
                        var newList = (from q in snapShot
                                       select new QZP(q.QOA, q.ROA, q.IOA - surface.TZQT(q.QOA + GXM.JRV / 2, q.ROA))).ToList();

                        result_R.Add(newList);
                    }
                    // The returned profiles keep the raw values; only result_L and result_R carry
                    // the surface subtraction.
                    profiles.Add(snapShot);
                }
            }

            // Only the field for the flank just calculated is replaced, and the other keeps its
            // earlier data.
            if (leftFlank)
            {
                this.PUU = new FYP(result_L);
            }
            else
            {
                this.NUU = new FYP(result_R);
            }

            return profiles;
        }


        private FYP PSET
        {
            get
            {
                return PUU;
            }
        }

        private FYP NSET
        {
            get
            {
                return NUU;
            }
        }

        /// <summary>
        /// Reads PUU, which starts as an empty FYP, so the chart has data even before ISET has run
        /// for the left flank.
        /// </summary>
        [RWV]
        [SFL("Total Errors Chart (Left Flank)")]
        public Chart3dDefinition OSET
        {
            get
            {
                Chart3dDefinition result = KVET();

                result.Data = PSET.CT<FYP>();

                return result;
            }
        }

        [RWV]
        [SFL("Total Errors Chart (Right Flank)")]
        public Chart3dDefinition VSET
        {
            get
            {
                Chart3dDefinition result = KVET();

                result.Data = NSET.CT<FYP>();
                return result;
            }
        }

        public MXD LSET
        {
            get
            {
                return IUU;
            }
        }



        /// <summary>
        /// Shared axis setup for both flank charts, so any change here affects both of them.
        /// </summary>
        private Chart3dDefinition KVET()
        {
            Chart3dDefinition result = new Chart3dDefinition("Total Errors");
            result.ChartLegendDefinition.EWQG = false;
            result.RainbowColours = true;

            result.XAxis.Title = "Face Width";
            result.XAxis.Measurement = MeasurementType.Length;

            result.YAxis.Title = "Roll Distance";
            result.YAxis.Measurement = MeasurementType.Length;

            result.ZAxis.Title = "Modification";
            result.ZAxis.Measurement = MeasurementType.LengthSmall;

            return result;
        }

        /// <summary>
        /// Sets how many roll-distance values ISET grids between BHU and YDU.
        /// </summary>
        [SFL("Number of Profile Bands")]
        public int JVET
        {
            get
            {
                return YZD;
            }
            set
            {
                YZD = value;
                CIV();
                onPropertyChanged();
            }
        }

        /// <summary>
        /// Sets how many lead values ISET grids across YSET..WSET; it also sizes each Z-plane
        /// progress task.
        /// </summary>
        [SFL("Number of Lead Bands")]
        public int HSET
        {
            get
            {
                return DUU;
            }
            set
            {
                DUU = value;
                CIV();
                onPropertyChanged();
            }
        }


        [SFL("Lead Range Max", MeasurementType.Length)]
        public double WSET
        {
            get
            {
                return XUU;
            }
            set
            {
                // ContainsStrictly excludes the end points, so a value equal to plus or minus half
                // of JRV is rejected.
                if (BSET.ContainsStrictly(value) == false)
                    throw new ArgumentException("Lead Range must between" + SCV.SD.TEQG(BSET.Min, true) + " and " + SCV.SD.TEQG(BSET.Max, true));

                XUU = value;
                CIV();
                onPropertyChanged();
            }
        }

        [SFL("Lead Range Min", MeasurementType.Length)]
        public double YSET
        {
            get
            {
                return AUU;
            }
            set
            {
                if (BSET.ContainsStrictly(value) == false)
                    throw new ArgumentException("Lead Range must between" + SCV.SD.TEQG(BSET.Min, true) + " and " + SCV.SD.TEQG(BSET.Max, true));

                AUU = value;
                CIV();
                onPropertyChanged();
            }
        }


        /// <summary>
        /// Lead limits lie within plus or minus half of XVET.YAET.MFW.JRV; with JRV 20 that is -10
        /// to 10.
        /// </summary>
        private DoubleRange BSET
        {
            get
            {
                return new DoubleRange(-XVET.YAET.MFW.JRV * 0.5, XVET.YAET.MFW.JRV * 0.5);
            }
        }

        /// <summary>
        /// Adds the flank charts to the inherited list: both when RIV is null, the left chart when
        /// SSD is null, the right chart when HHU is null.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var v in base.invalidReportableProperties)
                    yield return v;

                if (RIV == null)
                {
                    yield return () => OSET;
                    yield return () => VSET;
                }

                if (SSD == null)
                    yield return () => OSET;

                if (HHU == null)
                    yield return () => VSET;
            }
        }


        private readonly MXD IUU = new MXD();
        private double XUU;
        private double AUU;
        private FYP PUU = new FYP();
        private FYP NUU = new FYP();

        /// <summary>
        /// Defaults are 60 roll-distance values and 10 lead bands.
        /// </summary>
        private int YZD = 60;
        private int DUU = 10;
    }
}
