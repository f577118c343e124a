/*
 * Adapts Cutter to short member names. Each Cutter member that a subclass may change is a sealed
 * override here, forwarding to a short-named member. A subclass can therefore customise only
 * through the short names, such as OXV for Radius or RXV for the concave blade. Other short names
 * are plain aliases for Cutter members or methods. VFV and ELQT turn the two blades into drawable
 * outlines, built from Cutter's edge-radius and blade-point methods.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // The conical gear cutter under its short names; the behaviour is Cutter's.
    public abstract class HNU : Cutter, XYM, CYM
    {
        /// <summary>
        /// Each constructor only forwards to Cutter's matching one: empty, a copy of another HNU,
        /// or a read from an XML element.
        /// </summary>
        protected HNU() { }
        protected HNU(HNU P) : base(P) { }
        protected HNU(XmlElement P) : base(P) { }

        /// <summary>
        /// Subclasses supply the concave and convex blades here. The sealed overrides below are the
        /// only path through which Cutter reaches them.
        /// </summary>
        protected abstract APU RXV { get; }
        protected abstract APU KXV { get; }
        protected sealed override CutterBlade ConcaveBlade => RXV;
        protected sealed override CutterBlade ConvexBlade => KXV;

        /// <summary>
        /// Each abstract short member is paired with a sealed override of the Cutter member, which
        /// just returns or assigns through it, so implementing the short name is required and
        /// enough.
        /// </summary>
        public abstract bool CXV { get; }
        public sealed override bool CuttingShaftAngleOutside => CXV;
        public abstract bool XXV { get; }
        public sealed override bool IsSBCutter => XXV;
        public abstract double AXV { get; set; }
        public sealed override double NominalPointWidth { get => AXV; set => AXV = value; }

        /// <summary>
        /// The virtual short members default to Cutter's body through base, while the sealed
        /// override sends Cutter's callers to the short member. base.Radius binds to Cutter's
        /// implementation, not to the override, so there is no loop. An OXV override that reads or
        /// writes Radius would, however, call itself without end.
        /// </summary>
        public virtual double OXV { get => base.Radius; set => base.Radius = value; }

        // The nominal diameter of the cutter head, twice its radius.
        public double NominalDiameter => 2.0 * Radius;

        /// <summary>
        /// NominalDiameter reads this sealed Radius, so it follows an overridden OXV; a radius of
        /// 0.1 gives a diameter of 0.2.
        /// </summary>
        public sealed override double Radius { get => OXV; set => OXV = value; }
        public virtual double NXV { get => base.PointRadiusConvex; set => base.PointRadiusConvex = value; }
        public sealed override double PointRadiusConvex { get => NXV; set => NXV = value; }
        public virtual double IXV { get => base.PointRadiusConcave; set => base.PointRadiusConcave = value; }
        public sealed override double PointRadiusConcave { get => IXV; set => IXV = value; }
        public virtual bool PXV => base.PointRadiusConvexAutoCalculated;
        public sealed override bool PointRadiusConvexAutoCalculated => PXV;
        public virtual bool FXV => base.BladeTypeIsFixed;
        public sealed override bool BladeTypeIsFixed => FXV;
        public virtual bool LXV => base.IsStraightBlade;
        public sealed override bool IsStraightBlade => LXV;
        /// <summary>
        /// ELQT calls BladeBackOffset, which lands here, so overriding VXV also changes the drawn
        /// outline.
        /// </summary>
        protected virtual double VXV(bool P) => base.BladeBackOffset(P);
        protected sealed override double BladeBackOffset(bool convex) => VXV(convex);

        /// <summary>
        /// Plain aliases of Cutter properties under short names; the setters write straight through
        /// with no extra checks.
        /// </summary>
        public double TMCT { get => InnerBladeAngleToLook; set => InnerBladeAngleToLook = value; }
        public double GMCT { get => OuterBladeAngleToLook; set => OuterBladeAngleToLook = value; }
        public double QKL { get => BladeAngleConvex; set => BladeAngleConvex = value; }
        public double RKL { get => BladeAngleConcave; set => BladeAngleConcave = value; }
        public double EKL { get => EdgeRadiusConcave; set => EdgeRadiusConcave = value; }
        public double JKL { get => EdgeRadiusConvex; set => EdgeRadiusConvex = value; }
        public double DMCT { get => ProtuberanceConcave; set => ProtuberanceConcave = value; }
        public double UMCT { get => ProtuberanceConvex; set => ProtuberanceConvex = value; }
        public double KMCT { get => TopremLengthConcave; set => TopremLengthConcave = value; }
        public double CMCT { get => TopremLengthConvex; set => TopremLengthConvex = value; }
        public double XMCT { get => TopremAngleConcave; set => TopremAngleConcave = value; }
        public double AMCT { get => TopremAngleConvex; set => TopremAngleConvex = value; }
        /// <summary>
        /// Read-only aliases for the parabolic coefficients, rolling tip radii, gauge length, point
        /// width and blade offset; DJCT reads the same BladeOffset as ZUCT.
        /// </summary>
        public double YMCT => ParabolicCoefficientConcave;
        public double LMCT => ParabolicCoefficientConvex;
        public double BMCT => RollingTipRadiusConcave;
        public double WMCT => RollingTipRadiusConvex;
        public double BUCT => GaugeLength;
        public double FJCT => PointWidth;
        public double ZUCT => BladeOffset;
        public TopremEntryType JMCT { get => TopremEntryType; set => TopremEntryType = value; }
        public CutterBladeType EMCT { get => CuttingBladeType; set => CuttingBladeType = value; }
        public DoubleRange MJCT { get => RangeOfLcUpBlade; set => RangeOfLcUpBlade = value; }

        /// <summary>
        /// Adding and removing a handler go straight to Cutter's OnModelChanged. Handlers added
        /// here run whenever Cutter raises that event, and removal needs the same delegate
        /// instance.
        /// </summary>
        public event EventHandler QXM { add => OnModelChanged += value; remove => OnModelChanged -= value; }
        public double DJCT => BladeOffset;

        /// <summary>
        /// Short-named forwarders to Cutter methods, taking the same arguments and returning the
        /// same results.
        /// </summary>
        public void OUCT() => Invalidate();
        public void HMCT(bool convex, double angle) => SetBladeAngle(convex, angle);
        /// <summary>
        /// Copies only the convex blade from the given cutter.
        /// </summary>
        public void VUCT(HNU P) => CopyConvexBladeFrom(P);
        public TopremLetter IMCT(ActiveConicalFlank P) => GetTopremLetter(P);
        public double PECT(ActiveConicalFlank P) => BladeParameterWithToprem(P);
        public void ZHV(XmlElement P) => ToXml(P);
        public QZP SJCT(bool P) => TipPoint(P);
        public double NMCT(double P, ConicalFlanks TT) => SphericalRadius(P, TT);
        public double FMCT(ActiveConicalFlank P) => TopremLength(P);
        public double PMCT(ActiveConicalFlank P) => TopremAngle(P);
        public double GBMT(ActiveConicalFlank P) => BladeAngleFromStateFlank(P);
        public double SUCT(ActiveConicalFlank P) => EdgeRadius(P);
        public bool IECT(ActiveConicalFlank P) => HasToprem(P);
        public double NECT(ActiveConicalFlank P) => BladeStartParameter(P);
        public double BECT(bool P) => EdgeRadiusSweepAngle(P);
        public double UJCT(double u, bool convex) => CircumferentialCurvature(u, convex);
        public QZP VECT(double angle, double u, bool convex) => BladeInCutterSys(angle, u, convex);
        public EZP LECT(double angle, double u, bool convex, Hand hand) => BladeTangentInCutterSys(angle, u, convex, hand);
        public EZP GJCT(double angle, double u, bool convex, Hand hand) => BladeBinormalInCutterSys(angle, u, convex, hand);
        public EZP TJCT(bool convex, double angle) => BladeNormalInCutterSys(convex, angle);
        public QZP YECT(double angle, double theta, bool convex) => EdgeRadiusInCutterSys(angle, theta, convex);
        public EZP ZECT(double angle, double theta, bool convex, Hand hand) => EdgeRadiusTangentInCutterSys(angle, theta, convex, hand);
        public double OECT(double u, bool convex) => BladeRadius(u, convex);

        // Both blades as drawing objects.
        public COM VFV
        {
            // Builds a new VNM named after the cutter on every read, adding the convex outline
            // first and the concave one second. Nothing is cached, so two reads give two separate
            // objects.
            get
            {
                VNM cutter = new VNM { Name = Name };
                cutter.FGO(ELQT(true));
                cutter.FGO(ELQT(false));
                return cutter;
            }
        }

        // The blade as a flat face: the edge radius and the blade, then back along the blade body.
        public COM ELQT(bool convex)
        {
            // steps sets the resolution. i = 0 to 10 gives 11 edge-radius points and i = 1 to 10
            // gives 10 blade points, so the front has 21 points and the outline, with its back
            // copy, has 42.
            const int steps = 10;
            var front = new List<QZP>();
            // The edge-radius points are taken at angle 0, spread evenly from 0 to the full sweep
            // angle; a sweep of 1.0 gives steps of 0.1.
            double sweep = EdgeRadiusSweepAngle(convex);
            for (int i = 0; i <= steps; i++)
                front.Add(EdgeRadiusInCutterSys(0, sweep * i / steps, convex));
            // The blade points start at i = 1, so the start parameter itself is never added. They
            // run up to the top of RangeOfLcUpBlade, using the flank that matches the blade side.
            double start = BladeStartParameter(convex ? ConvexBladeFlank : ConcaveBladeFlank);
            double end = RangeOfLcUpBlade.Max;
            for (int i = 1; i <= steps; i++)
                front.Add(BladeInCutterSys(0, start + (end - start) * i / steps, convex));
            // The back copy moves along QOA by the blade back offset: positive for the convex
            // blade, negative for the concave one. An offset of 0.002 moves the convex copy by
            // +0.002 and the concave copy by -0.002.
            double back = BladeBackOffset(convex) * (convex ? 1 : -1);
            var outline = new List<QZP>(front);
            // Walks the front points in reverse, so the outline goes out along the front and
            // returns along the back, each back point shifted only in QOA.
            for (int i = front.Count - 1; i >= 0; i--)
                outline.Add(new QZP(front[i].QOA + back, front[i].ROA, front[i].IOA));
            // The name depends only on the side, so the two outlines in VFV can be told apart by
            // name.
            return new FVM(outline) { Name = convex ? "Convex Blade" : "Concave Blade" };
        }
        /// <summary>
        /// Forwarders for toprem points and tangents in the cutter system.
        /// </summary>
        public QZP SECT(double angle, double u, bool convex) => TopremInCutterSys(angle, u, convex);
        public EZP HJCT(double angle, bool convex, Hand hand) => TopremTangentInCutterSys(angle, convex, hand);
    }
}
