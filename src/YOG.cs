using System.ComponentModel;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// AGMA Gleason conical rateable mesh under its short names; overload (YBDT), temperature
    /// (UBGT), load distribution (ZUTT) and pitting geometry (OYGT) factors are the readable base's.
    /// </summary>
    [Description("AGMA Gleason Conical Rateable Mesh")]
    public abstract class YOG : AgmaGleasonConicalRateableMesh
    {
        protected YOG()
        {
            YBDT = new Overridable<double>();
            UBGT = new Overridable<double>();
        }

        public new WOG WAGT { get => (WOG)base.WAGT; set => base.WAGT = value; }

        public new WOG YAGT { get => (WOG)base.YAGT; set => base.YAGT = value; }

        public Overridable<double> YBDT { get => OverloadFactor; set => OverloadFactor = value; }

        public Overridable<double> UBGT { get => TemperatureFactor; set => TemperatureFactor = value; }

        public double ZUTT { get => LoadDistributionFactor; set => LoadDistributionFactor = value; }

        public double OYGT { get => PittingGeometryFactor; set => PittingGeometryFactor = value; }

        /// <summary>Dynamic factor.</summary>
        public Overridable<double> PUV { get; set; } = new Overridable<double>();

        /// <summary>Size factor (bending).</summary>
        public Overridable<double> HLGT { get; set; } = new Overridable<double>();

        /// <summary>Size factor (contact).</summary>
        public Overridable<double> TLGT { get; set; } = new Overridable<double>();

        /// <summary>Reliability factor (bending).</summary>
        public Overridable<double> SBDT { get; set; } = new Overridable<double>();

        /// <summary>Reliability factor (contact).</summary>
        public Overridable<double> HZDT { get; set; } = new Overridable<double>();

        /// <summary>Outer transverse module.</summary>
        public double GBO { get; set; } = double.NaN;

        /// <summary>Operating (oil) temperature.</summary>
        public double BBDT { get; set; } = double.NaN;

        /// <summary>Lengthwise curvature factor (bending).</summary>
        public double ZBDT { get; set; } = double.NaN;

        /// <summary>Elastic coefficient.</summary>
        public double SYGT { get; set; } = double.NaN;

        /// <summary>Hardness ratio factor.</summary>
        public double JMV { get; set; } = double.NaN;

        /// <summary>Hypoid contact factor.</summary>
        public double MBDT { get; set; } = double.NaN;
    }
}
