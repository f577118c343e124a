using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing;
using CALLEMEX.MathUtility;
using CALLEMEX.Geometry;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Translation;
using Expression = System.Linq.Expressions.Expression;
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX
{
    /// + <summary>
    /// + Abstract base class for Rack Shapes
    /// + </summary>
    [Description("Rack Shape")]
    public abstract class RBD : XBD
    {
        /// <summary>
        /// Tolerance subtracted from the computed maximum edge radius, so a radius set to the
        /// maximum still passes the check against it. It is also the tolerance for the
        /// protuberance-height and actual-protuberance checks.
        /// </summary>
        public const double MIU = 1e-9;

        private double addendum;
        private double normalThickness;
        private double protuberance;
        private double semiToppingPressureAngle;
        private double semiToppingStart;
        private double protuberanceHeight;
        private double edgeRadius;

        /// <summary>
        /// Copies every input from the design. When the design flag UCJT is set, the edge radius is
        /// taken as the maximum allowed (XVJT) instead of the stored KPV. CTV() runs last so it
        /// sees the complete set of values.
        /// </summary>
        protected RBD(NWD P)
            : base(P)
        {
            SDL = P.SDL;
            // The thickness is read through OverridableBase.TGUG rather than taken as a plain
            // field.
            XNV = OverridableBase<double>.TGUG(P.XNV);
            // GVJT is only copied when the design has the protuberance flag set, so otherwise it
            // keeps its default of zero. A zero protuberance also makes NPV false.
            if (P.NPV)
            {
                GVJT = P.OPV;
            }
            LPV = P.LPV;
            WPV = P.WPV;
            VPV = P.VPV;
            // XVJT is derived from the thickness, addendum and protuberance already assigned
            // above, so this line must come after them.
            KPV = P.UCJT ? XVJT : P.KPV;

            CTV();
        }

        /// <summary>
        /// Copy constructor. It copies IIJT, whose setter writes WPV as IIJT - SDL, so SDL has to
        /// be assigned before it.
        /// </summary>
        protected RBD(RBD P)
            : base(P)
        {
            SDL = P.SDL;
            XNV = P.XNV;
            GVJT = P.GVJT;
            LPV = P.LPV;
            IIJT = P.IIJT;
            VPV = P.VPV;
            KPV = P.KPV;

            CTV();
        }

 #region Error Messages

        private static readonly TranslatableString0Parameters DedendumTooDeepError = "Dedendum too large, or Normal module too small.";

        private static readonly TranslatableString0Parameters ProtuberanceErrorTooSmall = "Protuberance Length is too small. Try decreasing the Protuberance Angle or increasing the Protuberance.";

        private static readonly TranslatableString0Parameters SemiToppingHeightTooSmall = "Semi-Topping Height is too small or Semi-Topping Angle is too big.";

        [ParameterDescription("other message", "maximum angle")]
        private static readonly TranslatableString2Parameters RacktoppingErrorTooBig = "{0} The maximum semi topping angle is {1}.";

        private static readonly TranslatableString0Parameters CraftingLifeWillBeReduced = "Basic Rack tip thickness/root space too small. Cutter life will be reduced. Check with the cutter supplier.";

        #endregion

        #region Parameters

        /// + <summary>
        /// + Getter for <see cref="NWD"/> input of current object.
        /// + </summary>
        [ExpandableProperty("Design", new UVL[] { }), Browsable(false)]
        public new NWD BNL {
            // The design input held by the base class, cast to NWD.
            get{return (NWD)base.BNL;}
        }

 #endregion

        /// + <summary>
        /// + Edge radius of this rack
        /// + </summary>
        [SFL("Edge Radius", "&rho;<sub>0</sub>", MeasurementType.Length, new UVL[] { })]
        [ReadOnly(true)]
        public double KPV
        {
            // When UCJT is set, the stored radius is ignored and the maximum allowed radius is
            // returned instead.
            get { return (BNL.UCJT) ? XVJT : edgeRadius; }
            set
            {
                // Only an exact zero is rejected. Negative or tiny values are left to the
                // validation in WNV.
                if(value == 0.0)
                {
                    throw new InvalidOperationException("Edge Radius can not be zero!");
                }
                edgeRadius=value;
            }
        }

        /// + <summary>
        /// + Protuberance bulge of this rack
        /// + </summary>
        /// + <remarks>This is the greatest distance the protuberance and fillet section project from the plane of the blade face.</remarks>
        [Description("This is the greatest distance the protuberance and fillet section project from the plane of the blade face."), SFL("Protuberance", "&sigma;<sub>P</sub>", MeasurementType.Length, new UVL[] { }), Category("Edge Design Parameters")]
        public double GVJT
        {
            get
            {
                return protuberance;
            }
            set
            {
                // The equality check means CTV() only runs on a real change, which avoids
                // recalculating when the same value is set again.
                if(protuberance != value)
                {
                    protuberance = value;
                    CTV();
                }
            }
        }

        /// + <summary>
        /// + The calculated protuberance 
        /// + </summary>
        /// + <value>The calculated protuberance protuberance</value>
        [Category("Edge Design Parameters"), SFL("Actual Protuberance", MeasurementType.Length, new UVL[] { })]
        public double DVJT => YCUT.LT<double>("Actual Protuberance", CalculateActualProtuberance);

        [SFL("Addendum", "H<sub>aP</sub>", MeasurementType.Length, new UVL[] { })]
        public double SDL
        {
            get {return addendum;}
            set
            {
                if(addendum != value)
                {
                    addendum = value;
                    CTV();
                }
            }
        }

        /// + <summary>
        /// + Getter for the protuberance pressure angle.
        /// + </summary>
        /// + <value>The protuberance pressure angle.</value>
        [SFL("Protuberance Pressure Angle", "&alpha;<sub>10</sub>", MeasurementType.Angle, new UVL[] { }), Description("This is the angle of the protuberance from the vertical."), Category("Edge Design Parameters")]
        public virtual double IPV
        {
            get
            {
                // The angle is cached under "ProtuberanceAngleAlpha". It is computed once and
                // stored until the cache is cleared.
                double angle; if(!YCUT.FT("ProtuberanceAngleAlpha", out angle))
                {
                    if(NPV)
                    {
                        UZP centre = GOV;
                        // Centre of the edge-radius circle. It is offset from GOV by KPV·tan(π/4 −
                        // JBO/2) horizontally and by KPV vertically.
                        UZP circleCentre = new UZP(centre.QOA + KPV*System.Math.Tan(Math.PI/4 -  JBO/2), centre.ROA + KPV);

                        UZP toMainFlankEnd = UZP. HVIT(ZVJT(),  circleCentre);
                        double distance= toMainFlankEnd.XEY;
                        double direction= XBP.XU(Math.PI + toMainFlankEnd.PXET);
                        // This is the angle of the tangent from the main-flank end point to the
                        // edge circle. acos(r/d) is the half-angle of that tangent, added to the
                        // direction of the line.
                        angle = System.Math.Acos(KPV/distance)+ direction;
                        // If the point lies inside the circle, d < r and acos gives NaN. In that
                        // case the result falls back to the main pressure angle JBO.
                        if(double.IsNaN(angle)) angle = JBO;
                    }
                    else {angle = JBO;}
                     ((MGV<string, object>)YCUT)["ProtuberanceAngleAlpha"] = angle;
                }
                return angle;
            }
        }

        /// + <summary>
        /// + Getter for the height above the tip where the protuberance starts.
        /// + </summary>
        /// + <value>The protuberance height input.</value>
        /// + <remarks>This is the height above the tip at which the protuberance starts.</remarks>
        [Description("This is the height above the tip at which the protuberance starts."), Category("Edge Design Parameters"), SFL("Protuberance Height", MeasurementType.Length, new UVL[] { })]
        public double VPV
        {
            get
            {
                return protuberanceHeight;
            }
            set
            {
                if(protuberanceHeight != value)
                {
                    protuberanceHeight = value;
                    CTV();
                }
            }
        }

        /// + <summary>
        /// + Calculates the height above the tip at which a protuberance blade
        /// + of the given pressure angle meets the main blade profile.
        /// + </summary>
        /// + <param name="P">The protuberance blade pressure angle.</param>
        /// + <returns>The height measured from the tip.</returns>
        public double UVJT(double P)
        {
            // EVJT gives KPV normally, or the symmetry-limited radius when UCJT is set.
            double radius = EVJT();

            UZP centre = GOV;
            UZP circleCentre = new UZP(centre.QOA + radius * System.Math.Tan(Math.PI/4 -  JBO/2), centre.ROA + radius);

            UZP point = new UZP(circleCentre.QOA, centre.ROA);
            // The lowest point of the circle is rotated about its centre to the point where a
            // blade of angle P touches it.
            point = point.IUY(-(Math.PI/2 - P), circleCentre);

            EBM protuberanceLine = EBM.XU(point, HZP.PT(new UZP(0,1),P));
            EBM mainProfileLine = LLJT(FlankSections.MainProfile).UR;
            // Result is the height above the edge centre's line (y = −SDL) where the protuberance
            // tangent crosses the main profile line.
            return mainProfileLine.KJ(protuberanceLine).ROA - centre.ROA;
        }

        /// + <summary>
        /// + Getter for the minimum allowable vertical height. Used for computing
        /// + limits for <see cref="VPV"/>.
        /// + </summary>
        /// + <remarks>
        /// + Protuberance blade extends to the height where the protuberance 
        /// + blade meets the fillet section of the main blade.
        /// + </remarks>
        [SFL("Minimum Protuberance Height", MeasurementType.Length, new UVL[] { })]
        public double MVJT
        {
            get
            {
                double minimumAngle = RVJT;
                // A positive minimum angle means the protuberance fits inside the radius. Then the
                // height is where the arc reaches that angle: r·(1 − sin α).
                if(minimumAngle > 0)
                {
                    // Example: r = 1 and α = 30° give 1·(1 − 0.5) = 0.5.
                    double height = EVJT()*(1-System.Math.Sin(minimumAngle));
                    return height;
                }
                // When the minimum angle is zero, the intersection height for a vertical blade is
                // used.
                return  UVJT(minimumAngle);
            }
        }

        protected double EVJT()
        {
            // This is the same switch as in the KPV getter, but here the radius comes from
            // FVJT(GVJT) rather than the cached maximum.
            if(!BNL.UCJT)
            {
                return KPV;
            }
            return FVJT(GVJT);
        }

        /// + <summary>
        /// + Getter for the protuberance frank height
        /// + </summary>
        /// + <value>The protuberance frank input.</value>
        /// + <remarks>
        /// + Protuberance bulge projected parallel to protuberance flank.
        /// + </remarks>
        [SFL("Protuberance Relative to Main Blade Pressure Angle Nearest Hob Tip", MeasurementType.Length, new UVL[] { })]
        public double JVJT
        {
            get
            {
                UZP centre = GOV;
                UZP circleCentre = 
                    new UZP(centre.QOA + KPV*System.Math.Tan(Math.PI/4 -  JBO/2),
                        centre.ROA + KPV);

                UZP point = new UZP(circleCentre.QOA, centre.ROA);
                point = point.IUY(-(Math.PI/2 - JBO), circleCentre);

                // The line runs through the start of the main profile at the tip-side blade angle
                // ELJT.
                EBM mainProfileLine = EBM.XU(((GSM)LLJT(FlankSections.MainProfile).UU.First()).ER, 
                    HZP.PT(new UZP(0,1), ELJT));

                EBM radiusLine = new EBM(circleCentre, point);

                UZP intersection = mainProfileLine.KJ(radiusLine);

                // The distance along the radius line to the main profile is projected onto the
                // ELJT direction, and that is subtracted from KPV.
                double result = KPV - UZP.HVIT(intersection, circleCentre).XEY
                    * System.Math.Cos(JBO - ELJT);
                return result;
            }
        }

        /// + <summary>
        /// + Getter for the maximum blade position angle on the protuberance
        /// + </summary>
        /// + <value>The maximum blade position angle on the protuberance.</value>
        [SFL("Maximum Protuberance Blade Pressure Angle", MeasurementType.Angle, new UVL[] { })]
        public double QVJT {get {return ELJT;}}

        /// + <summary>
        /// + Getter for the minimum pressure angle achievable with the protuberance
        /// + </summary>
        /// + <value>The minimum pressure angle achievable with the protuberance.</value>
        [SFL("Minimum Protuberance Blade Pressure Angle", MeasurementType.Angle, new UVL[] { })]
        public double RVJT {
            get
            {
                double relativeProtuberance = JVJT;
                // Returns 0 when the relative protuberance is non-positive or exceeds r·(1 − cos
                // ELJT), since acos would otherwise be outside its domain.
                if(relativeProtuberance <= 0 || relativeProtuberance > EVJT()
                    *(1 - System.Math.Cos(ELJT))) return 0;
                double angle =
                    JBO - System.Math.Acos((EVJT()-relativeProtuberance) / EVJT());
                return angle;
            }
        }

        /// + <summary>
        /// + Getter for the semi topping pressure angle input of the blade.
        /// + </summary>
        /// + <value>The semi topping pressure angle input.</value>
        [SFL("Semi Topping Pressure Angle", "&alpha;<sub>ps</sub>", MeasurementType.Angle, new UVL[] { })]
        public double LPV {
            get {return semiToppingPressureAngle;}
            set
            {
                if(semiToppingPressureAngle != value)
                {
                    semiToppingPressureAngle = value;
                    CTV(); 
                }
            }
        }

        /// + <summary>
        /// + Height of the start of the semi topping blade measured
        /// + from the tip of the blade.
        /// + </summary>
        [Description("This is the height measured from the tip of the hob to the start of the semi topping blade, and is therefore dependent on the addendum tolerance as well as the semi topping start height tolerance"), SFL("Semi Topping Height", "h<sub>aps</sub>", MeasurementType.Length, new UVL[] { })]
        public double IIJT {
            // This is WPV measured from the tip rather than from the reference line. It is stored
            // only as WPV, so changing SDL moves this value too.
            get { return WPV +SDL; }
            // Setting this writes WPV. SDL must already be correct at that point.
            set { WPV = value - SDL; }
        }

        /// + <summary>
        /// + Height of the start of the semi topping blade measured
        /// + from the reference diameter.
        /// + </summary>
        [Description("Measured from the reference diameter of the hob. This is independent of the addendum tolerance."), SFL("Semi Topping Start", "h<sub>2</sub>", MeasurementType.Length, new UVL[] { })]
        public double WPV {
            get {return semiToppingStart;}
            set
            {
                if(semiToppingStart != value)
                {
                    semiToppingStart = value;
                    CTV();
                }
            }
        }

        /// + <summary>
        /// + Normal thickness of this rack
        /// + </summary>
        [SFL("Normal Thickness", "S<sub>Pn</sub>", MeasurementType.Length, new UVL[] { })]
        public double XNV
        {
            get {return normalThickness;}
            set
            {
                if(normalThickness != value)
                {
                    normalThickness = value;
                    CTV();
                }
            }
        }

        /// + <summary>
        /// + Calculated dedendum of this rack, akin to <see cref="SDL"/>
        /// + </summary>
        [SFL("Dedendum", "H<sub>fP</sub>", MeasurementType.Length, new UVL[] { })]
        public double HUL
        {
            // The dedendum is the design's whole depth minus the addendum. It is zero or negative
            // when the addendum reaches the whole depth, which LNV reports.
            get { return BNL.TUL - SDL; }
        }

        [SFL("Hob Whole Depth", "H<sub>P</sub>", MeasurementType.Length, new UVL[] { })]
        public double TUL
        {
            get { return BNL.TUL; }
        }

        /// + <summary>
        /// + Getter for the blade position angle on the tip radius
        /// + </summary>
        /// + <value>The blade position angle</value>
        public double KVJT
        {
            get
            {
                return IPV;
            }
        }

        public double CVJT
        {
            get
            {
                // With a protuberance, the height uses the protuberance angle. Otherwise it uses
                // the main blade angle at the tip. Both use r·(1 − sin angle).
                if(NPV)
                {
                    return KPV*(1-System.Math.Sin(KVJT));
                }
                return KPV*(1-System.Math.Sin(ELJT));
            }
        }

        /// + <summary>
        /// + Has semitop?
        /// + </summary>
        [SFL("Has Semi Topping Blade?", MeasurementType.Relationship, new UVL[] { })]
        public bool CPJT
        {
            get { return BNL.PPV; }
        }

        /// + <summary>
        /// + Getter for the height from the tip to the intersection between the main blade flank and the protuberance blade flank.
        /// + </summary>
        /// + <value>The height from the tip to the intersection between the main blade flank and the protuberance blade flank.</value>
        [SFL("Edge Height", MeasurementType.Length, new UVL[] { })]
        public virtual double ANV
        {
            get
            {
                return CVJT;
            }
        }

        /// + <summary>
        /// + Getter for the horizontal distance from the start point of the edge radius to the intersection of the protuberance and main blade
        /// + </summary>
        /// + <returns>The horizontal distance from the start point of the edge radius to the intersection of the protuberance and main blade</returns>
        [SFL("Protuberance Length", MeasurementType.Length, new UVL[] { })]
        public virtual double INV
        {
            get
            {
                // Without a protuberance there is no protuberance blade, so the length is 0.
                if(!NPV) return 0.0;

                UZP centre = GOV;
                UZP circleCentre = new UZP(centre.QOA + KPV*System.Math.Tan(Math.PI/4 -  JBO/2), centre.ROA + KPV);
                UZP toMainFlankEnd = UZP. HVIT(ZVJT(),  circleCentre);

                double distance = toMainFlankEnd.XEY;
                // Tangent length from the flank end point to the edge circle: √(d² − r²). If d < r
                // the square root is NaN, and the check in ValidateProtuberance also reports NaN.
                double length = System.Math.Sqrt(KWP.RT(distance) - KWP.RT(KPV));

                return length;
            }
        }

        /// + <summary>
        /// + Centre-line symmetry circle radius limitation that equates to a maximum thickness of normal Rack thickness + protuberance pressure angle.
        /// + </summary>
        /// + <returns>The edge radius at which the rack describes a symmetrical thickness measured across the centre-line</returns>
        public double FVJT(double P)
        {
            // This is the horizontal half-thickness at the tip line, plus the protuberance
            // projected horizontally (P / cos JBO).
            double offset = 0.5*XNV - SDL*System.Math.Tan(JBO) + P/System.Math.Cos(JBO);

            // This is the radius of the circle tangent to both the tip line and the flank, using
            // the half-angle of the corner (π/2 + JBO)/2.
            double radius = offset*System.Math.Tan((Math.PI/2 + JBO)/2);
            double limit=radius;

            return limit;
        }

        /// + <summary>
        /// + Gets the maximum allowable edge radius.
        /// + </summary>
        /// + <value>The Max edge radius.</value>
        [SFL("Maximum Edge Radius", MeasurementType.Length, new UVL[] { })]
        public double XVJT => YCUT.LT<double>("MaxEdgeRadius", CalculateMaximumEdgeRadius);

        /// <summary>
        /// Without a protuberance, only the centre-line symmetry limit applies. With one, the
        /// smallest of three limits applies.
        /// </summary>
        double CalculateMaximumEdgeRadius()
        {
            double symmetryLimit = NVJT;
            if(!NPV)
            {
                return symmetryLimit - MIU;
            }
            // XBP.HG takes three limits, so it is presumably the minimum of them. IVJT and PVJT
            // are NaN only when there is no protuberance, and that case returns above.
            double limit = XBP.HG(symmetryLimit,IVJT,PVJT);
            return limit - MIU;
        }

        /// + <summary>
        /// + Edge radius limitation due to main blade profile of current rack object
        /// + </summary>
        /// + <returns>The edge radius at which tip radius and main blade profile are the same radii.</returns>
        [SFL("No Protuberance Blade Edge Radius Limitation", MeasurementType.Length, new UVL[] { UVL.DeveloperMode })]
        public double IVJT
        {
            get
            {
                if(!NPV) return double.NaN;
                QTE tipLine =QTE.MN(GOV, HOV);

                UZP mainFlankEnd = ZVJT();
                QTE flankLine =
                    QTE.WA(GOV, HZP.PT(new UZP(1,0), Math.PI/2+JBO));

                // This circle is fitted through the main flank end point and tangent to the flank
                // and tip lines. Its radius is the limit.
                IZM circle = NHE.PA(mainFlankEnd,flankLine,tipLine);
                return circle.UQ;
            }
        }

        [SFL("Vertical Protuberance Blade Edge Radius Limitation", MeasurementType.Length, new UVL[] { UVL.DeveloperMode })]
        public double PVJT
        {
            get
            {
                if(!NPV) return double.NaN;
                // This is the half tooth thickness, reduced by the flank offset over the height
                // (SDL − VPV) at the main pressure angle.
                return XNV/2 - (SDL-VPV)*System.Math.Tan(JBO);
            }
        }

        /// + <summary>
        /// + Centre-line symmetry circle radius limitation that equates to a maximum thickness of normal Rack thickness + protuberance pressure angle.
        /// + </summary>
        /// + <returns>The edge radius at which the rack describes a symmetrical thickness measured across the centre-line</returns>
        [SFL("Centre Line Symmetry Edge Radius Limitation", MeasurementType.Length, new UVL[] { UVL.DeveloperMode })]
        public double NVJT {
            get { return FVJT(GVJT); }
        }

        public DoubleRange OVJT
        {
            get{return new DoubleRange(TLJT,NNV);}
        }

        public double VVJT
        {
            get
            {
                // Twice the x of the semi-topping end node gives the full width across the tooth
                // top.
                return SemiToppingEndNode().QOA * 2;
            }
        }

        /// + <summary>
        /// + Gets the horizontal distance from the tip of the hob to the rack centre
        /// + </summary>
        public double LVJT
        {
            get
            {
                return WVJT  * 2;
            }
        }

        public double WVJT
        {
            get{return System.Math.Abs(PNV().QOA - YVJT().QOA);}
        }

        protected UZP YVJT()
        {
            // Point on the tip line at half a pitch.
            return new UZP(0.5*Math.PI*UBO,-SDL);
        }

        /// + <summary>
        /// + Location where the edge radius meets the tip line
        /// + </summary>
        protected virtual UZP PNV()
        {
            // The point is reached by moving from the protuberance end along the edge arc through
            // angle NNV: Δx = r·sin NNV and Δy = −r·(1 − cos NNV).
            UZP point = this.BVJT().DJUG
                    (KPV*System.Math.Sin(this.NNV), -KPV*(1-System.Math.Cos(this.NNV)));
            return point;
        }

        /// + <summary>
        /// + this property returns the node on the line yd, h, describing the end node of the semi top section.
        /// + </summary>
        /// + <returns>The node on the line ed, h, describing the end node of the semi top section.</returns>
        protected UZP BVJT()
        {
            if(NPV)
            {
                // This is the vertical distance from the main flank end down to the protuberance
                // end.
                double height = VPV - ANV;
                double x= ZVJT().QOA+ height*System.Math.Tan(KVJT);
                double y = ZVJT().ROA - height;
                return new UZP(x, y);
            }
            return ZVJT();
        }

        /// + <summary>
        /// + Calculates the node on the line that describes the end node of the main blade flank
        /// + </summary>
        protected UZP ZVJT()
        {
            bool noProtuberance = !NPV;

            // Without a protuberance, the main flank ends where the edge radius meets it, r·(1 −
            // sin JBO) above the tip. With a protuberance it ends at VPV.
            double height= SDL - (noProtuberance?  KPV*(1-System.Math.Sin(JBO)) : VPV);
            double x = 0.5*Math.PI*UBO - 0.5*XNV
                       + height*System.Math.Tan(JBO);
            double y = -height;

            return new UZP(x, y);
        }

        /// + <summary>
        /// + same as the node on the line that describes the start of the semi top section.
        /// + </summary>
        private UZP SemiToppingStartNode()
        {
            // Without semi-topping, the main flank runs all the way to the dedendum line.
            double height = CPJT? WPV:HUL;

            double x = 0.5* Math.PI * UBO - 0.5*XNV - height*System.Math.Tan(JBO);

            return new UZP(x,height);
        }

        /// + <summary>
        /// + Same as the node on the line that describes the end node of the non semi top section.
        /// + </summary>
        private UZP SemiToppingEndNode()
        {
            // Without semi-topping the chamfer has zero length, so the start and end nodes are the
            // same point.
            if(!CPJT){return SemiToppingStartNode();}

            // Moves left by the rest of the depth beyond IIJT, at the semi-topping angle.
            double x = SemiToppingStartNode().QOA - (this.TUL - IIJT)*System.Math.Tan(LPV);
            double y = this.TUL-SDL;

            return new UZP(x,y);
        }

        /// + <summary>
        /// + zero
        /// + </summary>
        public double TLJT
        {
            get{return 0;}
        }

        /// + <summary>
        /// + Angle swept by the edge radius from the blade to the tip line.
        /// + </summary>
        public virtual double NNV
        {
            get
            {
                // The edge arc sweeps from the blade direction to the horizontal tip, so the angle
                // is π/2 minus the blade angle.
                double angle = 0.5*Math.PI- (this.NPV?this.IPV:ELJT);
                return angle;
            }
        }

        /// + <summary>
        /// + Gets the rack shape as a <see cref="TBM"/> input
        /// + </summary>
        /// + <returns>
        /// + The rack shape as a <see cref="TBM"/>.
        /// + If P contains "construction only" then elements not relevant to manufacturing are not included.
        /// + "No edge radius" also acceptable.
        /// + </returns>
        /// + <remarks>
        /// + Not relevant to manufacturing includes rack measurements, crowning and 
        /// + bottom clearance.
        /// + </remarks>
        public override TBM ONV(params string[] P)
        {
            TBM drawing = new TBM();
            // A spacing of 5% of the whole depth is used between the dimension lines and the
            // profile.
            double offset = this.TUL*.05;
            PYM pen = new PYM(Color.Gray, 1.0);
            pen.CT=DashStyle.Dash;
            UZP centreLinePoint = new UZP(0.5*XNV - 0.5*Math.PI*UBO,0);

            double lowerDimensionHeight = -(2*offset+HUL);

            // The pitch is negative because the drawing extends to the left.
            double pitch = -Math.PI*UBO;
            double halfPitch = -0.5*pitch;
            if(P.Contains("Reference Marks"))
            {
                PYM referencePen = new PYM(pen);
                referencePen.CT=DashStyle.Custom;
                referencePen.FT=new List<TYM>
                            {new TYM(6, 4),
                             new TYM(15, 4)};

                NBM pitchLine = new NBM(new UZP(1.2*pitch,0), new UZP(1.4*halfPitch,0));
                pitchLine.EU.DT = new PYM(referencePen);
                drawing.EM(pitchLine);

                if(BNL.KAJT)
                {
                    NBM flankLine = new NBM(centreLinePoint, new UZP(centreLinePoint.QOA - SDL*System.Math.Tan(JBO), -this.HOV.ROA));
                    flankLine.EU.DT = new PYM(referencePen);
                    drawing.EM(flankLine);

                    if(WOL.CT(UVL.DeveloperMode))
                    {
                        UZP mainProfileStart = LLJT(FlankSections.MainProfile).ER;
                        // The line reflects the main profile start through the origin and extends
                        // it by VPV at ELJT. It is shown only in developer mode.
                        double endX = -mainProfileStart.QOA+  -VPV*System.Math.Tan(ELJT);
                        double endY = -mainProfileStart.ROA + VPV;
                        NBM mainProfileLine = new NBM(mainProfileStart.GEY(), new UZP(endX,endY));
                        mainProfileLine.EU.DT = new PYM(referencePen);
                        drawing.EM(mainProfileLine);
                    }
                }

                if(NPV)
                {
                    UZP centre = GOV;
                    double lineEndX = -centre.QOA + 2*VPV*System.Math.Tan(JBO);
                    double lineEndY = - centre.ROA- 2*VPV;

                    NBM protuberanceLine = new NBM(centre.GEY(), new UZP(lineEndX,lineEndY));
                    protuberanceLine.EU.DT = new PYM(referencePen);
                    drawing.EM(protuberanceLine);
                }
            }

            if(P.Contains("Construction Lines") || P.Contains("Measurements"))
            {
                NBM dedendumLine = new NBM(new UZP(0,-HUL), new UZP(1.4*pitch, -HUL));
                dedendumLine.EU.DT = new PYM(pen);
                drawing.EM(dedendumLine);

                NBM addendumLine = new NBM(
                    new UZP(-0.5*Math.PI*UBO, SDL),
                    new UZP(1.4*pitch, SDL)
                    );
                addendumLine.EU.DT = new PYM(pen);
                drawing.EM(addendumLine);
            }

            // This is null when there is no semi-topping blade. YNV returns null for the chamfer
            // in that case.
            GSM chamfer = LLJT(FlankSections.ChamferProfile);
            if(P.Contains("Measurements"))
            {
                if(chamfer!= null)
                {
                    NBM semiToppingLine = new NBM(
                        chamfer.ER.TJUG(),
                        new UZP(1.3*pitch, -this.WPV)
                        );
                    semiToppingLine.EU.DT = new PYM(pen);
                    drawing.EM(semiToppingLine);
                }

                NBM leftThicknessLine = new NBM(
                    new UZP(-0.5*XNV -0.5*Math.PI*UBO, 0),
                    new UZP(-0.5*XNV -0.5*Math.PI*UBO, lowerDimensionHeight)
                    );
                leftThicknessLine.EU.DT = new PYM(pen);
                drawing.EM(leftThicknessLine);

                NBM centreLine = new NBM(
                    centreLinePoint,
                    new UZP(centreLinePoint.QOA, -2*offset)
                    );
                centreLine.EU.DT = new PYM(pen);
                drawing.EM(centreLine);

                NBM rightThicknessLine = new NBM(
                    new UZP(0.5*Math.PI*UBO-0.5*XNV, SDL),
                    new UZP(0.5*Math.PI*UBO-0.5*XNV, lowerDimensionHeight)
                    );
                rightThicknessLine.EU.DT = new PYM(pen);
                drawing.EM(rightThicknessLine);

                DBM.KT(drawing,
                       -1.35*Math.PI*UBO,
                       SCV.SD, SDL, -HUL,
                       "H<sub>P</sub>", offset , false);

                double leftX = -WVJT-0.5*Math.PI*UBO;
                double rightX = WVJT-0.5*Math.PI*UBO;
                double dimensionHeight = SDL+offset;

                NBM leftMark = new NBM
                (
                    new UZP(leftX, dimensionHeight),
                    new UZP(leftX, SDL)
                );
                leftMark.EU=new BBM(){DT=new PYM(pen)};
                drawing.EM(leftMark);

                NBM rightMark = new NBM
                (
                    new UZP(rightX, dimensionHeight),
                    new UZP(rightX, SDL)
                );
                rightMark.EU=new BBM(){DT=new PYM(pen)};
                drawing.EM(rightMark);


                DBM.KT(drawing,
                       dimensionHeight,
                       SCV.SD, leftX, rightX, "", offset , true);
            }

            // The semi-topping height and angle are labelled only when the chamfer section exists.
            if(chamfer!= null && P.Contains("Measurements"))
            {
                DBM.KT(drawing,
                       -1.25*Math.PI*UBO,
                       SCV.SD, SDL, -this.WPV,
                       "H<sub>aps</sub>", offset , false);

                UZP chamferEnd = chamfer.JR.TJUG();

                DBM.FT(drawing,new UZP(chamferEnd.QOA, chamferEnd.ROA+HUL-this.WPV),
                       chamferEnd, -LPV, "α<sub>ps</sub>", offset);
            }

            if(P.Contains("Measurements"))
            {
                if(P.Contains("Reference Marks"))
                {
                    DBM.KT(drawing,
                       -1.15*Math.PI*UBO,
                       SCV.SD, 0, -HUL,
                        "H<sub>fP</sub>", offset , false);
                    DBM.KT(drawing,
                       -1.15*Math.PI*UBO,
                        SCV.SD, SDL, 0, "H<sub>aP</sub>",
                        offset , false);
                }
                DBM.KT(drawing,
                       -2 * offset,
                       SCV.SD, -0.5*XNV -0.5*Math.PI*UBO,
                       0.5*XNV-0.5*Math.PI*UBO,
                       "S<sub>Pn</sub>", offset , true);

                DBM.KT(drawing, lowerDimensionHeight,
                       SCV.SD, -0.5*XNV -0.5*Math.PI*UBO,
                       -0.5*XNV+0.5*Math.PI*UBO,
                       "P<sub>n</sub>", offset , true);


                DBM.FT(drawing, new UZP(centreLinePoint.QOA,
                                      centreLinePoint.ROA + SDL/2),
                       centreLinePoint, JBO, "", offset);


                if (this.NPV) {
                    // This finds where a line from the semi-topping start, running ten times
                    // further than the flank end, crosses the outer curve. The crossing gives the
                    // protuberance dimension.
                    HRN intersection = Proflare.DetermineRackPitchIntersection(MOV.FilletProfile,
                                       QTE.WA(
                                           SemiToppingStartNode(),
                                           UZP.SOIT(10,
                                                    UZP.HVIT(
                                                        ZVJT(),
                                                        SemiToppingStartNode()))),
                                        InternalExternalType.External);
                    // If there is no intersection, such as when the line misses the curve, that
                    // dimension is left out.
                    if (intersection != null) {
                        DBM.XT (drawing,
                                intersection.JT.GEY(),
                                intersection.QT.GEY(),
                                -YVJT().ROA+offset,
                                -0.5*XNV+0.5*Math.PI*UBO, // "- 1/2 Normal tooth thickness to the left of normal rack centreline"
                                SCV.SD,
                                offset,
                                GBM.Alignment.Left
                        );
                    }
                }

                var curve = MOV.FilletProfile?.FlattenedToBasicCurves.FirstOrDefault();
                if(curve is IZM arc)
                {
                    // The arc parameter used is where the tangent direction is 3π/4 + JBO/2.
                    // Single() throws unless exactly one parameter matches.
                    double t = arc.RD(3.0 * Math.PI / 4.0 + JBO / 2.0, 1).Single();

    DBM.AT(drawing,    
            arc.JQ.GEY(),
            arc.VQ(t).GEY(),
            -YVJT().ROA+offset*3,
            -0.5*XNV+0.5*Math.PI*UBO,
            SCV.SD,
            offset,
            GBM.Alignment.Left)
        ;
                }
            }
            return drawing;
        }

 #region Things that validate the values of a rack being edited.

        /// + <summary>
        /// + Runs checks on the Rack properties as part of the MsgView reporting. 
        /// + </summary>
        /// + <returns>Returns true when all the properties on the Rack object seem feasible.</returns>
        bool ValidateProtuberance(HAL results)
        {
            // Without a protuberance there is nothing to check, so the result is valid.
            if(!NPV) { return true; }

            PXL.P<RBD, double>(results, this, x => x.GVJT).NT(0, 0);
            // A protuberance must be smaller than the tooth thickness. Past that limit, the later
            // geometry checks are not run.
            if (PXL.P<RBD, double>(results, this, x => x.GVJT).AT<double>(x => x.XNV, 0)) return false;

            var protuberanceHeightCheck = PXL.P<RBD, double>(results, this, x => x.VPV);
            // The protuberance height is limited by the addendum when KAJT is set, and by the
            // whole depth otherwise.
            if ((BNL.KAJT && protuberanceHeightCheck.OT<double>(x => x.SDL)) || (!BNL.KAJT && protuberanceHeightCheck.OT<double>(x => x.TUL)))
            {
                return false;
            }


            if(!VNV(results) && BNL.KAJT)
            {
                return false;
            }

            var protuberanceAngleCheck = PXL.P<RBD, double>(results, this, x => x.IPV);
            // The 1e-10 tolerances keep rounding error from failing angles that lie exactly at a
            // limit.
            if (protuberanceAngleCheck.NT(0, 1e-10)) return false;
            if (BNL.KAJT&&protuberanceAngleCheck.AT<double>(x => x.ELJT, 1e-10) || !BNL.KAJT && protuberanceAngleCheck.AT<double>(x => x.JBO, 1e-10)) return false;
            // This is a negative or undefined tangent length; the text asks to reduce the angle or
            // increase the protuberance.
            double protuberanceLength = INV;
            if(protuberanceLength < 0 || double.IsNaN(protuberanceLength))
            {
                PXL.ET(results, ProtuberanceErrorTooSmall);
                return false;
            }

            if (!BNL.QNV) {
                // Checks that the actual protuberance meets the input one within MIU. It only
                // reports and never aborts.
                PXL.P<RBD, double>(results, this, x => x.DVJT).ZT<double>(x => x.GVJT, MIU);
            }
            return true;
        }

        protected virtual bool VNV(HAL P)
        {
            var protuberanceHeightCheck = PXL.P<RBD, double>(P, this, x => x.VPV);
            // The suggestion offered for this check sets VPV to MVJT·1.01, which is 1% above the
            // minimum.
            if (protuberanceHeightCheck.NT<double>(x => x.MVJT, MIU))
            {
                protuberanceHeightCheck.QT.YBRG = ProtuberanceHeightSuggestions;
                return false;
            }
            return true;
        }

        /// + <summary>
        /// + Performs validations unique to this type.
        /// + </summary>
        protected override void LNV(HAL P)
        {
            base.LNV(P);

            // The addendum and dedendum must be positive before any geometry is trusted.
            PXL.P<RBD, double>(P, this, x => x.SDL).VT<int>(0, 0);
            PXL.P<RBD, double>(P, this, x => x.HUL).VT<int>(0, 0);
            if(!ValidateProtuberance(P)) return;

            // Twice the x of the edge centre gives the basic-rack tip thickness. It is compared
            // with a minimum looked up from the module UBO.
            double tipThickness = GOV.QOA * 2;
            double FVD= ODM.LYY.TVRT.TJXT(UBO);
            if ( tipThickness < FVD)
            {
                // This is only a warning. Validation continues.
                PXL.JT(P, CraftingLifeWillBeReduced);
            }
            // If the edge radius exceeds the maximum, the later geometry would be invalid, so
            // validation stops.
            if (WNV(P)) return;

            if (CPJT)
            {
                // The semi-topping angle must be at least the main blade angle at the root. Its
                // height must stay within the whole depth.
                if (PXL.P<RBD, double>(P, this, x => x.LPV).NT(x => x.MLJT, 0)
                    || PXL.P<RBD, double>(P, this, x => x.IIJT).AT(x => x.TUL, 0)) {return;}

                PXL.P<RBD, double>(P, this, x => x.LPV).VT<int>(0, 0);
                PXL.P<RBD, double>(P, this, x => x.IIJT).NT(0, 0);
            }

            if(PXL.P<RBD, double>(P, this, x => x.ANV).VT<int>(0, 0)) return;
            // If the semi-topping end crosses the centre line, the tooth space has no room left at
            // the bottom.
            if(SemiToppingEndNode().QOA < 0)
            {
                if(CPJT)
                {
                    double maximumAngle = ULJT;
                    // ULJT is NaN when TUL equals IIJT, because of the division by zero in Atan.
                    // Then only the plain message is given.
                    if(!double.IsNaN(maximumAngle))
                    {
                        PXL.ET(P, RacktoppingErrorTooBig,
                             SemiToppingHeightTooSmall.ToString(), SCV.TT.TEQG(maximumAngle, true));
                        return;
                    }

                    PXL.ET(P, SemiToppingHeightTooSmall);
                }
                else { PXL.ET(P, DedendumTooDeepError);}
            }
        }
#endregion

        /// + <summary>
        /// + Checks the edge radius <see cref="KPV"/> against the maximum edge radius <see cref="XVJT"/>
        /// + </summary>
        protected virtual bool WNV(HAL P)
        {
            if(PXL.P<RBD, double>(P, this, x => x.KPV).AT<double>(x => x.XVJT, 0)) return true;
            return false;
        }

        /// + <summary>
        /// + Given a flank section, determines the vertical height limitation caused by it
        /// + </summary>
        public double DLJT(GSM P)
        {
            double height = 0;
            // These are the points on the section whose tangent lies at JBO + π/2. The depth is
            // measured there.
            foreach (double t in
                P.RD(JBO + Math.PI/2, 1)) {

                if (double.IsNaN(t)) {
                    return double.NaN;
                }
                UZP pitchPoint = APV;

                UZP offset = UZP.HVIT(P.VQ(t), pitchPoint);
                // Rotating by −JBO puts the x axis perpendicular to the main flank. −x is then the
                // bulge beyond the flank through the pitch point.
                offset = HZP.PT(offset, -JBO);
                height = System.Math.Max(height, -offset.QOA);
            }
            return height;
        }

        /// + <summary>
        /// + Calculates the pressure angle at the pitch line given the limitation on the semi topping start.
        /// + </summary>
        public double ULJT
        {
            get
            {
                // This is half the space width at the semi-topping start height.
                double halfSpace = 0.5*(Math.PI*UBO-XNV) - (IIJT-SDL)*System.Math.Tan(JBO);
                // The result is the angle that would take the chamfer to the centre line exactly
                // at the full depth.
                return System.Math.Atan(halfSpace/(this.TUL-IIJT));
            }
        }

        /// + <summary>
        /// + Getter for the blade position angle, nearest the hob root, of the main blade profile
        /// + </summary>
        /// + <value>The blade position angle</value>
        [SFL("Main Blade Pressure Angle Nearest Hob Root", MeasurementType.Angle, new UVL[] { })]
        public double MLJT
        {
            get
            {
                if(!BNL.KAJT)
                {
                    return JBO;
                }

                GSM mainProfile= LLJT(FlankSections.MainProfile);
                // The tangent angle at the start of the section, less π/2, gives the pressure
                // angle.
                return mainProfile.SK(mainProfile.TRange.Min) - Math.PI/2;
            }
        }

        /// + <summary>
        /// + Getter for the blade position angle of the main blade at the tip circle
        /// + </summary>
        /// + <value>The blade position angle</value>
        [SFL("Main Blade Pressure Angle Nearest Hob Tip", MeasurementType.Angle, new UVL[] { })]
        public double ELJT {
            get{ return YCUT.LT<double>("MainBladePressureAngleNearestHobTip", CalculateMainBladePressureAngleNearestTip);}
        }

        protected override GSM YNV(FlankSections P)
        {
            switch(P)
            {
                case FlankSections.TipCircle:
                    // A section is only returned when its end points are more than 1e-10 apart.
                    // This avoids zero-length sections; null means there is no such section.
                    if(HZP.DT(TOV, SemiToppingEndNode()) > 1e-10)
                    {
                        return QTE.MN(SemiToppingEndNode(),TOV);
                    }
                    break;
                case FlankSections.ChamferProfile:
                    if(CPJT && (HZP.DT(
                        SemiToppingStartNode(), SemiToppingEndNode()) > 1e-10))
                    {
                        return QTE.MN(SemiToppingStartNode(),SemiToppingEndNode());
                    }
                    break;
                case FlankSections.MainProfile:
                    return QTE.MN(ZVJT(),SemiToppingStartNode());

                case FlankSections.TransitionLine:
                    // The transition line exists only for a positive protuberance length.
                    if(INV > 0){ return QTE.MN(BVJT(), ZVJT()); } break;
                case FlankSections.FilletProfile:
                    return BNV;

                case FlankSections.RootCircle:
                    if(WVJT > 1e-10)
                    {
                        return QTE.MN(this.HOV, PNV());
                    }
                    break;
                default:
                    throw JMV.EG<FlankSections>(P);
            }
            return null;
        }

        protected virtual GSM BNV
        {
            get { return CreateFilletArc();}
        }

        IZM CreateFilletArc()
        {
            double angle = ELJT;
            if(NPV)
            {
                angle = this.IPV;
            }

            UZP centre = GOV;

            UZP circleCentre = new UZP(
                centre.QOA + KPV*System.Math.Tan(Math.PI/4 -  JBO/2),
                centre.ROA + KPV);

            // The arc starts at −π/2, pointing straight down to the tip line, and ends at the
            // blade angle minus π/2.
            IZM arc = new IZM(circleCentre, KPV,
                new JNP(-Math.PI/2, angle - Math.PI/2));

            return arc;
        }

        /// + <summary>
        /// + reference to the next cutting surface
        /// + </summary>
        public override BBP SNV
        {
            get
            {
                return YCUT.LT<BBP>("ToNextRightCuttingSurface", CalculateNextRightCuttingSurface);
            }
        }

        public override UZP HOV
        {
            get
            {
                return new UZP(0.5*Math.PI*UBO, - SDL);
            }
        }

        public override UZP TOV
        {
            get{return new UZP(0,this.TUL - SDL);}
        }

        /// + <summary>
        /// + Center of edge radius
        /// + </summary>
        public override UZP GOV
        {
            get
            {
                // The edge centre is the pitch point moved along the tip line by the flank run
                // SDL·tan JBO, less the protuberance projected horizontally.
                return new UZP(APV.QOA
                + this.SDL*System.Math.Tan(JBO)- GVJT/System.Math.Cos(JBO),
                 -SDL);
            }
        }

        public UZP APV
        {
            get
            {
                return new UZP(Math.PI*UBO/2-0.5*XNV, 0);
            }
        }

        /// + <summary>
        /// + The properties that are reportable about a rack shape.
        /// + </summary>
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                return VUV.AT<System.Linq.Expressions.Expression<GXL>>(base.invalidReportableProperties,
                BNL.KAJT,
                () => VPV,
                () => IPV,
                () => INV,
                () => KPV,
                () => ANV,
                () => CPJT,
                () => LPV,
                () => IIJT,
                () => WPV);
            }
        }

        /// + <summary>
        /// + True if there is a protuberance.
        /// + </summary>
        public bool NPV
        {
            // A protuberance needs both the design flag and a strictly positive value.
            get{return BNL.NPV && this.GVJT > 0;}
        }

        public override AWD DOV()
        {
            return this;
        }

        double CalculateActualProtuberance()
        {
            if (BNL.KAJT) {
                // Before the outer curve exists, the actual protuberance is taken as 0.
                if(MOV != null && MOV.FilletProfile != null) {
                    return DLJT(MOV.FilletProfile);
                }
                else return 0;
            }
            return DLJT(LLJT(FlankSections.FilletProfile));
        }

        IEnumerable<SPV> ProtuberanceHeightSuggestions()
        {
            return new AOV[] {
                PropertyFixes.Create<NWD, double, double>(BNL, x => x.VPV, MVJT * 1.01) };
        }

        double CalculateMainBladePressureAngleNearestTip()
        {
            if(!BNL.KAJT)
            {
                return JBO;
            }

            GSM mainProfile= LLJT(FlankSections.MainProfile);
            if(mainProfile!= null)
            {
                return mainProfile.SK
                    (mainProfile.TRange.Min) - Math.PI/2;
            }
            return JBO;
        }

        BBP CalculateNextRightCuttingSurface()
        {
            // The next surface is one full pitch to the left.
            QZP translation = new QZP(-Math.PI* UBO, 0, 0);
            return BBP.DEUG(ref translation);
        }
    }
}
