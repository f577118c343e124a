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
    /// Represents Single Flank Mesh Rating of Generated Hypoid Gear Designs.
    /// </summary>
    [Description("Hypoid Gear Mesh Rating")]
    public sealed class ANG : SOG
     {
        /// <summary>
        /// Initializes a new instance of the <see cref="ANG"/> class.
        /// </summary>
        /// <param name="P">The Hypoid Gear Design whose mesh will be rated.</param>
        /// <param name="TT">An object that provides CALLEMEX-Specific Threading.</param>
        public ANG(QAU P, XOG TT) : base(P, TT) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ANG"/> class from the XML.
        /// </summary>
        /// <param name="P">The XML.</param>
        /// <param name="TT">The Hypoid Gear Design that the Rating is defined in relation to.</param>
        /// <param name="GT">An object that provides CALLEMEX-Specific Threading.</param>
        public ANG(XmlElement P, QAU TT, XOG GT) : base(P, TT, GT) { }
        /// <summary>
        /// Gets the Hypoid Rating Worker for this system.
        /// </summary>
        public RNG QTGT => (RNG)base.QTGT;

        /// <summary>
        /// Gets the gears in mesh.
        /// </summary>
        [NamedObjectList("Gears in Mesh")]
        public new IReadOnlyList<COG> JIGT => base.JIGT;

        /// <summary>
        /// Gets calculation data and calculation prerequisites for the ISO 10300 Method B1 Hypoid Mesh Rating
        /// </summary>
        [ExpandableProperty("ISO 10300 Hypoid Mesh Single Flank Rating Method B1")]
        public IPG BYDT => KZDT;

        /// <summary>
        /// Gets calculation data and calculation prerequisites for the ISO 10300 Method B2 Hypoid Mesh Rating
        /// </summary>
        [ExpandableProperty("ISO 10300 Hypoid Mesh Single Flank Rating Method B2")]
        public APG ZYDT => (APG)HMV;

        /// <summary>
        /// Gets calculation data and calculation prerequisites for the Gleason Hypoid Mesh Rating
        /// </summary>
        [ExpandableProperty("Gleason Hypoid Mesh Single Flank Rating")]
        public ONG SYDT => Cache.LT("GleasonHypoidMeshSingleFlankRating", P => new ONG(ZVGT));

        /// <summary>
        /// ZYDT casts this value to APG, so the override must keep returning an APG or that cast
        /// fails.
        /// </summary>
        protected override NPG HMV => Cache.LT("iso10300HypoidMeshSingleFlankRatingMethodB2", P
            => new APG(XZDT));

        protected override EPG TMV(bool P) => Cache.LT("virtualCylindricalGearSetForPittingMethodB1", TT =>
            new HypoidVirtualCylindricalGearSet(MFW, P, MFW.WheelEffectiveFaceWidthFactor));

        /// <summary>
        /// Starts from the base B1 set and overwrites per-gear values with the design's QTGT
        /// parameters; YAGT.TCDT is always forced to false here.
        /// </summary>
        protected override VPG<GPG> GMV(EPG P)
        {
            var iso = base.GMV(P);
            var params1 = MFW.QTGT;
            iso.DCDT = params1.LJL;
            iso.YAGT.TCDT = false;
            iso.WAGT.ZKDT = params1.DNKT;
            iso.YAGT.ZKDT = params1.UNKT;
            // YAGT takes the negated MNKT and WAGT takes it unchanged, so the two members always
            // carry opposite signs of the same value, while both HCDT values get the same JNKT
            // times MML product.
            iso.YAGT.SKDT = -params1.MNKT;
            iso.WAGT.SKDT = params1.MNKT;
            iso.WAGT.HCDT = params1.JNKT * params1.MML;
            iso.YAGT.HCDT = params1.JNKT * params1.MML;
            return iso;
        }

        /// <summary>
        /// Gets the rateable gleason pair.
        /// </summary>
        public LNG ZVGT 
        { 
            // The pair is built once and stored under the key tested below, so later reads on this
            // instance get the stored object while the cache keeps it.
            get
            {
                if(!Cache.FT("RateableGleasonPair", out LNG rateablePair))
                {
                    rateablePair = new LNG
                    {
                        YIY = this.Name,
                        WAGT = { Name = GAGT.Name, OKGT = EDV(GAGT), TTO = DDGT.QGRT(GAGT.DDGT), HTO = GAGT.DDGT.HTO, TZO = DDGT.SMUT(GAGT.MFW) },
                        YAGT = { Name = DAGT.Name, OKGT = EDV(DAGT), TTO = DDGT.QGRT(DAGT.DDGT), HTO = DAGT.DDGT.HTO, TZO = DDGT.SMUT(DAGT.MFW) }
                    };


                    // Mesh-level factors are copied when either VZDT or LZDT is set;
                    // otherwise the pair carries just the names and the per-gear values from the
                    // initializer.
                    if(this.QTGT.VZDT || this.QTGT.LZDT)
                    {

                    rateablePair.GBO = this.QTGT.MFW.GBO;
                    rateablePair.YBDT = this.YBDT;
                    // Takes the larger of the two EQV values, e.g. 1.2 and 1.5 give 1.5.
                    rateablePair.BBDT = Math.Max(DDGT.ITGT.EQV, DDGT.PTGT.EQV);
                    rateablePair.ZBDT = OverridableBase<double>.TGUG(MFW.ZBDT);
                    rateablePair.PUV = this.MFW.DynamicFactorContact;
                    rateablePair.HLGT = this.QTGT.HLGT;
                    rateablePair.TLGT = this.QTGT.TLGT;
                    rateablePair.OYGT = MFW.QTGT.OYGT;
                    rateablePair.YAGT.VWGT = MFW.DAGT.VWGT;
                    rateablePair.WAGT.VWGT = MFW.GAGT.VWGT;
                    rateablePair.WAGT.WBDT = MFW.GAGT.ZHFT.WBDT;
                    rateablePair.YAGT.WBDT = MFW.DAGT.ZHFT.WBDT;
                    rateablePair.WAGT.JRV = MFW.GAGT.JRV;
                    rateablePair.YAGT.JRV = MFW.DAGT.JRV;
                    rateablePair.WAGT.SDV = (THD)MFW.GAGT.SDV;
                    rateablePair.YAGT.SDV = (THD)MFW.DAGT.SDV;
                    rateablePair.WAGT.SYO = MFW.GAGT.SYO;
                    rateablePair.YAGT.SYO = MFW.DAGT.SYO;
                    rateablePair.WAGT.MYO = GAGT.MFW.IQL;
                    rateablePair.YAGT.MYO = DAGT.MFW.IQL;
                    rateablePair.SYGT = MFW.PTFT;
                    rateablePair.UBGT = MFW.TemperatureFactor;
                    rateablePair.JMV = MFW.HardnessRatioFactor;
                    rateablePair.ZUTT = this.TZDT();
                    rateablePair.MBDT = MFW.SurfaceConditionFactor;
                    rateablePair.SBDT = QTGT.MFW.ReliabilityFactorBending;
                    rateablePair.HZDT = QTGT.MFW.ReliabilityFactorContact;
                    }


                    // Stored under the same key tested above so the pair is not rebuilt on every
                    // get.
                    Cache["RateableGleasonPair"] = rateablePair;
                }
                return rateablePair;
            } 
        }

        protected override JPG DMV(bool P) => Cache.LT("virtualCylindricalGearSetIso10300MethodB2", TT =>
            new HypoidVirtualCylindricalGearPair(MFW, P));

        /// <summary>
        /// B2 counterpart of GMV. Only DCDT, YAGT.TCDT and the YAGT LKDT value are replaced; every
        /// other base value is kept.
        /// </summary>
        protected override VPG<DPG> UMV(JPG P)
        {
            var iso = base.UMV(P);
            var params1 = MFW.QTGT;
            iso.DCDT = params1.LJL;
            iso.YAGT.TCDT = false;
            iso.YAGT.LKDT = params1.DAGT.CVKT;
            return iso;
        }
        /// <summary>
        /// Gets a reference to the detailed hypoid rating.
        /// </summary>

        public override DOG FUV
        { 
            // The Gleason rating wins whenever VBDT is set, whatever ISO method is chosen; any
            // ZZTT value other than B1 selects the B2 rating.
            get
            {
                if(QTGT.VBDT)
                    {
                    return SYDT;
                    }
                if(BQG.LYY.ZZTT== ISO10300RatingMethod.B1)
                    {
                    return this.BYDT;
                    }
                else
                    {
                    return this.ZYDT;
                    }
                
            } 
        }
        /// <summary>
        /// Method to get the Debug rater of an individual gear
        /// </summary>
        public override JFG UUV(YFG P)
        {
            // Casting to object forces a reference comparison, so only the exact gear instances of
            // this mesh match, not equal copies.
            if ((object)P == this.GAGT)
            {
                return this.FUV.ZKGT;
            }
            if ((object)P == this.DAGT)
            {
                return this.FUV.SKGT;
            }
            // A gear that is not a member of this mesh gets no default rater and throws.
            throw new InvalidOperationException("Couldn't find rater for " + P.Name);
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Base entries come first; the checks below only add further hidden properties.
                foreach (Expression<GXL> expression in base.invalidReportableProperties)
                {
                    yield return expression;
                }
                if (!this.QTGT.VBDT)
                {
                    yield return () => this.SYDT;
                }
                // The B1 view is shown only when LBDT is set and BZTT is B1; the B2 check below
                // follows the same rule.
                if (!(QTGT.LBDT && BQG.LYY.BZTT == ISO10300RatingMethod.B1))
                {
                    yield return () => BYDT;
                }
                if (!(QTGT.LBDT && BQG.LYY.BZTT == ISO10300RatingMethod.B2))
                {
                    yield return () => ZYDT;
                }
                // When neither VZDT nor LZDT is set, all three rating views are hidden, even those
                // a case above already listed.
                if (!(this.QTGT.VZDT || this.QTGT.LZDT))
                {
                    yield return () => ZYDT;
                    yield return () => BYDT;
                    yield return () => SYDT;
                }
            }
        }




         /// <summary>
         /// Gets the design from which the gears are derived.
         /// </summary>
         [Browsable(false)]
         [ExpandableProperty("Hypoid Gear Mesh")]
         public new QAU MFW =>(QAU) base.MFW;

        #region Proposed Changes
        /// <summary>
        /// Gets the data packets containing the hypoid ratings of gears that are members of the hypoid mesh.
        /// </summary>
        [Browsable(false),
        NamedObjectList("Hypoid Gear Ratings")]
        public new IReadOnlyList<JNG> NTGT => base.NTGT.Cast<JNG>().ToList();

        #endregion





    }
}
