namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Xml;
    using GleasonCALLEMEXLink;
    using MastaAPIUtility.UnitsAndMeasurements;
    using Materials;
    using Gears;
    using Gears.GearDesigns.Conical;
    using Gears.Rating.Iso10300;
    using Utility.Property;
    using System.Linq;
    
    /// <summary>
    /// Base class for consolidating the ratings of ISO 10300
    /// and AGMA 913-A04 conical gear mesh ratings. All methods
    /// defined in this class are valid for both types of gear
    /// specifications.  Any method that is dependent on the rating
    /// method is declared as abstract.
    /// </summary>
    [Description("AGMA Gleason Conical Gear Mesh Rating")]
    public abstract class SOG : FOG, MGL
    {
        /// <summary>
        /// Rating standard specific calculation methods for the
        /// load distribution factor are declared in the
        /// parallel inheritance.
        /// </summary>
        public abstract DOG FUV { get; }
        /// <summary>
        /// Forms an iso10300 rating implementation.
        /// </summary>
        /// <returns>An iso10300 rating implementation</returns>
        protected abstract EPG TMV(Boolean isDriveFlank);

        /// <summary>
        /// Forms an amga 913-a04 rating implementation.
        /// </summary>
        /// <returns>An AGMA 913-A04 rating implementation</returns>
        protected abstract NPG HMV { get; }

        /// <summary>
        /// Forms an A925A03 rating implementation.
        /// </summary>
        /// <returns>An A925A03 rating implementation</returns>
        protected abstract JPG DMV(Boolean isDriveFlank);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="mesh">The underlying mesh</param>
        /// <param name="ratingFactory">The parent design rating factory</param>
        protected SOG(WIU mesh, XOG ratingFactory) : base(mesh, ratingFactory)
        {

        }

        /// <summary>
        /// Promotes a deserialized mesh rating.
        /// </summary>
        /// <param name="node">The serialized data</param>
        /// <param name="mesh">The underlying mesh</param>
        /// <param name="ratingFactory">The parent design rating factory</param>
        protected SOG(XmlElement node, WIU mesh, XOG ratingFactory) : base(node, mesh, ratingFactory)
        {

        }

        /// <summary>
        /// Both tables share the same seven ascending size keys, and MZDT looks both up at one
        /// size, so their keys are kept identical.
        /// </summary>
        private static CEN ToolEngagementBaseFactors = new CEN(new List<Double>
        {
            0.00635,0.009525, 0.0127, 0.01905, 0.0254, 0.0381, 0.0762
        },
            new List<Double>
            {
                0.4, 0.4, 0.35 , 0.3714, 0.357, 0.382, 0.41
            });

        /// <summary>
        /// Displacement factors at the same keys. MZDT multiplies the value found here by
        /// 39.37007874015748 (which is 1 / 0.0254) and by the displacement.
        /// </summary>
        private static readonly CEN ToolEngagementDisplacementFactors = new CEN(
            new List<Double>
            {
                0.00635, 0.009525, 0.0127, 0.01905, 0.0254, 0.0381,0.0762
            },
            new List<Double>
            {
            400, 225, 175, 128.57, 114.29, 102.63, 95
            });

        ///<inheritdoc/>
        public new BOG GAGT => (BOG)base.GAGT;

        ///<inheritdoc/>
        public new BOG DAGT => (BOG)base.DAGT;

        ///<inheritdoc />
        public new HVG QTGT => (HVG)base.QTGT;

        /// <summary>
        /// Returns the display symbol for a reported property. When QTGT.MFW.YQL is false, both
        /// overload factors show as K_A. Otherwise each keeps its own attribute symbol (K_o or
        /// C_o), as every other property does.
        /// </summary>
        public virtual String MUO(SFL attribute)
        {
            if (!QTGT.MFW.YQL)
            {
                if (attribute.Name == YFL.MT(this, () => ZYGT))
                {
                    return "K<sub>A</sub>";
                }

                if (attribute.Name == YFL.MT(this, () => BYGT))
                {
                    return "K<sub>A</sub>";
                }
            }

            return attribute.Symbol;
        }

        /// <summary>
        /// The overload factor reported for bending.
        /// </summary>
        [SFL("Overload Factor (Bending)", "K<sub>o</sub>",
        MeasurementType.RATIO, Shorthand = "Overload Factor")]
        public Overridable<double> ZYGT => YBDT;

        /// <summary>
        /// The overload factor reported for contact.
        /// </summary>
        [SFL("Overload Factor (Contact)", "C<sub>o</sub>",
        MeasurementType.RATIO, Shorthand = "Overload Factor")]
        public Overridable<double> BYGT => YBDT;

        ///<inheritdoc/>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            // Base entries are yielded first. The bending overload factor is hidden unless VZDT
            // holds, and the contact one unless LZDT holds. The load distribution method is hidden
            // only when both are false.
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                if (!QTGT.VZDT)
                {
                    yield return () => ZYGT;
                }
                if (!QTGT.LZDT)
                {
                    yield return () => BYGT;
                }
                if (!QTGT.VZDT && !QTGT.LZDT)
                {
                    yield return () => DZDT;
                }
            }
        }

        /// <summary>
        /// Reports the overload factor calculated during
        /// load distribution factor calculation.
        /// </summary>
        public Overridable<double> YBDT
        {
            get
            {
                // MFW.HQL itself is not changed here. The calculated value is set on the clone
                // that is returned, so each get recomputes it.
                Overridable<double> overloadFactor = MFW.HQL.Clone();

                Double calculatedValue = MFW.MSKT(QTGT.VBDT);

                // The extra term is added only when no override is set, FAGT is false, and VBDT or
                // LBDT holds. Example: LBZ = 3 adds 0.01 × 9 = 0.09 to the MSKT result.
                if (!overloadFactor.Overridden)
                {
                    //Iso 10300-1:2001(E) pg 54 table 28 values are for intermediate classes
                    // per foot note d. So these values take preference for non-bypass gear sets.
                    Boolean isNotBypass = !FAGT;
                    if (isNotBypass)
                    {
                        if (QTGT.VBDT || QTGT.LBDT)
                        {
                            calculatedValue += 0.01 * MFW.LBZ * MFW.LBZ;
                        }
                    }
                }
                overloadFactor.SetCalculatedValue(calculatedValue);

                return overloadFactor;
            }
        }

        /// <summary>
        /// Load distibution factor.
        /// As of October 27, 2015 this was extracted from
        /// micropitting rating into mesh rating class to 
        /// allow code resue.
        /// </summary>
        /// <returns></returns>
        public Double TZDT()
        {
            // Each case either assigns or throws, so the initial 0 is never returned. Misalignment
            // needs VBDT, otherwise the result is NaN. In the table case, VBDT takes QZDT and LBDT
            // takes 1.5 × EZDT (a sample set with one member cantilevered gives 1.5 × 1.32 =
            // 1.98). Anything else takes JZDT. Unknown methods throw ArgumentException.
            Double factor = 0;
            switch (MFW.LoadDistributionFactorMethodIndependent)
            {
                case LoadDistributionFactorMethods.FromMisalignment:
                    factor = QTGT.VBDT ? UZDT : Double.NaN;
                    break;

                case LoadDistributionFactorMethods.FromTable:
                    //for detailed analysis
                    if (QTGT.VBDT)
                    {
                        factor = QZDT;
                    }

                        //for simplified analysis
                    else if (QTGT.LBDT)
                    {
                        factor = 1.5 * EZDT;
                    }
                        //for rough analysis
                    else
                    {
                        factor = JZDT;
                    }
                    break;

                case LoadDistributionFactorMethods.UserSpecified:
                    // The user value is returned as entered, with no lower bound applied.
                    factor = MFW.LoadDistributionFactor;
                    break;
                default:
                    throw new ArgumentException("Invalid Load Distribution Factor");
            }

            return factor;
        }

        /// <summary>
        /// Maximum relative displacement between the gears.
        /// </summary>
        [SFL("Maximum Relative Displacement", MeasurementType.DISPLACEMENT)]
        public Double GZDT
        {
            get
            {
                // Takes the larger of |RPRT| and the magnitude of the projected difference, so the
                // result is never negative. This means MZDT's factor never falls below its base
                // value. Example: JPRT = 0.0002 with cosine 0.8 and QPRT = 0.0001 with cosine 0.6
                // give |0.00016 − 0.00006| = 0.0001, which is then compared against |RPRT|.
                Double displacement = Math.Max(Math.Abs(DDGT.ADRT.RPRT),
                    Math.Abs(DDGT.ADRT.JPRT * Math.Cos(MFW.EIGT.GQL) - DDGT.ADRT.QPRT * Math.Cos(MFW.QIGT.GQL)));

                return displacement;
            }
        }

        /// <summary>
        /// The method used for calculating load distribution
        /// factor.
        /// </summary>
        [SFL("Load Distribution Factor Method")]
        public LoadDistributionFactorMethods DZDT => MFW.LoadDistributionFactorMethodIndependent;

        /// <summary>
        /// ISO 10300-1:2001(E) 8.4.3.3
        /// verification of contact pattern by Method B1 tool engagement
        /// values derived from Table 26
        /// X_K,be 
        /// If X_K,be is less than 1 then the root controlled case and
        /// the results are invalid for this mesh
        /// but the rating will proceed as though it were meshing.
        /// </summary>
        public Double UZDT => MZDT(GZDT);

        /// <summary>
        /// Tool engagement factor for a given displacement at size MFW.TQL. A size that MT rejects
        /// is clamped down to VPDG when it lies above VPDG. Otherwise the result is NaN, which
        /// flows through UZDT into TZDT.
        /// </summary>
        public Double MZDT(Double displacement)
        {
            var size = MFW.TQL;

            if (!ToolEngagementBaseFactors.MT(MFW.TQL))
            {
                if (size > ToolEngagementBaseFactors.VPDG)
                    size = ToolEngagementBaseFactors.VPDG;
                else
                    return Double.NaN;
            }

            var baseFactor = ToolEngagementBaseFactors.GT(size);

            var displacementFactor = ToolEngagementDisplacementFactors.GT(size);

            // Example: with a base factor of 0.357 and a displacement factor of 114.29, a
            // displacement of 0.0005 gives 0.357 + 39.37 × 114.29 × 0.0005 ≈ 2.607.
            var factor = baseFactor + 39.37007874015748 * displacementFactor * displacement;

            // The result is never below 1. A NaN displacement stays NaN, because Math.Max returns
            // NaN when either argument is NaN.
            return Math.Max(1, factor);
        }

        /// <summary>
        /// ISO 10300-1:2001(E) 8.4.3.3
        /// verification of contact pattern by Method B1
        /// tool engagement
        /// values derived from table 27
        /// X_K,m
        /// </summary>
        public Double EZDT
        {
            get
            {
                // Full-load verification gives 1. Otherwise the value rises with the number of
                // cantilevered members, and the sample-set estimate is higher than the
                // light-test-load value for every mounting case. TZDT multiplies these values by
                // 1.5.
                switch (MFW.VerificationOfContactPattern)
                {
                    case VerificationOfContactPattern.ForEachGearSetInItsHousingUnderFullLoad:
                        return 1;

                    case VerificationOfContactPattern.ForEachGearSetUnderLightTestLoad:
                        MountingConditionsOfPinionAndWheel mountingConditions = MFW.MountingCondition;
                        switch (mountingConditions)
                        {
                            case MountingConditionsOfPinionAndWheel.NeitherMemberCantileverMounted:
                                return 1.05;

                            case MountingConditionsOfPinionAndWheel.OneMemberCantileverMounted:
                                return 1.1;

                            case MountingConditionsOfPinionAndWheel.BothMemberCantileverMounted:
                                return 1.25;
                            default:
                                throw new ArgumentException("Invalid Mounting Conditions Of Pinion And Wheel");
                        }
                    case VerificationOfContactPattern.ForASampleGearSetAndEstimatedForFullLoad:
                        switch (MFW.MountingCondition)
                        {
                            case MountingConditionsOfPinionAndWheel.NeitherMemberCantileverMounted:
                                return 1.2;

                            case MountingConditionsOfPinionAndWheel.OneMemberCantileverMounted:
                                return 1.32;

                            case MountingConditionsOfPinionAndWheel.BothMemberCantileverMounted:
                                return 1.5;
                            default:
                                throw new ArgumentException("Invalid Mounting Conditions Of Pinion And Wheel");
                        }
                    default:
                        throw new ArgumentException("Invalid Verification Of Contact Pattern");
                }
            }
        }

        /// <summary>
        /// ISO 10300-1:2001(E) 8.4.3.3 Method A (rough analysis)
        /// values derived from Table 28
        /// X_K,m
        /// </summary>
        public Double JZDT
        {
            get
            {
                var size = MFW.TQL;

                // Example: TQL = 0.1 with neither member straddle mounted gives 1.25 + 5.6 × 0.01
                // = 1.306. This is doubled to 2.612 when LTFT is false.
                var factor = RZDT + 5.6 * size * size;

                return MFW.IsCrowned ? factor : factor * 2;
            }
        }

        /// <summary>
        /// ISO 10300-1:2001(E) 8.4.3.3 Method C (detailed analysis)
        /// values derived from Table 29
        /// X_K,m
        /// </summary>
        public Double QZDT
        {
            get
            {
                // The application is consulted only in the neither-straddle-mounted case. QBGT
                // must be 0, 1 or 2; any other value throws.
                TransmissionApplications application = QTGT.MFW.CDGT.TEB.TCUT;

                switch (MFW.QBGT)
                {
                    case 2: // both members straddle mounted

                        return 1;

                    case 1: // one member straddle mounted
                        return 1.1;

                    case 0: // neither member straddle mounted
                        if (application == TransmissionApplications.Automotive)
                        {
                            return 1.25;
                        }

                        return 1.25;
                    default:
                        throw new ArgumentException("Mesh contains an impossible number of straddle mounted gears");
                }
            }
        }

        /// <summary>
        /// ISO 10300-1:2001(E) 8.1..3 method A (rough analysis)
        /// table 28 values for intermediate conditions
        /// X_K,mA
        /// </summary>
        public Double RZDT
        {
            get
            {
                // Same values as QZDT but without the application check. Any QBGT outside 0 to 2
                // throws.
                switch (MFW.QBGT)
                {
                    case 2: // both members straddle mounted
                        return 1;

                    case 1: // one member straddle mounted
                        return 1.1;

                    case 0: // neither member straddle mounted
                        return 1.25;

                    default:
                        throw new ArgumentException("Impossible number of straddle mounted gears in the mesh");
                }
            }
        }

        /// <summary>
        /// Iso procedure rating method b2
        /// </summary>
        protected IPG KZDT
        {
            get
            {
                IPG rating = Cache.LT<IPG>(
                    //this style cached value needs to be unique across all gear rating types
                    "iso10300MeshSingleFlankRatingMethodB1",
                    key => new IPG(MethodB1MeshRating));

                return rating;
            }
        }

        private VPG<GPG> MethodB1MeshRating
        {
            get
            {
                // TMV receives true only when the active flank is Drive; every other value of
                // DDGT.XVV is treated as the opposite flank.
                VPG<GPG> rating = Cache.LT("rateableIsoMeshMehtodB1", key => GMV(TMV(DDGT.XVV == ActiveConicalFlank.Drive)));

                return rating;
            }
        }

        /// <summary>
        /// Implements inheritors gear rating procedure.
        /// </summary>
        /// <param name="implementation">The iso10300 rating implementation.</param>
        /// <returns>An object which implements the gear rating procedure.</returns>
        protected virtual VPG<GPG> GMV(EPG implementation)
        {
            var rating = new VPG<GPG>(implementation);

            // ConfigureRating is shared with the method B2 rating. UCDT and the hand-of-spin
            // values below are set only for method B1.
            this.ConfigureRating(rating);

            rating.UCDT = MFW.ProfileCrowningSetting;

            //the pinion we are requiring for rating is by  convention the convex gear
            //but we assigned hand of spin to be the convex gear. This means we must adjust
            //the hand of spin, as needed, for the opposite member of the gear set.
            rating.YAGT.WKDT = this.DAGT.MFW.BEL + this.DAGT.MFW.IRL;
            // Each member takes BEL + IRL of its own gear: YAGT from DAGT and WAGT from GAGT, the
            // same pairing ConfigureRating uses.
            rating.WAGT.WKDT = this.GAGT.MFW.BEL + this.GAGT.MFW.IRL;
            return rating;
        }

        private void ConfigureRating<TRating>(VPG<TRating> rating) where TRating : TPG
        {
            // Everything set here applies to both the method B1 and B2 ratings, so any change here
            // affects both.
            AGMAGleasonConicalGearSetDesign gearSet = this.MFW.QTGT;
            //important for drive side measurement access.
            rating.YAGT.HTO = this.DDGT.QTGT.HTO;
            rating.WAGT.HTO = this.DDGT.QTGT.HTO;
            rating.YAGT.OKGT = EDV(this.DAGT);
            rating.WAGT.OKGT = EDV(this.GAGT);
            //Important for concept designs and GLE.  Must be set for both rating and geometry
            //pull from base class so that derived can also use.  Keeps more code in place...
            rating.YAGT.TZO = this.KAGT;
            rating.WAGT.TZO = this.RAGT;
            //not sure but think this is a cockup for brand the opposite rating side
            //but over route the problem by checking which memeber is which gear in 
            //actually detail.
            Boolean isSwapped = this.DDGT.ITGT.MFW == this.GAGT.MFW;
            // When DDGT's ITGT gear is this mesh's GAGT gear, TTO and the names are taken
            // crosswise. This keeps YAGT carrying the DAGT side's values and WAGT those of GAGT.
            rating.YAGT.TTO = isSwapped ? this.DDGT.PTGT.QTRT : this.DDGT.ITGT.QTRT;
            rating.WAGT.TTO = isSwapped ? this.DDGT.ITGT.QTRT : this.DDGT.PTGT.QTRT;
            rating.YAGT.Name = isSwapped ? this.PTGT.Name : this.ITGT.Name;
            rating.WAGT.Name = isSwapped ? this.ITGT.Name : this.PTGT.Name;
            // Both methods receive the same overload factor, including any override and the
            // increment added in YBDT.
            rating.VXTT = this.YBDT;//always iso method here but Overridable<double> type for now should be fine
            rating.ERL = gearSet.ERL;
            rating.JRL = gearSet.JRL;
            // TZDT may yield NaN, which is passed on unchanged. If it throws ArgumentException,
            // the exception leaves GMV or UMV before the rating is returned.
            rating.MCDT = TZDT();
            rating.YUB = gearSet.YUB;

            //this was in the rating for the preliminary rating.  Not sure if it 
            //refers to rating or the design of the gears with respect to the finishing method.
            //but wanted to keep it.  Actually I think it only effects the micropitting rating.
            if (IsRefinedManufacture())
            {
                // Only the DAGT gear's manufacturing method decides this for the whole mesh. Pgg
                // and Grb count as refined, and Ese, Hfi and Pgr as steel. Any other value throws
                // the exception from JMV.EG.
                rating.ECDT = GearMemberManufacturingProcess.Refined;
            }
            else
            {
                rating.ECDT = GearMemberManufacturingProcess.Steel;
            }

            // JCDT is set only for method C; for other pitting factor methods it is not assigned
            // here.
            if (BQG.LYY.TSTT == PittingFactorCalculationMethod.MethodC)
            {
                rating.JCDT = MFW.Iso10300GearSetFinishingMethods;
            }

            //gear geometry and ratings for cutter physical dimensions

            XVU firstGear = gearSet.DAGT;

            // YAGT's cutter and geometry values come from the gear set's DAGT; WAGT's values below
            // come from this mesh's GAGT.
            rating.YAGT.OKDT = firstGear.WQCT.IPGT;

            rating.YAGT.VKDT = firstGear.WQCT.JTUT;

            rating.YAGT.QEL = firstGear.CQL;

            rating.YAGT.SYO = firstGear.SYO;

            rating.YAGT.KDL = firstGear.KDL;

            rating.YAGT.JRV = firstGear.JRV;

            rating.YAGT.UBO = gearSet.MML;

            rating.YAGT.MQL = firstGear.MQL;

            rating.YAGT.BKDT = gearSet.ManufacturingMethod;

            // YKDT is assigned only for a cutter designed set; with any other cutter method it is
            // not assigned here.
            if (gearSet.ManufacturingMethod == CutterMethod.CutterDesignedSet)
            {
                rating.YAGT.YKDT = gearSet.CutterNumberOfBladeGroups;
            }

            //related to adjusting allowable curvature and physical dims per the derive hub requirements
            //scales allowable principal curve values per s_Hnp & s_Fnp Annex C ANSI/AGMA 2003-B97
            rating.YAGT.SDV = IsoMaterial(this.MFW.DAGT);
            rating.WAGT.SDV = IsoMaterial(this.MFW.GAGT);

            XVU secondGear = GAGT.MFW;

            rating.WAGT.OKDT = secondGear.WQCT.IPGT;

            rating.WAGT.VKDT = secondGear.WQCT.JTUT;

            rating.WAGT.QEL = secondGear.CQL;

            rating.WAGT.SYO = secondGear.SYO;

            rating.WAGT.KDL = secondGear.KDL;

            rating.WAGT.JRV = secondGear.JRV;

            rating.WAGT.UBO = gearSet.MML;

            rating.WAGT.MQL = this.MFW.GAGT.MQL;

            rating.WAGT.BKDT = gearSet.ManufacturingMethod;


            if (gearSet.ManufacturingMethod == CutterMethod.CutterDesignedSet)
            {
                rating.WAGT.YKDT = gearSet.CutterNumberOfBladeGroups;
            }

        }

        /// <summary>
        /// The ISO material (RZG) the ISO 10300 rating of a gear takes: the gear's own where its set is rated to
        /// ISO 10300 (its database, XVU.EEL, is then the ISO one); under another rating method the gear holds an
        /// AGMA or Gleason material, and the rating takes the ISO database's material of that name, else the
        /// ISO database's default, which a new gear takes under ISO 10300.
        /// </summary>
        private static RZG IsoMaterial(XVU gear) => gear.SDV as RZG ?? FZG.Instance[gear.SDV.Name] ?? FZG.Instance.QFV;

        protected VPG<DPG> XZDT
        {
            get
            {
                VPG<DPG> rating = Cache.LT("rateableIsoMeshMehtodB2", key => UMV(DMV(DDGT.XVV == ActiveConicalFlank.Drive)));

                return rating;
            }
        }

        /// <summary>
        /// Returns the object which rates the mesh in accordance to mehtod B2
        /// load distribution values.
        /// </summary>
        /// <param name="implementation">The A925A03 rating implementation.</param>
        protected virtual VPG<DPG> UMV(JPG implementation)
        {
            // Method B2 gets only the shared configuration; no hand-of-spin or UCDT values are
            // added.
            VPG<DPG> rating = new VPG<DPG>(implementation);

            this.ConfigureRating(rating);
            return rating;
        }

        private Boolean IsRefinedManufacture()
        {
            ConicalManufactureMethods method = MFW.QTGT.DAGT.NTET.SelectedItem;

            switch (method)
            {
                // The two generated and three formate methods a bevel wheel can be cut by (the
                // hypoid-only ones throw); result-neutral: only UNG's Gear_Manual test reads ECDT.
                case ConicalManufactureMethods.GeneratingTilt:
                case ConicalManufactureMethods.GeneratingModifiedRoll:
                    return true;

                case ConicalManufactureMethods.FormateTilt:
                case ConicalManufactureMethods.FormateModifiedRoll:
                case ConicalManufactureMethods.FormateUnModifiedRoll:
                    return false;

                default:
                    throw JMV.EG(method);
            }
        }

        ///<inheritdoc />
        public override Boolean RUV(out String message)
        {
            // When a friction model exists, it decides the result and may append to message. JUV
            // returns null only when MFW.QTGT.QHL is false, and in that case the QTGT.MFW.QHL
            // check below decides.
            message = "";

            WPP frictionModel = this.JUV();
            if (frictionModel != null)
            {
                return frictionModel.DG(DDGT.SMUT(ITGT.MFW), AAGT, ref message);
            }
            if (!this.QTGT.MFW.QHL)
            {
                message += "Gear type is not rateable. Requires user specified efficiency value. ";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Forms the friction model for the mesh.
        /// </summary>
        /// <returns>The friction model in accordance with the calculation method</returns>
        public override WPP JUV()
        {
            if (!MFW.QTGT.QHL)
            {
                return null;
            }
            // Mean of the two members' TBUT values, used for the lubricant lookup; for example, 80
            // and 100 give 90.
            Double meanValue = 0.5 * (DDGT.ITGT.TBUT + DDGT.PTGT.TBUT);

            Double lubricantValue = QTGT.DDGT.YUB.OCDG(meanValue);

            CSG settings = WSL.DT<CSG>((Type)null);

            // The VSG receives half of ITGT.FQL and a final argument of 0.
            return new VSG(MFW.ITGT.SYO, MFW.PTGT.SYO, 0.5 * MFW.ITGT.FQL, MFW.TQL, lubricantValue, settings, 0);
        }

        ///<inheritdoc/>
        protected override String QUV => CoefficientOfFrictionCalculationMethod.ISO14179Part1.ZT();

        #region FOGConcrete

        ///<inheritdoc />
        public new AGMAGleasonConicalGearMeshDesign MFW => (AGMAGleasonConicalGearMeshDesign)base.MFW;

        ///<inheritdoc />
        public new IReadOnlyList<BOG> NTGT => base.NTGT.Cast<BOG>().ToList();

        #endregion
    }
}
