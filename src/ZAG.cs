using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears.Rating.Iso10300;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Bevel mesh rating: Gleason, AGMA 2003 or ISO 10300 (method B1 or B2), as the set rating
    /// selects.
    /// </summary>
    [Description("Bevel Gear Mesh Rating")]
    public abstract class ZAG : SOG
    {
        protected ZAG(XOU P, LAG TT) : base(P, TT) { }

        protected ZAG(XmlElement P, XOU TT, LAG GT) : base(P, TT, GT) { }

        [Browsable(false)]
        public new XOU MFW => (XOU)base.MFW;

        public new LAG QTGT => (LAG)base.QTGT;

        /// <summary>True where the mesh has straight bevel geometry.</summary>
        protected virtual bool AUV => false;

        [ExpandableProperty("ISO 10300 Bevel Mesh Single Flank Rating Method B1")]
        public IPG BYDT => KZDT;

        [ExpandableProperty("ISO 10300 Bevel Mesh Single Flank Rating Method B2")]
        public XPG ZYDT => (XPG)HMV;

        [ExpandableProperty("Gleason Spiral Bevel Mesh Single Flank Rating")]
        public UIG SYDT => Cache.LT("GleasonSpiralBevelMeshSingleFlankRating", P => new UIG(ZVGT));

        [ExpandableProperty("AGMA Spiral Bevel Mesh Single Flank Rating")]
        public GIG AYDT => Cache.LT("AGMASpiralBevelMeshSingleFlankRating", P => new GIG(ZVGT));

        protected override NPG HMV => Cache.LT("iso10300BevelMeshSingleFlankRatingMethodB2", P => new XPG(XZDT));

        protected override EPG TMV(bool P) => Cache.LT("virtualCylindricalGearSetForPittingMethodB1", TT =>
            new BevelVirtualCylindricalGearSet(MFW, P, MFW.WheelEffectiveFaceWidthFactor));

        protected override JPG DMV(bool P) => Cache.LT("virtualCylindricalGearSetIso10300MethodB2", TT =>
            new BevelVirtualCylindricalGearPair(MFW, P));

        /// <summary>
        /// The rateable spiral bevel pair of the Gleason and AGMA ratings, built once from the
        /// design and load case.
        /// </summary>
        public RIG ZVGT
        {
            get
            {
                if (!Cache.FT("RateableGleasonPair", out RIG pair))
                {
                    pair = new RIG
                    {
                        YIY = Name,
                        WAGT = { Name = GAGT.Name, OKGT = EDV(GAGT), TTO = DDGT.QGRT(GAGT.DDGT), HTO = GAGT.DDGT.HTO, TZO = DDGT.SMUT(GAGT.MFW), CLGT = GAGT.DDGT.EQV },
                        YAGT = { Name = DAGT.Name, OKGT = EDV(DAGT), TTO = DDGT.QGRT(DAGT.DDGT), HTO = DAGT.DDGT.HTO, TZO = DDGT.SMUT(DAGT.MFW), CLGT = DAGT.DDGT.EQV }
                    };
                    if (QTGT.VZDT || QTGT.LZDT)
                    {
                        pair.GBO = QTGT.MFW.GBO;
                        pair.HYGT = Math.Min(MFW.GAGT.JRV, MFW.DAGT.JRV);
                        pair.KDL = MFW.GAGT.KDL;
                        pair.NWO = MFW.QTGT.MRL;
                        pair.YBDT = YBDT;
                        pair.BBDT = Math.Max(DDGT.ITGT.EQV, DDGT.PTGT.EQV);
                        // AGMA 2003's operating temperature (K_T) and crowning factor Z_xc, as the Gleason rating's.
                        pair.RBGT = pair.BBDT;
                        pair.JLGT = MFW.CrowningFactorAGMA;
                        pair.ZBDT = OverridableBase<double>.TGUG(MFW.ZBDT);
                        pair.PUV = MFW.DynamicFactorContact;
                        pair.HLGT = QTGT.HLGT;
                        pair.TLGT = QTGT.TLGT;
                        pair.OYGT = MFW.OYGT;
                        pair.FYGT = MFW.FYGT;
                        pair.KIGT = pair.LYGT = MFW.KIGT;
                        pair.YYGT = MFW.ContactLoadSharingRatio;
                        pair.WYGT = MFW.ContactLineLength;
                        pair.SYGT = MFW.PTFT;
                        pair.UBGT = MFW.TemperatureFactor;
                        pair.JMV = MFW.HardnessRatioFactor;
                        pair.ZUTT = TZDT();
                        // K_R and C_R: the Gleason minimum factors of safety, or AGMA 2003's reliability factors.
                        var set = (AGMAGleasonConicalGearSetDesign)QTGT.MFW;
                        pair.SBDT = QTGT.VBDT ? set.GleasonMinimumFactorOfSafetyBending : set.ReliabilityFactorBending;
                        pair.HZDT = QTGT.VBDT ? set.GleasonMinimumFactorOfSafetyContact : set.ReliabilityFactorContact;
                        // Scoring: the set's allowable scoring index T_a and factor of safety L_R; each gear's blank
                        // temperature T_i (above) is its load case's sump temperature.
                        pair.ILGT = set.AllowableScoringIndex;
                        pair.PLGT = set.FactorOfSafetyForScoring;
                        foreach (var (gear, design) in new[] { (pair.WAGT, MFW.GAGT), (pair.YAGT, MFW.DAGT) })
                        {
                            // J of the flank the load case drives, from the meshed gear.
                            var meshed = (SOU)MFW.MeshedGearFor(design);
                            bool concave = design.MRCT(DDGT.XVV) == Gears.GearDesigns.Conical.ConicalFlanks.Concave;
                            gear.VWGT = concave ? meshed.CUL : meshed.YWCT;
                            // Gleason's strength factor Q (s_t = Q T) and durability factor Z (s_c = Z sqrt(T)),
                            // which the scoring's assumed maximum pinion torque reads.
                            gear.WWGT = concave ? meshed.KUL : meshed.HYCT;
                            gear.YWGT = meshed.GYCT;
                            gear.WBDT = design.ZHFT.WBDT;
                            gear.JRV = design.JRV;
                            gear.SDV = (THD)design.SDV;
                            gear.SYO = design.SYO;
                            gear.MYO = design.IQL;
                        }
                    }
                    Cache["RateableGleasonPair"] = pair;
                }
                return pair;
            }
        }

        /// <summary>Gleason where the set selects it, else ISO 10300 (B1 or B2), else AGMA 2003.</summary>
        public override DOG FUV
        {
            get
            {
                if (QTGT.VBDT)
                {
                    return SYDT;
                }
                if (QTGT.LBDT)
                {
                    return BQG.LYY.BZTT == ISO10300RatingMethod.B1 ? (DOG)BYDT : ZYDT;
                }
                return AYDT;
            }
        }

        public override JFG UUV(YFG P)
        {
            if ((object)P == GAGT)
            {
                return FUV.ZKGT;
            }
            if ((object)P == DAGT)
            {
                return FUV.SKGT;
            }
            throw new InvalidOperationException("Couldn't find rater for " + P.Name);
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> expression in base.invalidReportableProperties)
                {
                    yield return expression;
                }
                if (!QTGT.VBDT)
                {
                    yield return () => SYDT;
                }
                if (QTGT.VBDT || QTGT.LBDT)
                {
                    yield return () => AYDT;
                }
                if (!(QTGT.LBDT && BQG.LYY.BZTT == ISO10300RatingMethod.B1))
                {
                    yield return () => BYDT;
                }
                if (!(QTGT.LBDT && BQG.LYY.BZTT == ISO10300RatingMethod.B2))
                {
                    yield return () => ZYDT;
                }
            }
        }
    }
}
