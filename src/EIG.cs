using System;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Single flank rating of a spiral bevel gear (AGMA 2003 and Gleason): each standard gives
    /// the calculated stresses (MMV bending, EMV contact), the stresses read on the S-N curve
    /// (RMV, QMV) and the safety factors (CMV, KMV).
    /// </summary>
    [Description("Spiral Bevel Gear Single Flank Rating")]
    public abstract class EIG : GOG
    {
        protected EIG(QIG P, JIG TT) : base(P, TT) { }

        public new QIG IKGT { get => (QIG)base.IKGT; set => base.IKGT = value; }

        public new JIG FUV { get => (JIG)base.FUV; set => base.FUV = value; }

        public new RIG PKGT { get => (RIG)base.PKGT; set => base.PKGT = value; }

        public THD SDV => IKGT.SDV;

        public override TTD ZGV => SDV;

        [SFL("Allowable Bending Stress Number", "s<sub>at</sub>", MeasurementType.Stress)]
        public double BBO => SDV.BBO;

        [SFL("Allowable Contact Stress Number", "s<sub>ac</sub>", MeasurementType.Stress)]
        public double NBO => SDV.NBO;

        [SFL("Geometry Factor J", "J", MeasurementType.Number)]
        public double LWGT => IKGT.VWGT;

        [SFL("Surface Condition Factor", "C<sub>f</sub>", MeasurementType.Number), Description("1 where no surface condition factor is given.")]
        public double SWGT => PKGT.SurfaceConditionFactor == null ? 1 : OverridableBase<double>.TGUG(PKGT.SurfaceConditionFactor);

        public double AWGT => IKGT.AWGT;

        public double YWGT => IKGT.YWGT;

        public double WWGT => IKGT.WWGT;

        public double CWGT => IKGT.CWGT;

        public double KML => IKGT.KML;

        public virtual double JMV => PKGT.JMV;

        public abstract double MMV { get; }

        public abstract double EMV { get; }

        /// <summary>Contact stress as read on the S-N curve (derating factors applied).</summary>
        public abstract double QMV { get; }

        /// <summary>Bending stress as read on the S-N curve (derating factors applied).</summary>
        public abstract double RMV { get; }

        public abstract double KMV { get; }

        public abstract double CMV { get; }

        private static bool IsContact(FailureModes mode) => mode == FailureModes.Pitting || mode == FailureModes.MicroPitting;

        private static bool IsBending(FailureModes mode) => mode == FailureModes.Bending || mode == FailureModes.Scoring;

        public override double LGV(FailureModes P) => IsContact(P) ? EMV : IsBending(P) ? MMV : double.NaN;

        public override double WGV(FailureModes P) => IsContact(P) ? KMV : IsBending(P) ? CMV : double.NaN;

        protected override double YGV(FailureModes P) => IsContact(P) ? QMV : IsBending(P) ? RMV : double.NaN;
    }
}
