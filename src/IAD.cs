/*
 * Finds the tooth shape worm grinding leaves in one transverse plane, one point per band, then
 * sorts the points. ZAV asks OZET for tooth index XVET.FYET minus one, the flank chosen by P, and
 * the plane held in VZET. Both settable properties reject bad values before storing them, then
 * call CIV and raise a property change. YZET refreshes and hands out one shared drawing object on
 * every read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // The transverse tooth shape the grinding worm leaves, band by band from UWET to the worm
    // data's end of the shape range (BDU), as the hobbing gear shape calculation (KPD) finds it.
    [Description("Worm Grinding Process Gear Shape Calculation")]
    public sealed class IAD : KAD
    {
        private double resultZPlane;
        private int numberOfBands = 60;
        private readonly BFD drawing = new BFD();

        public IAD(JID P) : base(P)
        {
        }

        protected override List<UZP> ZAV(bool P, TaskProgress TT) => OZET(XVET.FYET - 1, P, TT, VZET);

        protected override FYP SAV(bool P, TaskProgress TT) => new FYP();

        // The shape points of the flank (right when TT) in the plane DT, ordered by polar angle.
        public List<UZP> OZET(int P, bool TT, TaskProgress GT, double DT = 0)
        {
            var shapePoints = new List<UZP>();
            // With ZSD 10, DT 4 and DSD 2 the offset is 3, so both ends of the profile index range
            // move up by 3; Floor turns a ratio of -0.5 into -1.
            int offset = (int)Math.Floor((ZSD - DT) / DSD);
            int first = (XSD ? ISD : QLET) + offset, last = (XSD ? ASD : RLET) + offset;
            List<GSM> profiles = TT ? JIV : EIV;
            var bands = new DoubleRange(UWET, BDU).GriddedValues(numberOfBands, false).ToList();
            using (var task = GT.CreateNewTask("Calculating GearTooth Shape", numberOfBands))
            {
                // Every band adds to the same shapePoints list, so the adds are locked; the sort
                // at the end sets the order, whatever order the adds happen in.
                OHV.GT.ET(bands, (band, state) =>
                {
                    // No return follows Break, so the current band still finishes and adds its
                    // point.
                    if (task.IsAborting)
                        state.Break();
                    UZP point = ILET(P, DT, first, last, profiles, band, TT);
                    lock (shapePoints)
                        shapePoints.Add(point);
                    task.IncrementProgress(1);
                }, true);
            }
            return shapePoints.OrderByDescending(point => point.PXET).ToList();
        }

        [SFL("Result Z Plane", MeasurementType.LongLength)]
        public double VZET
        {
            get { return resultZPlane; }
            set
            {
                // With JRV 40 the plane must lie within -20 to 20; a value of 25 throws, and the
                // previous plane stays.
                if (Math.Abs(value) > XVET.YAET.MFW.JRV / 2)
                    throw new ArgumentException("Result Z Plane must between" + ((GFV)SCV.SD).TEQG(-XVET.YAET.MFW.JRV / 2, true) + " and " + ((GFV)SCV.SD).TEQG(XVET.YAET.MFW.JRV / 2, true));
                resultZPlane = value;
                CIV();
                onPropertyChanged();
            }
        }

        [SFL("Number of Gear Shape Bands")]
        public int WZET
        {
            get { return numberOfBands; }
            set
            {
                // Fewer than 3 bands throws and keeps the old count, which starts at 60.
                if (value < 3)
                    throw new ArgumentException("Number of gear shape band must be greater than 2.");
                numberOfBands = value;
                CIV();
                onPropertyChanged();
            }
        }

        // The shape of both flanks.
        public BFD YZET
        {
            get
            {
                drawing.XWET = NSD;
                drawing.KCL = OSD;
                return drawing;
            }
        }

        public override string Name => "Worm Grinding Process Gear Shape Calculation";
    }
}
