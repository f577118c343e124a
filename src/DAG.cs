/*
 * Rates one gear of a straight bevel differential mesh for static bending at two torque levels,
 * peak and performance. Peak torque is worked out by the mesh rating for this gear. Performance
 * torque comes from the pinion value set on the mesh design. Each is multiplied by twice the
 * planet count to give a total torque. Both totals share one stress-per-torque factor, so the two
 * bending stresses differ only by torque. The safety factors and the pass or fail text are built
 * from those stresses and the limits read through RIV.
 */
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [Description("Straight Bevel Diff Meshed Gear Rating")]
    public sealed class DAG : COG
    {
        public DAG(StraightBevelDiffMeshedGear meshedGear, SXG meshRating)
          : base(meshedGear, meshRating)
        {
        }

        /// <summary>
        /// Taken from the mesh rating, so XIGT, LIGT, YIGT and KUL all work on the mesh rating's
        /// data and not on a per-gear copy.
        /// </summary>
        public DUU DDGT => this.FIGT.DDGT;

        public SXG FIGT => (SXG)base.FIGT;

        public TAG BRGT => (TAG)base.BRGT;

        public StraightBevelDiffMeshedGear MFW => (StraightBevelDiffMeshedGear)base.MFW;

        [SFL("Peak Torque", MeasurementType.Torque)]
        [Description("This is the torque, according to the load case, for one single mesh.")]
        public double XIGT => this.FIGT.DDGT.SMUT(this.BRGT.DDGT);

        [SFL("Performance Torque", MeasurementType.Torque)]
        [Description("The performance torque for a single mesh. Pinion Performance Torque is specified via the Properties Grid for a Straight Bevel Diff Gear Mesh. The value according to Gleason should represent the maximum sustained loads.")]
        public double AIGT => !this.MFW.NAGT ? this.FIGT.MFW.PinionPerformanceTorque * this.FIGT.MFW.LBZ : this.FIGT.MFW.PinionPerformanceTorque;

        [Description("The allowable static bending stress under performance torque. This is the endurance limit of the gear material. In 'Passenger Car Drive Axle Design' by Gleason, the performance torque is considered to be the maximum sustained loads.")]
        [SFL("Allowable Bending Stress for Performance Torque", MeasurementType.Stress)]
        public double IIGT => this.MFW.RIV.QTKT;

        [SFL("Allowable Bending Stress for Peak Torque", MeasurementType.Stress)]
        [Description("The allowable static bending stress under peak torque. This is the static limit, i.e. maximum static stress, from the material's SN Curve.")]
        public double PIGT => this.MFW.RIV.RTKT;

        [SFL("Safety Factor for Performance Torque", MeasurementType.SafetyFactor)]
        [Description("Allowable Bending Stress for Performance Torque divided by Calculated Bending Stress for Performance Torque")]
        public double NIGT => this.IIGT / this.YIGT;

        [SFL("Safety Factor for Peak Torque", MeasurementType.SafetyFactor)]
        [Description("Allowable Bending Stress for Peak Torque divided by Calculated Bending Stress for Peak Torque")]
        public double OIGT => this.PIGT / this.LIGT;

        [SFL("Total Transmitted Peak Torque", "T<sub>max</sub>", MeasurementType.Torque)]
        [Description("This is the peak torque for a single mesh multiplied by the total number of meshes")]
        public double VIGT => this.XIGT * 2.0 * (double)this.MFW.QTGT.NumberOfPlanetGears;

        [Description("According to 'Passenger Car Drive Axle Gear Design', Gleason 1972")]
        [SFL("Calculated Bending Stress for Peak Torque", "S<sub>peak</sub>", MeasurementType.Stress)]
        public double LIGT => this.MFW.CTKT(this.MFW.RIV.YQCT(this.DDGT.XVV)) * this.VIGT;

        [SFL("Total Torque Transmitted", "T", MeasurementType.Torque)]
        [Description("This is the performance torque for a single mesh multiplied by the total number of meshes")]
        public double WIGT => this.AIGT * (double)this.MFW.QTGT.NumberOfPlanetGears * 2.0;

        [SFL("Calculated Bending Stress for Performance Torque", "S<sub>per</sub>", MeasurementType.Stress)]
        [Description("According to 'Passenger Car Drive Axle Gear Design', Gleason 1972")]
        public double YIGT => this.MFW.CTKT(this.MFW.RIV.YQCT(this.DDGT.XVV)) * this.WIGT;

        [SFL("Strength Factor", "Q", MeasurementType.None)]
        public double KUL => this.MFW.KTKT(this.MFW.RIV.YQCT(this.DDGT.XVV));

        /// <summary>
        /// Both comparisons are strict, so a stress equal to its limit fails, and a NaN stress also
        /// fails. The performance stress is checked against RIV.SDV.BBO, not against IIGT.
        /// </summary>
        public bool BIGT => this.LIGT < this.MFW.RIV.RTKT && this.YIGT < this.MFW.RIV.SDV.BBO;

        [SFL("Rating Result", MeasurementType.None)]
        [Description("Rating is a Pass when both safety factors are greater than 1")]
        public string CIGT => !this.BIGT ? "Fail" : "Pass";
    }
}
