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
        /// Spiral angle at a diameter: the teeth are taken as logarithmic spirals, whose spiral
        /// angle is the same all along the face.
        /// </summary>
        public virtual double EUL(double diameter) => KDL;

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

        public double FOCT { get; set; }
        public double GOCT { get; set; }
        public double GRCT { get; set; }
        public double TRCT { get; set; }
        public double KRCT { get; set; }
        public double MBGT { get; set; }
        public double TOCT { get; set; }
        public double WDET { get; set; }
    }
}
