using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// AGMA Gleason Conical Gear Design. The blank is worked out from the pitch cone (pitch angle,
    /// mean pitch diameter, face width) and the outer addendum and dedendum, with the pitch apex at
    /// the crossing point; hypoid gears override what their offset changes.
    /// </summary>
    public abstract class XVU : ConicalGearDesign
    {
        protected XVU(LNU P, bool TT) : base(P, TT)
        {
            MQL = NAGT ? new AJD() : (HNU)new NJD();
        }

        /// <summary>
        /// Reads the finish cutter that the gear writes in its Cutter element (a pinion's, or a
        /// wheel's with its point width).
        /// </summary>
        protected XVU(LNU P, XmlElement TT) : base(P, TT)
        {
            XmlElement cutter = TT["Cutter"];
            MQL = cutter == null ? (NAGT ? new AJD() : (HNU)new NJD()) : NAGT ? new AJD(cutter) : (HNU)new NJD(cutter);
        }

        public new AGMAGleasonConicalGearSetDesign QTGT => (AGMAGleasonConicalGearSetDesign)base.QTGT;

        /// <summary>
        /// The material database of the bevel rating method (ZHD): the ISO database when the
        /// gear is rated to ISO 10300, whose rating takes an ISO material (RZG).
        /// </summary>
        public override RSG EEL => (RSG)ZHD.P(this is OAU);

        /// <summary>
        /// Writes the material by name, which RNU's reading constructor finds again (as WXU writes
        /// a Klingelnberg gear's).
        /// </summary>
        public override void NTL(XmlElement P)
        {
            base.NTL(P);
            HRV.NT(P, "BevelGearMaterial", SDV.Name);
        }

        protected virtual IEnumerable<Expression<GXL>> ORL => Enumerable.Empty<Expression<GXL>>();

        /// <summary>
        /// This member's results from the Gleason CAGE link calculation of the set (SHL): its
        /// dimensions (OCCT) and its rating, bending (ACCT) and durability (NCCT).
        /// </summary>
        public LUE OCCT => NAGT ? QTGT.SHL.PBIT.VZIT : QTGT.SHL.PBIT.LZIT;

        public GleasonCageMemberRating ACCT => NAGT ? QTGT.SHL.PBIT.PinionRating : QTGT.SHL.PBIT.WheelRating;

        public GleasonCageMemberRating NCCT => ACCT;

        public bool DSKT { get; set; }
        /// <summary>
        /// Tolerance diameter d_T (ISO 17485, which ISO 10300 takes for the single pitch tolerance):
        /// the diameter at mid face width and mid working depth, d_m + (h_am - h_am,mate) cos(delta).
        /// </summary>
        public double IIUT => CQL + (CMUT != null && EPGT is XVU mate ? BEL - mate.BEL : 0.0) * Math.Cos(GQL);
        public KVU ZHFT { get; set; } = new KVU();

        /// <summary>
        /// Surface roughness of the flanks and fillets, as the ISO 10300 rating takes it.
        /// </summary>
        public BSU WQCT { get; set; } = new BSU();

        /// <summary>
        /// Outer cone distance.
        /// </summary>
        protected double OuterConeDistance => JEL / (2.0 * Math.Sin(GQL));

        /// <summary>
        /// Mean pitch diameter: the outer pitch diameter (the teeth times the set's outer transverse
        /// module) less the face width across the pitch cone, the mean point being at mid face; a
        /// hypoid gear gives its own.
        /// </summary>
        public override double CQL => QTGT.GBO * SYO - JRV * Math.Sin(GQL);

        /// <summary>
        /// The pitch diameter the mesh's friction model (VSG) takes its load intensity at: the mean
        /// pitch diameter, as the hypoid and Klingelnberg gears give it.
        /// </summary>
        public override double FQL => CQL;

        /// <summary>
        /// Mean cone distance: the mean pitch radius over the sine of the pitch angle.
        /// </summary>
        public override double XQL => CQL / (2.0 * Math.Sin(GQL));

        /// <summary>
        /// Outer pitch diameter: the mean pitch diameter plus the face width across the pitch cone.
        /// </summary>
        public override double JEL => CQL + JRV * Math.Sin(GQL);

        /// <summary>
        /// Outer tip diameter.
        /// </summary>
        public override double XEL => JEL + 2.0 * SDL * Math.Cos(GQL);

        /// <summary>
        /// Dedendum angle: a bevel gear's is the one its set's tooth taper gives it (the pinion's
        /// VDL, the wheel's ODL); linked or imported geometry, from the outer dedendum and outer
        /// cone distance.
        /// The set's tooth proportions are kept in its cache until the set or a gear changes (AWRT
        /// clears it), as the tooth contact calculation (BMD) reads them in its root searches, with
        /// the gear's own cache off.
        /// </summary>
        public override double YEL => QTGT.Cache.LT("YEL" + HYTT, () => QTGT is AGMAGleasonConicalGearSetDesign bevel && !QTGT.GTL && !QTGT.DTL ? (NAGT ? bevel.PinionDedendumAngle : bevel.WheelDedendumAngle) : Math.Atan(HUL / OuterConeDistance));

        /// <summary>
        /// Addendum angle: with uniform clearance it is the dedendum angle of the mating gear.
        /// </summary>
        public override double WEL => CMUT != null && EPGT is XVU mate ? mate.YEL : Math.Atan(SDL / OuterConeDistance);

        /// <summary>
        /// Pitch angle from the ratio u and shaft angle Σ: the pinion's tan δ1 = sin Σ / (u + cos Σ),
        /// the wheel's Σ − δ1.
        /// </summary>
        protected override double REL() => NAGT ? Math.Atan(CMUT.ITCT / (CMUT.LBZ + CMUT.PTCT)) : CMUT.DWET - EPGT.GQL;

        /// <summary>
        /// Outer addendum and dedendum: a bevel gear's are its set's tooth proportions (AGMA 2005 /
        /// Gleason) for the pinion or the wheel; a hypoid gear gives its own.
        /// </summary>
        protected override double UQL => QTGT.Cache.LT("UQL" + HYTT, () => NAGT ? QTGT.OuterPinionAddendum : QTGT.OuterWheelAddendum);

        protected override double SEL => GQL + WEL;

        public override double RJL() => GQL - YEL;

        /// <summary>
        /// Mean addendum and dedendum: the outer values less the taper over half the face width.
        /// </summary>
        public override double BEL => SDL - 0.5 * JRV * Math.Tan(WEL);

        protected override double ZEL => HUL - 0.5 * JRV * Math.Tan(YEL);

        public override double TJL => SDL + HUL;

        protected override double LEL => QTGT.Cache.LT("LEL" + HYTT, () => NAGT ? QTGT.OuterPinionDedendum : QTGT.OuterWheelDedendum);

        /// <summary>
        /// Whole depth at the inner end of the face.
        /// </summary>
        protected override double HJL => TJL - JRV * (Math.Tan(WEL) + Math.Tan(YEL));

        /// <summary>
        /// A bevel gear has no offset: its pitch apex is the crossing point.
        /// </summary>
        public override double EJL => 0.0;

        public override double NEL => 0.0;

        /// <summary>
        /// Mean point to crossing point: the mean pitch radius over tan(pitch angle), less the pitch
        /// apex beyond the crossing point.
        /// </summary>
        public override double MJL => CQL / (2.0 * Math.Tan(GQL)) - EJL;

        public override double AJL(RNU P) => MJL;

        /// <summary>
        /// Crown to crossing point at the outer and inner ends of the face.
        /// </summary>
        public override double DJL => OuterConeDistance * Math.Cos(GQL) - SDL * Math.Sin(GQL) - EJL;

        public override double UJL => DJL - JRV * Math.Cos(SEL) / Math.Cos(WEL);

        /// <summary>
        /// Face and root apex beyond the crossing point.
        /// </summary>
        protected override double JJL => EJL + 0.5 * XEL / Math.Tan(SEL) - (DJL + EJL);

        protected override double QJL => EJL + FJL.ROA / Math.Tan(RJL()) - (FJL.QOA + EJL);

        public override double KEL => KDL;

        /// <summary>
        /// Both flanks of a bevel gear are cut at the normal pressure angle of the set.
        /// </summary>
        public override double OEL => JGL;

        public override double VEL => JGL;

        public override double CEL => OEL;

        public override double FEL => VEL;

        /// <summary>
        /// Corners of the tooth in the axial section: outer tip, outer root, front tip, front root.
        /// </summary>
        public override UZP KJL => new UZP(DJL, 0.5 * XEL);

        public override UZP FJL => new UZP(OuterConeDistance * Math.Cos(GQL) + HUL * Math.Sin(GQL) - EJL, 0.5 * JEL - HUL * Math.Cos(GQL));

        public override UZP CJL => new UZP(KJL.QOA - JRV * Math.Cos(SEL) / Math.Cos(WEL), KJL.ROA - JRV * Math.Sin(SEL) / Math.Cos(WEL));

        public override UZP XJL => new UZP(FJL.QOA - JRV * Math.Cos(RJL()) / Math.Cos(YEL), FJL.ROA - JRV * Math.Sin(RJL()) / Math.Cos(YEL));
    }
}
