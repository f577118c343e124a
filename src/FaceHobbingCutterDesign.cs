using System;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>
    /// Face hobbing cutter head: NumberOfBladeGroups blade groups (starts), each an outer (concave) and an inner
    /// (convex) blade, on the cutter radius; the cutter of a Klingelnberg cyclo-palloid gear, whose
    /// set's cutter range (CutterRange) gives its radius and number of blade groups (KN 3028), and
    /// the wheel cutter of a face hobbed Gleason set.
    /// </summary>
    [Description("Face Hobbing Cutter")]
    public sealed class FaceHobbingCutterDesign : HNU
    {
        [BJV("NumberOfBladeGroups")]
        private int numberOfBladeGroups;
        [BJV("PointWidth")]
        private double pointWidth;
        [BJV("CuttingShaftAngleOutside")]
        private bool cuttingShaftAngleOutside;
        [BJV("BladeTypeIsFixed")]
        private bool bladeTypeIsFixed;
        [BJV("ConcaveBlade")]
        private readonly CPU concaveBlade = new CPU();
        [BJV("ConvexBlade")]
        private readonly CPU convexBlade = new CPU();

        /// <summary>
        /// The cutter of the Klingelnberg gear P: the radius and number of blade groups of its set's
        /// cutter range, the set's blade tip width as the point width; the concave blade cuts the
        /// drive flank of the pinion, as a pinion cutter's does, and the convex blade that of the
        /// wheel. TT: the blades are fixed by the design (its own cutter), so not offered for edit.
        /// </summary>
        public FaceHobbingCutterDesign(WXU P, bool TT)
        {
            this.cuttingShaftAngleOutside = P.NAGT;
            this.bladeTypeIsFixed = TT;
            this.numberOfBladeGroups = (int)Math.Round(P.QTGT.OCKT);
            this.pointWidth = P.QTGT.AML;
            this.OXV = P.QTGT.VQL;
        }

        /// <summary>
        /// A copy of the cutter TT for the Klingelnberg gear P; DT as in the other constructor.
        /// </summary>
        public FaceHobbingCutterDesign(WXU P, FaceHobbingCutterDesign TT, bool DT)
            : base(TT)
        {
            this.cuttingShaftAngleOutside = P.NAGT;
            this.bladeTypeIsFixed = DT;
            this.numberOfBladeGroups = TT.NumberOfBladeGroups;
            this.pointWidth = TT.AXV;
        }

        protected override APU RXV => this.concaveBlade;

        protected override APU KXV => this.convexBlade;

        public override bool CXV => this.cuttingShaftAngleOutside;

        public override bool XXV => false;

        public override bool FXV => this.bladeTypeIsFixed;

        [SFL("Number of Blade Groups", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Number)]
        public int NumberOfBladeGroups
        {
            get => this.numberOfBladeGroups;
            set
            {
                if (this.numberOfBladeGroups == value)
                    return;
                this.numberOfBladeGroups = value;
                this.OUCT();
            }
        }

        [SFL("Point Width", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public override double AXV
        {
            get => this.pointWidth;
            set
            {
                if (this.pointWidth == value)
                    return;
                this.pointWidth = value;
                this.OUCT();
            }
        }
    }
}
