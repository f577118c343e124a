using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // The lead modifications the grinding worm leaves, across the face width, as the hobbing
    // lead calculation (APD) finds them for a hob.
    [Description("Worm Grinding Process Lead Calculation")]
    public sealed class WAD : KAD
    {
        private DoubleRange rotationRange;
        private DoubleRange faceWidthRange;
        private bool hasBeenCalculated;
        private int leadBandCount = 40;
        private Overridable<double> leadRadius = new Overridable<double>();
        private readonly ZFD summaryData = new ZFD();

        public WAD(JID P) : base(P)
        {
        }

        protected override List<UZP> ZAV(bool P, TaskProgress TT) => USET(XVET.FYET - 1, P, TT, true);

        protected override FYP SAV(bool P, TaskProgress TT) => new FYP();

        [SFL("Number of Lead Bands")]
        public int HSET
        {
            get { return leadBandCount; }
            set
            {
                leadBandCount = value;
                CIV();
                onPropertyChanged();
            }
        }

        // The radius the lead is taken at: the reference radius unless set between the root form
        // radius and the tip.
        [SFL("Radius for Lead Modification Calculation", MeasurementType.Length)]
        public Overridable<double> TSET
        {
            get
            {
                if (leadRadius.OverrideValue < YAET.BNL.QWO / 2.0 || leadRadius.OverrideValue > YAET.BNL.EBFT)
                    leadRadius.OverrideValue = CGM.RT(YAET.BNL) / 2.0;
                leadRadius.SetCalculatedValue(CGM.RT(YAET.BNL) / 2.0);
                leadRadius.OverrideString = "Reference Diameter";
                return leadRadius;
            }
            set
            {
                leadRadius = value;
                CIV();
                onPropertyChanged();
            }
        }

        // The lead deviation at each of the bands across the face width (and at the ends of the
        // rotation range when asked), from the right (P) or the left flank's contact curves.
        public List<UZP> USET(int head, bool P, TaskProgress TT, bool GT = true)
        {
            var result = new List<UZP>();
            double radius = OverridableBase<double>.TGUG(TSET);
            List<GSM> lines = P ? DIV : UIV;
            rotationRange = new GMM(RIV, null).GT;
            faceWidthRange = new DoubleRange(-RIV.JRV / 2d, RIV.JRV / 2d);
            hasBeenCalculated = true;
            var values = faceWidthRange.GriddedValues(leadBandCount, false).ToList();
            if (GT)
            {
                values.Add(rotationRange.Min);
                values.Add(rotationRange.Max);
            }
            using (var task = TT.CreateNewTask("Calculating Lead Modification", leadBandCount, true, false, false))
            {
                OHV.GT.ET(values, (z, state) =>
                {
                    if (task.IsAborting)
                        state.Break();
                    int offset = (int)Math.Floor((ZSD - z) / DSD);
                    int first = (XSD ? ISD : QLET) + offset, last = (XSD ? ASD : RLET) + offset;
                    UZP deviation = XLET(head, z, first, last, lines, radius, out QZP _, false);
                    lock (result)
                        result.Add(new UZP(z, deviation.ROA));
                    task.IncrementProgress(1);
                }, true);
            }
            return result.OrderByDescending(x => x.QOA).ToList();
        }

        // Each flank's helix deviations and grades, as the hobbing lead calculation (APD) shows them.
        [ExpandableProperty("Right Flank")]
        public SCD PWET => new SCD(OSD, GXM, false, rotationRange, faceWidthRange);

        [ExpandableProperty("Left Flank")]
        public SCD NWET => new SCD(NSD, GXM, true, rotationRange, faceWidthRange);

        // The simulation's achieved grades (UXD) hold this summary from its construction, so it
        // follows each calculation.
        protected override void onPropertyChanged()
        {
            _ = NYET;
            base.onPropertyChanged();
        }

        // The summary of both flanks, refreshed on each read.
        public ZFD NYET
        {
            get
            {
                summaryData.AWET = OSD;
                summaryData.IWET = NSD;
                summaryData.PWET = PWET;
                summaryData.NWET = NWET;
                summaryData.OWET = hasBeenCalculated;
                return summaryData;
            }
        }

        public override string Name => "Worm Grinding Process Lead Calculation";
    }
}
