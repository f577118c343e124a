/*
 * Computes tooth-root bending geometry on a virtual gear section: an ISO critical section where
 * the fillet angle meets a tangent angle, a worst ISO section that maximises stress correction
 * times form factor, and an AGMA point where a parabola from the load point touches the fillet.
 * JTQT sets up the section; GetCriticalPoint, GetMomentArm, GetRootChord and GetFilletRadius feed
 * every factor. Root-search results are cached by key, XTQT draws the overlays named by CTQT, and
 * FOV and XOV fold in statuses.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Linq.Expressions;
    using CALLEMEX.Geometry.TwoD;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.MathUtility;
    using CALLEMEX.Utility;
    using CALLEMEX.Utility.Property;
    using Literal = CALLEMEX.Utility.Translation.TranslatableString0Parameters;
    using UnitConversions = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions;

    [Description( "Virtual Simulation Calculator")]
    public sealed class GZD : RSD
    {
        /// <summary>
        /// The calculator handed to the constructor; FOV merges its status unless it is this same
        /// instance.
        /// </summary>
        private readonly RSD parentCalculator;

        public GZD( RSD P)
        {
            this.parentCalculator = P;
        }

        public RSD ETQT
        {
            get
            {
                return this.parentCalculator;
            }
        }

        private static readonly Literal RootFilletRadiusUndefinedForInternalGear = "Root Fillet Radius For ISO Rating is undefined for this internal gear.";
        private static readonly Literal CannotCalculateRootFilletRadius = "Cannot calculate Root Fillet Radius For ISO Rating.";

        /// <summary>
        /// Hands GUQT a set built on the virtual copy and a lazy profile source: with testOnly a
        /// Proflare is generated from the rack offset and YZU.GT, otherwise DT's PEQT is read when
        /// called. The YZU.MT test runs after GUQT returns and throws NotSupportedException on
        /// failure.
        /// </summary>
        public void JTQT( DZU P, NSD TT, bool testOnly, GZD DT, HSD UT)
        {
            ZZU section = UT.HU;
            AWD design = UT.GU.DOV();
            HSD virtualSectionSet = design.QPV( ToVirtualSection( section), UT.TU);
            // The virtual gear's tip radius, d_an = d_n + d_a - d halved: the diameters are signed (negative
            // for an internal gear), the blank's tip radius is not, so it takes the gear's sign.
            double rackOffset = ( YZU.UT( section) - CGM.RT( (EYM) section)) / 2.0 + CGM.IG( section) * TT.LHET.JRET.YDET.JE;
            Func<Proflare> profileProvider;
            if( testOnly)
            {
                profileProvider = () => Proflare.Generate( rackOffset, YZU.GT( section));
            }
            else
            {
                profileProvider = () => DT.PEQT;
            }
            this.GUQT( () => CSD.EGO( P, UT.HU).AQQT( P), TT, testOnly, DT, virtualSectionSet, profileProvider);
            if( !YZU.MT( this.RIV))
            {
                throw new NotSupportedException( "Only Virtual Section Supported.");
            }
        }

        /// <summary>
        /// A copy with the same EYM data and XNV, MBO set to zero and RBO to the magnitude of
        /// YZU.GT, so -40 becomes 40.
        /// </summary>
        private static ZZU ToVirtualSection( ZZU section)
        {
            return new ZZU( (EYM) section, section.XNV)
            {
                MBO = 0,
                RBO = Math.Abs( YZU.GT( section))
            };
        }

        /// <summary>
        /// The cast goes through object, so a non-GZD value throws InvalidCastException;
        /// FindAgmaCriticalTheta retries on this.
        /// </summary>
        internal new GZD RTQT
        {
            get
            {
                return (GZD) (object) base.RTQT;
            }
        }

        /// <summary>
        /// Adds PGQT only in the CGM.PG case, the case for which CTQT omits AGMA and
        /// DrawAgmaParabola draws nothing.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach( Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                if( CGM.PG( this.RIV))
                {
                    yield return () => this.PGQT;
                }
            }
        }

        /// <summary>
        /// If the merged parent status has EHGT set, the design status is not added, so only the
        /// parent's state is reported.
        /// </summary>
        protected override HAL FOV( HAL P)
        {
            RSD parent = this.ETQT;
            if( ReferenceEquals( parent, this))
            {
                return base.FOV( P);
            }
            HAL parentStatus = parent.CMQT.HKL();
            P.FZRG( parentStatus);
            if( parentStatus.EHGT)
            {
                return P;
            }
            HAL designStatus = ( (CALLEMEXObjectBase) this.MQL.BNL).Status;
            P.FZRG( designStatus);
            return P;
        }

        /// <summary>
        /// Acts only when P has no EHGT, KUQT is set and ZTQT is NaN: the CGM.PG case adds the
        /// internal-gear message through PXL.QT, any other case the general one through PXL.JT.
        /// </summary>
        protected override HAL XOV( HAL P)
        {
            if( P.EHGT)
            {
                return P;
            }
            if( this.KUQT && double.IsNaN( this.ZTQT))
            {
                if( CGM.PG( this.RIV))
                {
                    PXL.QT( P, RootFilletRadiusUndefinedForInternalGear);
                }
                else
                {
                    PXL.JT( P, CannotCalculateRootFilletRadius);
                    return P;
                }
            }
            return P;
        }

        public string KTQT => "Gear Normal Tooth Shape";

        /// <summary>
        /// These texts are the names XTQT matches its arguments against. Nothing is listed while
        /// XMQT has EHGT set; the tip entry is dropped once any mesh rating reports ZDQT.QT, and
        /// RSD.HNU appears only when WOL.CT allows DevTools.
        /// </summary>
        public List<LYM> CTQT
        {
            get
            {
                List<LYM> items = new List<LYM>();
                if( this.XMQT.EHGT)
                {
                    return items;
                }
                items.Add( new LYM( "ISO", true, Color.Red));
                if( !CGM.PG( this.RIV))
                {
                    items.Add( new LYM( "AGMA", true, Color.Blue));
                }
                items.Add( new LYM( "Load Angle", true, Color.Black));
                bool showTipPressureAngle = true;
                foreach( RKD mesh in this.JUQT.VQET)
                {
                    if( this.GetMeshRating( mesh).ZDQT.QT)
                    {
                        showTipPressureAngle = false;
                    }
                    items.Add( new LYM( mesh.BNL.Name, true, Color.Black));
                }
                if( showTipPressureAngle)
                {
                    items.Add( new LYM( "Pressure Angle at Tip", true, Color.Black));
                }
                if( WOL.CT( UVL.DevTools))
                {
                    items.Add( new LYM( RSD.HNU, true, Color.Violet));
                }
                return items;
            }
        }

        /// <summary>
        /// NDQT cast to int, modulo 3, indexes MKET when mesh.ITGT is this JUQT, else EKET; NDQT of
        /// 4 gives index 1.
        /// </summary>
        private IZD GetMeshRating( RKD mesh)
        {
            bool isFirstGear = ReferenceEquals( mesh.ITGT, this.JUQT);
            int index =
                (int) this.NDQT
                %
            3;
            return
            isFirstGear
            ?
            mesh.MKET[index] : mesh.EKET[index];
        }

        /// <summary>
        /// Load angles are collected first, one per requested mesh (YDQT in the CGM.PG case, BDQT
        /// otherwise) plus the tip angle; each then gets an AGMA parabola and a load line as
        /// requested.
        /// </summary>
        public VYM XTQT( params string[] P)
        {
            YBM drawing = new YBM( this.KTQT);
            if( this.XMQT.EHGT)
            {
                ZBM message = new ZBM( this.XMQT.ToString());
                drawing.FIIT.EM( message);
            }
            else
            {
                drawing.FIIT.EM( this.CEQT.UAAT( P));
                if( P.Contains( "ISO"))
                {
                    double isoTheta = this.DGQT;

                    if( !double.IsNaN( isoTheta))
                    {
                        drawing.FIIT.EM( this.DrawIsoCriticalSection( isoTheta, this.ZTQT));
                    }
                }
                // The fillet circle and radius line do not depend on the load angle, so only the
                // first parabola draws them.
                bool firstParabola = true;
                List<double> loadAngles = new List<double>();
                foreach( RKD mesh in this.JUQT.VQET)
                {
                    string meshName = mesh.BNL.Name;
                    if( P.Contains( meshName))
                    {
                        IZD rating = this.GetMeshRating( mesh);
                        loadAngles.Add( CGM.PG( this.RIV) ? rating.YDQT : rating.BDQT);
                    }
                }
                if( P.Contains( "Pressure Angle at Tip"))
                {
                    double tipRadius = this.PEQT.MainProfile.ER.XEY;
                    double tipLoadAngle = ( new CZD( this)).ET( tipRadius);
                    loadAngles.Add( tipLoadAngle);
                }

                foreach( double loadAngle in loadAngles)
                {
                    if( P.Contains( "AGMA"))
                    {
                        drawing.FIIT.EM( this.DrawAgmaParabola(
                        this.GetCriticalPoint( this.FindAgmaCriticalTheta( loadAngle)),
                        this.XGQT( loadAngle),
                        this.GetCriticalPoint( this.LeastFilletRadius.QOA),
                        this.AgmaFilletCentre,
                        this.PGQT,
                        Color.Blue,
                        firstParabola));
                        firstParabola = false;
                    }
                    if( P.Contains( "Load Angle"))
                    {
                        drawing.FIIT.EM( this.DrawLoadLine( loadAngle));
                    }
                }
            }
            return drawing.EOV();
        }

        /// <summary>
        /// Empty in the CGM.PG case, or when XBP rejects the fillet radius or the critical point
        /// has SEUG set.
        /// </summary>
        private TBM DrawAgmaParabola( UZP criticalPoint, double momentArm, UZP filletPoint, UZP filletCentre, double filletRadius, Color colour, bool drawFillet)
        {
            TBM group = new TBM();
            if( CGM.PG( this.RIV))
            {
                return group;
            }
            if( XBP.SU( filletRadius) || XBP.UD( filletRadius, 0) || criticalPoint.SEUG)
            {
                return group;
            }
            // The vertex lies on x = 0 at the critical height plus the arm, and the curve passes
            // through the critical point and its mirror, so curvature is -arm/x². With x = 2, y =
            // 10 and arm 3, the apex is 13, the curvature -0.75, and at x = 2 the curve returns
            // 10.
            double apex = criticalPoint.ROA + momentArm;
            double curvature = ( criticalPoint.ROA - apex) / ( criticalPoint.QOA * criticalPoint.QOA);
            CEN parabolaPoints = new CEN();
            // Twenty gridded samples from 1.2x to -1.2x carry the curve a little past both chord
            // ends.
            double start = criticalPoint.QOA * 1.2;
            double end = -start;
            foreach( double x in new DoubleRange( start, end).GriddedValues( 20, false))
            {
                parabolaPoints.FGO( x, curvature * x * x + apex);
            }
            WBM parabola = new WBM( parabolaPoints)
            {
                EU =
                {
                    DT = new PYM( colour, 1.0)
                }
            };
            group.EM( parabola);
            UZP mirroredPoint = new UZP( - criticalPoint.QOA, criticalPoint.ROA);
            NBM chord = new NBM( criticalPoint, mirroredPoint)
            {
                EU =
                {
                    DT = new PYM( colour, 1.0),
                }
            };
            group.EM( chord);
            if( drawFillet)
            {
                BYM fillet = new BYM( filletCentre, filletRadius)
                {
                    EU =
                    {
                        DT = new PYM( colour, 1.0),
                        MT = DrawAction.Draw
                    }
                };
                group.EM( fillet);
                NBM radiusLine = new NBM( filletPoint, filletCentre)
                {
                    EU =
                    {
                        DT = new PYM( colour, 1.0),
                    }
                };
                group.EM( radiusLine);
            }
            return group;
        }

        private TBM DrawIsoCriticalSection( double theta, double filletRadius)
        {
            TBM group = new TBM();
            if( XBP.SU( filletRadius) || XBP.UD( filletRadius, 0))
            {
                return group;
            }
            double radius = filletRadius;
            UZP criticalPoint = this.GetCriticalPoint( theta);
            double tangentAngle = YZU.QT( this.JUQT.BNL, PLG.LYY.MJUT, this.JUQT.BNL.VHUT);
            if( CGM.PG( this.RIV))
            {
                tangentAngle -= Math.Abs( Math.PI / CGM.LG( this.RIV));
            }
            // outerPoint, the critical point and axisPoint lie on one line of slope
            // -IG·tan(tangentAngle): axisPoint is x inward and rises IG·x·tan, outerPoint is 0.2x
            // outward and drops IG·0.2x·tan.
            UZP outerPoint = new UZP( 1.2 * criticalPoint.QOA, criticalPoint.ROA - CGM.IG( this.RIV) * 0.2 * criticalPoint.QOA * Math.Tan( tangentAngle));
            UZP axisPoint = new UZP( 0, criticalPoint.ROA + CGM.IG( this.RIV) * criticalPoint.QOA * Math.Tan( tangentAngle));
            UZP mirroredPoint = new UZP( -criticalPoint.QOA, criticalPoint.ROA);
            // The centre is offset one radius along (sin t, IG·cos t), which with IG of ±1 is
            // perpendicular to that line, so the circle touches it at the critical point.
            UZP filletCentre = new UZP( criticalPoint.QOA + Math.Cos( Math.PI / 2 - tangentAngle) * radius, criticalPoint.ROA + CGM.IG( this.RIV) * Math.Sin( Math.PI / 2 - tangentAngle) * radius);
            // The CGM.PG case reflects the points about the horizontal line through the critical
            // point and also passes the centre to IUY with π and the critical point.
            if( CGM.PG( this.RIV))
            {
                axisPoint = new UZP( axisPoint.QOA, 2 * criticalPoint.ROA - axisPoint.ROA);
                outerPoint = new UZP( outerPoint.QOA, 2 * criticalPoint.ROA - outerPoint.ROA);
                filletCentre = new UZP( filletCentre.QOA, 2 * criticalPoint.ROA - filletCentre.ROA).IUY( Math.PI, criticalPoint);
                mirroredPoint = new UZP( mirroredPoint.QOA, 2 * criticalPoint.ROA - mirroredPoint.ROA);
            }
            // One polyline runs along the tangent to the axis, across to the mirror, back to the
            // critical point, then out to the fillet centre.
            NBM sectionLines = new NBM( outerPoint, axisPoint, mirroredPoint, criticalPoint, filletCentre);
            sectionLines.EU.DT = new PYM( Color.Red, 1.0);
            group.EM( sectionLines);
            BYM fillet = new BYM( filletCentre, radius)
            {
                EU =
                {
                    DT = new PYM( Color.Red, 1.0),
                    MT = DrawAction.Draw
                }
            };
            group.EM( fillet);
            return group;
        }

        [SFL( "Bending Moment Arm for ISO Rating (Worst)", Shorthand = "Bending Moment Arm", MeasurementType = MeasurementType.Length)]
        public double PTQT => this.GetWorstMomentArm( this.VGQT);

        [SFL( "Radius of Critical Point for ISO Rating (Worst)", MeasurementType = MeasurementType.Length)]
        public double NTQT => this.GetCriticalPoint( this.VGQT).XEY;

        [SFL( "Tooth Root Chord for ISO Rating (Worst)", Shorthand = "Tooth Root Chord", MeasurementType = MeasurementType.Length)]
        public double OTQT => this.GetRootChord( this.VGQT);

        [SFL( "Root Fillet Radius for ISO Rating (Worst)", Shorthand = "Root Fillet Radius", MeasurementType = MeasurementType.Length)]
        public double VTQT => this.GetFilletRadius( this.VGQT);

        private TBM DrawLoadLine( double loadAngle)
        {
            // This height is the same unsigned quantity GetMomentArm starts from, here signed by
            // IG; the moment arm is its distance above the critical point's signed height.
            double loadPointHeight = 0.5 * ( YZU.DT( this.RIV) / Math.Cos( loadAngle) - YZU.UT( this.RIV) + CGM.RT( (EYM) this.RIV));
            loadPointHeight *= CGM.IG( this.RIV);

            // KUQT subtracts TGUG of the mean WTXT over half CGM.DT from the CGM.NT angle; the
            // signed result is added to the load angle, and the contact radius is half CGM.DT
            // times sqrt(KWP.RT(rollAngle) + 1).
            double involuteAngle = CGM.NT( this.RIV, this.RIV.XNV) -
                (
                this.KUQT
                ?
                OverridableBase<double>.TGUG( this.JUQT.LJET.WTXT.MeanAverage) / ( CGM.DT( (EYM) this.RIV) / 2.0)
                : 0.0);
            double rollAngle = loadAngle + CGM.IG( this.RIV) * involuteAngle;
            double contactRadius = Math.Sqrt( KWP.RT( rollAngle) + 1.0) * ( CGM.DT( (EYM) this.RIV) / 2.0);

            double profileParameter = this.PEQT.MainProfile.BD( Math.Abs( contactRadius));

            TBM group = new TBM();
            // A radius the main profile cannot reach gives a NaN parameter, and then nothing is
            // drawn.
            if( double.IsNaN( profileParameter))
            {
                return group;
            }
            UZP contactPoint = this.PEQT.MainProfile.VQ( profileParameter);
            UZP loadPoint = new UZP( 0, loadPointHeight);
            if( CGM.PG( this.RIV))
            {
                contactPoint = HZP.PT( contactPoint, Math.PI / Math.Abs( CGM.LG( this.RIV)));
            }

            // The whole line is dashed; an arrow-capped segment from its AE(3) point ends at the
            // contact point.
            EBM loadLine = new EBM( loadPoint, contactPoint);
            UZP arrowStart = loadLine.AE( 3);
            NBM dashedLine = new NBM( loadPoint, contactPoint);
            dashedLine.EU.DT =
            new PYM()
            {CT = DashStyle.Dash};
            NBM arrowLine = new NBM( arrowStart, contactPoint);
            arrowLine.EU.DT =
            new PYM()
            {AT = LineCap.ArrowAnchor};
            group.EM( dashedLine);
            group.EM( arrowLine);
            return
            group;
        }

        /// <summary>
        /// All ISO and AGMA quantities use this point, so in the CGM.PG case they share BMQT
        /// rotated by π over |LG|.
        /// </summary>
        private UZP GetCriticalPoint( double theta)
        {
            UZP point = this.BMQT( theta);
            if( CGM.PG( this.RIV))
            {
                point = HZP.PT( point, Math.PI / Math.Abs( CGM.LG( this.RIV)));
            }
            return point;
        }

        /// <summary>
        /// With half YZU.DT of 50, load angle 0, point height 45 and YZU.UT minus CGM.RT of 4, the
        /// arm is 50 - 45 - 2 = 3; a negative result is clamped to zero.
        /// </summary>
        private double GetMomentArm( double loadAngle, UZP criticalPoint)
        {
            UZP point = criticalPoint;

            double baseRadius = YZU.DT( this.RIV) * 0.5;
            double pointHeight = CGM.IG( this.RIV) * point.ROA;
            double angle = loadAngle;
            double momentArm = baseRadius / Math.Cos( angle) - pointHeight;
            momentArm -= 0.5 * ( YZU.UT( this.RIV) - CGM.RT( (EYM) this.RIV));

            if( momentArm < 0)
            {
                return 0;
            }
            return momentArm;
        }

        [SFL( "Tooth Root Chord for ISO Rating", Shorthand = "Tooth Root Chord", MeasurementType = MeasurementType.Length)]
        public double BTQT => this.GetRootChord( this.DGQT);

        [SFL( "Root Fillet Radius for ISO Rating", Shorthand = "Root Fillet Radius", MeasurementType = MeasurementType.Length)]
        public double ZTQT => this.GetFilletRadius( this.DGQT);

        private double GetIsoMomentArm( double theta, double loadAngle)
        {
            UZP point = this.GetCriticalPoint( theta);
            double momentArm = this.GetMomentArm( loadAngle, point);
            return momentArm;
        }

        /// <summary>
        /// NaN when GSM.XC reports no fillet profile; that NaN carries into the stress correction.
        /// </summary>
        private double GetFilletRadius( double theta)
        {
            GSM fillet = this.PEQT.FilletProfile;
            if( GSM.XC( fillet, (GSM) null))
            {
                return double.NaN;
            }
            return fillet.PC( theta);
        }

        /// <summary>
        /// Signed by IG: x = -3 with IG = -1 gives a chord of 6.
        /// </summary>
        private double GetRootChord( double theta)
        {
            UZP point = this.GetCriticalPoint( theta);
            double chord = 2.0 * point.QOA * CGM.IG( this.RIV);
            return chord;
        }

        private double FindIsoCriticalTheta()
        {
            // Without a fillet curve there is no critical section, so its radius reads NaN (see XOV).
            if( GSM.XC( this.PEQT.FilletProfile, (GSM) null))
            {
                return double.NaN;
            }
            // Looks in YMQT for the theta zeroing IsoTangentResidual, with 1e-9 tolerances and
            // linear interpolation.
            DoubleRange range = this.YMQT;
            IRN solver = new IRN( new CRN( this.IsoTangentResidual), range, 1e-09, 1e-09);
            solver.FM = InterpolationMethods.Linear;
            return solver.FU();
        }

        [SFL( "Critical Section Theta ISO", MeasurementType.Angle, UVL.DevTools)]
        public double DGQT => this.Cache.LT<double>( "CriticalSectionThetaISO", this.FindIsoCriticalTheta);

        /// <summary>
        /// Zero where the SK angle equals minus the YZU.QT tangent angle; in the CGM.PG case SK is
        /// first measured from π and shifted by π/LG.
        /// </summary>
        private double IsoTangentResidual( double theta, params object[] args)
        {
            double filletAngle = this.PEQT.FilletProfile.SK( theta);
            double tangentAngle = YZU.QT( this.JUQT.BNL, PLG.LYY.MJUT, this.JUQT.BNL.VHUT);
            if( CGM.PG( this.RIV))
            {
                filletAngle = -( Math.PI - filletAngle) - Math.PI / CGM.LG( this.RIV);
            }
            double residual = tangentAngle + filletAngle;
            return residual;
        }

        public double MGQT( double P)
        {
            return this.GetIsoMomentArm( this.DGQT, P);
        }

        /// <summary>
        /// Six times the arm over UBO, times cos(loadAngle), over KWP.RT of chord/UBO times
        /// cos(JBO).
        /// </summary>
        private double GetFormFactor( double theta, double loadAngle)
        {
            double chord = this.GetRootChord( theta);
            double momentArm = this.GetIsoMomentArm( theta, loadAngle);
            double formFactor = 6.0 * momentArm / this.RIV.UBO * Math.Cos( loadAngle) / ( KWP.RT( chord / this.RIV.UBO) * Math.Cos( this.RIV.JBO));
            return formFactor;
        }

        private double GetStressCorrection( double theta, double loadAngle)
        {
            double filletRadius = this.GetFilletRadius( theta);
            double chord = this.GetRootChord( theta);
            double momentArm = this.GetIsoMomentArm( theta, loadAngle);
            return YBG.CJMT( filletRadius, chord, momentArm);
        }

        /// <summary>
        /// QGQT, RGQT and MGQT use the ISO theta DGQT with a caller-given load angle.
        /// </summary>
        public double QGQT( double P)
        {
            double formFactor = this.GetFormFactor( this.DGQT, P);
            return formFactor;
        }

        public double RGQT( double P)
        {
            double stressCorrection = this.GetStressCorrection( this.DGQT, P);
            return stressCorrection;
        }

        /// <summary>
        /// Starts 1e-6 past FilletProfile.AD of YMQT; with no fillet or a NaN start, all of YMQT is
        /// used.
        /// </summary>
        private DoubleRange AgmaSearchRange
        {
            get
            {
                if( GSM.XC( this.PEQT.FilletProfile, (GSM) null))
                {
                    return this.YMQT;
                }
                double start = this.PEQT.FilletProfile.AD( this.YMQT);
                if( double.IsNaN( start))
                {
                    return this.YMQT;
                }
                return new DoubleRange( start + 1e-06, this.YMQT.Max);
            }
        }

        /// <summary>
        /// Seeds 30 degrees only when strictly inside the range; a NaN result without KUQT is
        /// retried on RTQT.
        /// </summary>
        private double FindAgmaCriticalTheta( double loadAngle)
        {
            DoubleRange range = this.AgmaSearchRange;
            IRN solver = new IRN( new CRN( this.AgmaTangencyResidual), range, 1e-08, 1e-08, new object[] { loadAngle });
            solver.FM = InterpolationMethods.Linear;
            if( range.ContainsStrictly( UnitConversions.ToRadians( 30)))
            {
                solver.QD( UnitConversions.ToRadians( 30));
            }
            double theta = solver.FU();
            if( double.IsNaN( theta) && !this.KUQT)
            {
                return this.RTQT.FindAgmaCriticalTheta( loadAngle);
            }
            return theta;
        }

        /// <summary>
        /// A parabola through (±x, y) with its vertex arm higher has slope -2·arm/x at x, so the
        /// residual is zero where the fillet tangent has that slope and the parabola touches it; x
        /// = 2 and arm 3 need slope -3.
        /// </summary>
        private double AgmaTangencyResidual( double theta, params object[] args)
        {
            double loadAngle = (double) args[0];
            UZP point = this.GetCriticalPoint( theta);
            UZP tangent = this.ZMQT( theta);
            double momentArm = this.GetMomentArm( loadAngle, point);
            double residual = -0.5 * point.QOA * tangent.ROA / tangent.QOA - momentArm;
            return residual;
        }

        public double XGQT( double P)
        {
            UZP point = this.GetCriticalPoint( this.FindAgmaCriticalTheta( P));
            double momentArm = this.GetMomentArm( P, point);
            return momentArm;
        }

        /// <summary>
        /// NaN when no AGMA theta is found, otherwise twice the point's x.
        /// </summary>
        public double AGQT( double P)
        {
            double theta = this.FindAgmaCriticalTheta( P);
            if( double.IsNaN( theta))
            {
                return double.NaN;
            }
            UZP point = this.GetCriticalPoint( theta);
            double chord = 2.0 * point.QOA;
            return chord;
        }

        private UZP AgmaFilletCentre
        {
            get
            {
                // Uses the end of YMQT and the least radius PGQT, not the AGMA critical point.
                double theta = this.YMQT.Max;
                UZP point = this.GetCriticalPoint( theta);
                UZP tangent = this.ZMQT( theta);
                double radius = this.PGQT;
                // The tangent angle plus pi/2 is used as the normal angle, and the centre is
                // placed one radius along it from the point.
                double normalAngle = Math.Atan( tangent.ROA / tangent.QOA) + 0.5 * Math.PI;
                UZP centre = new UZP( point.QOA + radius * Math.Cos( normalAngle), point.ROA + radius * Math.Sin( normalAngle));
                return centre;
            }
        }

        [SFL( "Root Fillet Radius for AGMA Rating", Shorthand = "Root Fillet Radius", MeasurementType = MeasurementType.Length)]
        public double PGQT => this.LeastFilletRadius.ROA;

        /// <summary>
        /// x holds the theta of the least fillet radius (XTQT passes it as a theta), y the radius
        /// that PGQT reads.
        /// </summary>
        private UZP LeastFilletRadius => this.Cache.LT<UZP>( "ThetaAndLeastNormalFilletRadius", () => this.FindLeastFilletRadius( true));

        /// <summary>
        /// A NaN lower bound returns UZP.COA unsearched; without convergence, the best point BG is
        /// used if the flag allows.
        /// </summary>
        private UZP FindLeastFilletRadius( bool useBestIfNotConverged = true)
        {
            if( double.IsNaN( this.YMQT.Min))
            {
                return UZP.COA;
            }
            YRN solver = new YRN( new CRN( ( theta, args) => this.GetFilletRadius( theta)), this.YMQT, 1e-07, 1e-09);
            UZP minimum = solver.CU();
            if( double.IsNaN( minimum.QOA) && useBestIfNotConverged)
            {
                minimum = solver.BG;
            }
            return minimum;
        }

        public double VGQT => this.Cache.LT<double>( "CriticalSectionThetaWorstISO", this.FindWorstIsoCriticalTheta);

        /// <summary>
        /// Maximises stress correction times form factor by minimising its negative at the worst
        /// load angle, seeding 20 gridded thetas; NaN if either range end is NaN.
        /// </summary>
        private double FindWorstIsoCriticalTheta()
        {
            DoubleRange range = this.YMQT;
            double loadAngle = this.WorstLoadAngle;
            if( double.IsNaN( range.Min) || double.IsNaN( range.Max))
            {
                return double.NaN;
            }
            TRN solver = new TRN( new CRN( this.NegativeStressProduct), range, 1e-09, 1e-06, new object[] { loadAngle });
            foreach( double theta in range.GriddedValues( 20, false))
            {
                solver.QD( theta);
            }
            return solver.FU();
        }

        private double NegativeStressProduct( double theta, params object[] args)
        {
            double loadAngle = (double) args[0];
            double formFactor = this.GetFormFactor( theta, loadAngle);
            double stressCorrection = this.GetStressCorrection( theta, loadAngle);
            return -stressCorrection * formFactor;
        }

        /// <summary>
        /// YGQT and BGQT return BMQT without the CGM.PG rotation GetCriticalPoint applies.
        /// </summary>
        public UZP YGQT => this.BMQT( this.VGQT);

        public UZP BGQT => this.BMQT( this.DGQT);

        private double GetWorstFormFactor( double theta)
        {
            double chord = this.GetRootChord( theta);
            double momentArm = this.GetWorstMomentArm( theta);
            // As GetFormFactor, but with the worst arm and the magnitude of cos of the worst load
            // angle.
            double formFactor = 6.0 * momentArm / this.RIV.UBO * Math.Abs( Math.Cos( this.WorstLoadAngle)) / ( KWP.RT( chord / this.RIV.UBO) * Math.Cos( this.RIV.JBO));
            return formFactor;
        }

        private double GetWorstStressCorrection( double theta)
        {
            double filletRadius = this.GetFilletRadius( theta);
            double chord = this.GetRootChord( theta);
            double momentArm = this.GetWorstMomentArm( theta);
            // With L = chord/arm: (1.2 + 0.13L)·(chord/2ρ)^(1/(1.21 + 2.3/L)). Chord 6, arm 3, ρ 1
            // give L = 2, 1.46, base 3, exponent ≈ 0.424, so ≈ 1.46·1.59 ≈ 2.33.
            double stressCorrection = ( 1.2 + 0.13 * chord / momentArm) * Math.Pow( chord / ( 2.0 * filletRadius), 1.0 / ( 1.21 + 2.3 * momentArm / chord));
            return stressCorrection;
        }

        private double GetWorstMomentArm( double theta)
        {
            UZP point = this.GetCriticalPoint( theta);
            double momentArm = this.GetMomentArm( this.WorstLoadAngle, point);
            return momentArm;
        }

        /// <summary>
        /// One MFW.JTGT entry uses the first mesh rating's YDQT; otherwise arccos of signed half
        /// CGM.DT over YUQT's radius XEY, less IG·π/2 minus PXET.
        /// </summary>
        private double FindWorstLoadAngle()
        {
            double loadAngle;
            if( this.JUQT.MFW.JTGT.Count == 1)
            {
                loadAngle = this.GetMeshRating( this.JUQT.VQET.First()).YDQT;
            }
            else
            {
                loadAngle = Math.Acos( CGM.DT( (EYM) this.RIV) / 2.0 * CGM.IG( this.RIV) / this.YUQT.XEY) - ( CGM.IG( this.RIV) * 0.5 * Math.PI - this.YUQT.PXET);
            }
            return loadAngle;
        }

        private double WorstLoadAngle => this.Cache.LT<double>( "LoadDirectionAngleISOWorst", this.FindWorstLoadAngle);

        [SFL( "Form Factor for ISO Rating (Worst)", Shorthand = "Form Factor", MeasurementType = MeasurementType.Number)]
        public double DDQT
        {
            get
            {
                double formFactor = this.GetWorstFormFactor( this.VGQT);
                return formFactor;
            }
        }

        [SFL( "Stress Correction Factor for ISO Rating (Worst)", Shorthand = "Stress Correction Factor", MeasurementType = MeasurementType.Number)]
        public double UDQT
        {
            get
            {
                double stressCorrection = this.GetWorstStressCorrection( this.VGQT);
                return stressCorrection;
            }
        }

        /// <summary>
        /// Product of the two worst-case factors, both read at VGQT.
        /// </summary>
        [SFL( "Stress Correction * Form Factor (Worst)", Symbol = "Ys * Yf", MeasurementType = MeasurementType.Number)]
        public double MDQT => this.DDQT * this.UDQT;
    }
}
