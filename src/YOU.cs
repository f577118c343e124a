using System;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Bevel Gear Design.
    /// </summary>
    public abstract class YOU : AGMAGleasonConicalGearDesign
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
        /// Spiral angle at a cone distance A (a section of the face, as the meshed gear gives it),
        /// the tooth being the arc of the face-milling cutter
        /// (radius rc, the set's: the wheel cutter's) through the mean point: sin β = (A² − Am² + 2 Am rc sin βm) / (2 A rc), A and
        /// Am the cone distances there and at the mean point. Without a cutter radius, the mean
        /// spiral angle. The mean spiral angle is the set's (the gear's own, KDL, is worked out
        /// through this).
        /// </summary>
        public virtual double EUL(double cone)
        {
            double meanSpiralAngle = ((AGMAGleasonConicalGearSetDesign)QTGT).KDL;
            double cutterRadius = QTGT.VQL;
            if (!(cutterRadius > 0.0) || !(cone > 0.0))
            {
                return meanSpiralAngle;
            }
            double meanCone = TOCT;
            double sine = (cone * cone - meanCone * meanCone + 2.0 * meanCone * cutterRadius * Math.Sin(meanSpiralAngle)) / (2.0 * cone * cutterRadius);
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

        /// <summary>
        /// Tooth thickness at a section, given by its cone distance A. The transverse circular
        /// thickness of a member is (AGMA 2005) half the circular pitch, plus the difference of
        /// its addendum and its mate's times tan αn / cos βm, less the circular thickness factor
        /// times the module and its backlash share; pitch, module and backlash scale with A / Ao,
        /// the addenda taper with the addendum angles (LOCT). So from the outer thickness FOCT:
        /// s(A) = (A / Ao)(FOCT − Δa_o tan αn / cos βm) + Δa(A) tan αn / cos βm, Δa this member's
        /// addendum less its mate's. The normal thickness is that times cos β at the section, β
        /// the spiral angle there (EUL at the section's cone distance). A chordal
        /// thickness is the arc less its rise, s − s³ / (6 d²), d the diameter of the pitch circle
        /// in that plane: the pitch diameter in the transverse plane, d / cos² β in the normal
        /// plane (the curvature of the pitch circle seen along the tooth, by Euler's theorem).
        /// </summary>
        public double QOCT(double coneDistance)
        {
            double outerConeDistance = JEL / (2.0 * Math.Sin(GQL));
            double addendumFactor = Math.Tan(((AGMAGleasonConicalGearSetDesign)QTGT).PressureAngle) / Math.Cos(KDL);
            double outerAddendumDifference = SDL - EPGT.SDL;
            double addendumDifference = LOCT(coneDistance) - EPGT.LOCT(coneDistance);
            return coneDistance / outerConeDistance * (FOCT - outerAddendumDifference * addendumFactor) + addendumDifference * addendumFactor;
        }

        public double KOCT(double coneDistance) => QOCT(coneDistance) * Math.Cos(EUL(coneDistance));

        public double COCT(double coneDistance)
        {
            double thickness = QOCT(coneDistance);
            double diameter = 2.0 * coneDistance * Math.Sin(GQL);
            return thickness - thickness * thickness * thickness / (6.0 * diameter * diameter);
        }

        public double OOCT(double coneDistance)
        {
            double thickness = KOCT(coneDistance);
            double cosSpiral = Math.Cos(EUL(coneDistance));
            double diameter = 2.0 * coneDistance * Math.Sin(GQL) / (cosSpiral * cosSpiral);
            return thickness - thickness * thickness * thickness / (6.0 * diameter * diameter);
        }

        [ParameterDescription("gear name")]
        private static readonly TranslatableString1Parameter IncompatibleEdgeRadiiMessage = (TranslatableString1Parameter)"{0}'s cutter point width and edge radii are not compatible. Either increase the point width or decrease the edge radii.";

        /// <summary>
        /// The largest edge radius for which the edges of both blades fit within the cutter point
        /// width W: a blade at blade angle α takes ρ tan(45° − |α| / 2) of the width, so
        /// ρ = W / (tan(45° − |α_convex| / 2) + tan(45° − |α_concave| / 2)).
        /// </summary>
        private double MaximumCutterEdgeRadius => MQL.AXV / (Math.Tan(Math.PI / 4.0 - Math.Abs(MQL.QKL) / 2.0) + Math.Tan(Math.PI / 4.0 - Math.Abs(MQL.RKL) / 2.0));

        /// <summary>
        /// The Gleason check of the gear whose cutter has a point width (the wheel, VRL): the
        /// edges of the convex and concave blades, each ρ tan(45° − |α| / 2) wide, must fit
        /// within the point width. Imported and CAGE link geometries are not checked. The fix
        /// offered sets both edge radii to 99 % of the largest that fits.
        /// </summary>
        public void TVCT(HAL status)
        {
            if (QTGT.GTL || QTGT.DTL || !VRL || MQL == null)
            {
                return;
            }
            double usedWidth = MQL.JKL * Math.Tan(Math.PI / 4.0 - Math.Abs(MQL.QKL) / 2.0) + MQL.EKL * Math.Tan(Math.PI / 4.0 - Math.Abs(MQL.RKL) / 2.0);
            if (usedWidth > MQL.AXV)
            {
                WXL error = PXL.ET(status, IncompatibleEdgeRadiiMessage, Name);
                error.YBRG = () => new AOV[]
                {
                    new FOV(() =>
                    {
                        double maximum = MaximumCutterEdgeRadius;
                        MQL.EKL = 0.99 * maximum;
                        MQL.JKL = 0.99 * maximum;
                    }, "changing concave and convex edge radii.")
                };
            }
        }

        // How the teeth are finished (as cut, lapped or ground).
        [SFL("Finishing Method")]
        public CALLEMEX.Gears.GearDesigns.Bevel.FinishingMethods LYHT { get; set; }

        /// <summary>
        /// Outer transverse circular thickness before backlash, as the set's tooth proportions and
        /// circular thickness factor give it to the pinion or the wheel.
        /// </summary>
        public double FOCT => NAGT ? ((AGMAGleasonConicalGearSetDesign)QTGT).PinionOuterThickness(((AGMAGleasonConicalGearSetDesign)QTGT).CircularThicknessFactor) : ((AGMAGleasonConicalGearSetDesign)QTGT).WheelOuterThickness(((AGMAGleasonConicalGearSetDesign)QTGT).CircularThicknessFactor);

        /// <summary>
        /// Mean normal circular thickness: the mean transverse circular thickness (less the
        /// backlash share) of the pinion or the wheel times cos of the mean spiral angle.
        /// </summary>
        public override double CVKT
        {
            get
            {
                AGMAGleasonConicalGearSetDesign set = (AGMAGleasonConicalGearSetDesign)QTGT;
                double thickness = NAGT ? set.PinionMeanThickness(set.CircularThicknessFactor) : set.WheelMeanThickness(set.CircularThicknessFactor);
                return thickness * Math.Cos(set.KDL);
            }
        }

        public double GOCT { get; set; }
        public double KRCT { get; set; }
        /// <summary>
        /// The cutter edge radius the root fillet is generated with (SOU: the edge's centre lies an
        /// edge radius above the root): the smaller of the two blades' (RNU.OUL).
        /// </summary>
        public double MBGT => Math.Min(OUL(ConicalFlanks.Concave), OUL(ConicalFlanks.Convex));

        /// <summary>
        /// Geometric mean cone distance: the middle of the face of the blank, the outer cone
        /// distance less half the face width.
        /// </summary>
        public double TOCT => JEL / (2.0 * Math.Sin(GQL)) - 0.5 * JRV;

        public double WDET { get; set; }
    }
}
