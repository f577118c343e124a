using System;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Conical;

namespace CALLEMEX
{
    /// <summary>
    /// Bevel Gear Design.
    /// </summary>
    public abstract class YOU : XVU
    {
        protected YOU(LNU P, bool TT) : base(P, TT)
        {
        }

        protected YOU(LNU P, XmlElement TT) : base(P, TT)
        {
        }

        public new XOU CMUT => (XOU)base.CMUT;

        public new YOU EPGT => (YOU)base.EPGT;


        /// <summary>
        /// Spiral angle at a pitch diameter, the tooth being the arc of the face-milling cutter
        /// (radius rc) through the mean point: sin β = (A² − Am² + 2 Am rc sin βm) / (2 A rc), A and
        /// Am the cone distances there and at the mean point. Without a cutter radius, the mean
        /// spiral angle.
        /// </summary>
        public virtual double EUL(double diameter)
        {
            double cutterRadius = MQL?.OXV ?? 0.0;
            double sinPitchAngle = Math.Sin(GQL);
            if (!(cutterRadius > 0.0) || !(sinPitchAngle > 0.0) || !(diameter > 0.0))
            {
                return KDL;
            }
            double meanCone = CQL / (2.0 * sinPitchAngle);
            double cone = diameter / (2.0 * sinPitchAngle);
            double sine = (cone * cone - meanCone * meanCone + 2.0 * meanCone * cutterRadius * Math.Sin(KDL)) / (2.0 * cone * cutterRadius);
            return Math.Asin(Math.Max(-1.0, Math.Min(1.0, sine)));
        }

        /// <summary>
        /// Whether the teeth are spiral.
        /// </summary>
        public virtual bool JUL => KDL != 0.0;

        /// <summary>
        /// The modification of this gear's flanks.
        /// </summary>
        public virtual IPU QUL() => new VPU(this);

        /// <summary>
        /// Adds the checks of the kind of gear to its status.
        /// </summary>
        public virtual void RUL(HAL status)
        {
        }

        public virtual void RUL(MillFinishTreatment treatment)
        {
        }

        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
            RUL(status);
        }


        /// <summary>
        /// Addendum and dedendum at a section, given by its cone distance: the outer values less
        /// the taper from the outer end.
        /// </summary>
        public double LOCT(double coneDistance) => SDL - (JEL / (2.0 * Math.Sin(GQL)) - coneDistance) * Math.Tan(WEL);

        public double WOCT(double coneDistance) => HUL - (JEL / (2.0 * Math.Sin(GQL)) - coneDistance) * Math.Tan(YEL);

        // How the teeth are finished (as cut, lapped or ground).
        [SFL("Finishing Method")]
        public CALLEMEX.Gears.GearDesigns.Bevel.FinishingMethods LYHT { get; set; }

        public double FOCT { get; set; }
        public double GOCT { get; set; }
        public double KRCT { get; set; }
        public double MBGT { get; set; }
        public double TOCT { get; set; }
        public double WDET { get; set; }
    }
}
