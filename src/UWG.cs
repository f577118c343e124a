/*
 * Computes a DIN 3990 single-flank scuffing rating for a cylindrical gear mesh by the
 * integral-temperature approach, overriding factors of the base rating PBG. The mean flash
 * temperature multiplies a mean friction coefficient, thermo-elastic and geometry factors and
 * powers of unit load, pitch-line velocity and centre distance, then divides by contact-ratio and
 * tip-relief factors. Bulk temperatures add a weighted flash temperature to the oil temperature
 * EQV. Local values along the line of action are indexed by a parameter gamma, with load sharing
 * piecewise between GammaA, GammaB, GammaD and GammaE. Local friction is solved iteratively. The
 * gamma of peak flash temperature and the flash-based bulk temperature are kept in the shared
 * Cache.
 */
namespace CALLEMEX
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;

    using CALLEMEX.Gears.GearDesigns.Cylindrical;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.MathUtility;

    using static global::System.Math;

    using global::System.ComponentModel;

    /// <summary>
    /// A KISSsoft scuffing rating
    /// </summary>
    [DescriptionAttribute("DIN 3990 Mesh Single Flank Rating")]
    public sealed class UWG : PBG
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UWG"/> class.
        /// </summary>
        /// <param name="P">The parent</param>
        public UWG(XBG P)
            : base(P)
        {
        }

        /// <summary>
        /// Gets or sets the driving member
        /// </summary>
        public HWG ZKGT
        {
            // Casts the base member to HWG, so an InvalidCastException follows if the base holds
            // any other gear type; gears created through HDV are HWG instances.
            get
            {
                return (HWG)(base.ZKGT);
            }
            set
            {
                // Writes through to the base property so base-class calculations see the same
                // driving member.
                base.ZKGT = value;
            }
        }

        /// <summary>
        /// Gets or sets the driven member
        /// </summary>
        public HWG SKGT
        {
            get
            {
                return (HWG)(base.SKGT);
            }
            set
            {
                base.SKGT = value;
            }
        }

        /// <summary>
        /// Gets the name of the rating method
        /// </summary>
        [SFL("Rating Standard Name", new UVL[] { })]
        public override string TDV
        {
            get
            {
                // The reported standard name is fixed and does not depend on any input.
                return "DIN 3990:1987";
            }
        }

        /// <summary>
        /// Create the gear
        /// </summary>
        /// <param name="P">The gear</param>
        /// <returns>The new gear</returns>
        protected override JFG HDV(QXG P)
        {
            // Gears built for this rating are HWG instances tied to this rating; P must be an FBG
            // or the cast throws.
            return new HWG((FBG)P, this);
        }

        /// <summary>
        /// Gets the resonance ratio at the present speed
        /// </summary>
        [SFL("Resonance Ratio In The Main Resonance Range", "N", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)56, new UVL[] { })]
        public override double IRV
        {
            get
            {
                // The resonance ratio is a constant here and ignores the actual speed.
                return 0.85;
            }
        }

        /// <summary>
        /// Gets the profile contact ratio
        /// </summary>
        public override double PRV
        {
            get
            {
                // The profile contact ratio is taken directly from TGMT with no further
                // adjustment.
                return TGMT;
            }
        }

        /// <summary>
        /// Gets the factor for the root area
        /// </summary>
        protected override double NRV
        {
            get
            {
                // Returns the neutral value 1.0 for the root-area factor.
                return 1.0;
            }
        }

        /// <summary>
        /// Gets the zone factor
        /// </summary>
        public override double ORV
        {
            get
            {
                // Scales RGMT by the cube root of 0.1 / HDUT; for example HDUT = 0.2 gives
                // 0.5^(1/3) ≈ 0.794 times RGMT.
                return RGMT * Pow(0.1 / (HDUT), 1.0 / 3.0);
            }
        }

        /// <summary>
        /// Gets the basic mean flash temperature
        /// </summary>
        [SFL("Basic Mean Flash Temperature", "&thetasym;<sub>flaE</sub>", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)45, new UVL[] { })]
        public override double VRV
        {
            get
            {
                // The mean friction WRV is zero when PKGT.DCUT is false, and that zero makes the
                // whole mean flash temperature zero.
                double frictionCoefficient = WRV;
                double thermoElasticFactor = JSDT(TUUT);
                double geometryFactor = OAUT;
                double unitLoad = LRV;
                double pitchLineVelocity = ADUT;
                double centreDistance = HDUT;
                double tipReliefFactor = YRV;
                double contactRatioFactor = XUMT;
                double approachFactor = AOGT;
                // Doubling the unit load raises the result by 2^0.75 ≈ 1.68, while quadrupling the
                // pitch-line velocity doubles it; larger centre distance, contact-ratio factor or
                // tip-relief factor lower it.
                return frictionCoefficient * thermoElasticFactor * geometryFactor * approachFactor * Pow(unitLoad, 0.75) * Sqrt(pitchLineVelocity) / Pow(centreDistance, 0.25) / (contactRatioFactor * tipReliefFactor);
            }
        }

        /// <summary>
        /// Gets the mean tangential load
        /// </summary>
        [SFL("Transverse Unit Load", "w<sub>Bt</sub>", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)16, new UVL[] { })]
        public override double LRV
        {
            get
            {
                // A zero KDUT returns zero load directly; that zero also makes WRV and the local
                // friction terms zero through their load terms.
                if (KDUT == 0.0)
                {
                    return 0.0;
                }
                else
                {
                    // The transverse unit load is the product of these factors and KDUT divided by
                    // UVGT.
                    return VXTT * PUV * DRV * MRV * JUMT * KDUT / UVGT;
                }
            }
        }

        /// <summary>
        /// Gets the mean friction coefficient
        /// </summary>
        [SFL("Mean Coefficient Of Friction - Integral Temperature Method", "&mu;<sub>mC</sub>", 
            (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)56, new UVL[] { }, Shorthand = "Mean Coefficient Of Friction")]
        public override double WRV
        {
            get
            {
                // Without the PKGT.DCUT flag the mean friction is zero rather than computed.
                if (!PKGT.DCUT)
                {
                    return 0.0;
                }
                else
                {
                    // Velocity sum at the pitch point; VQV's local velocity sum reduces to this
                    // when FUUT(P) is zero.
                    double velocitySum = 2.0 * ADUT * System.Math.Sin(DDUT);
                    // Viscosity comes from YUB.UFDG evaluated at the oil temperature EQV, whereas
                    // the local friction in VQV evaluates it at a bulk temperature.
                    double loadTerm = LRV / (YUB.UFDG(EQV) * velocitySum);
                    double radiusRatio = GRV / PitchPointCurvatureRadius;
                    // A fourth root of the scaled term; for example a scaled value of 16 gives
                    // 0.12 × 2 = 0.24.
                    double nu_mC = 0.12 * System.Math.Pow(loadTerm * radiusRatio / 1000.0, 0.25); // (51)
                    return nu_mC;
                }
            }
        }

        /// <summary>
        /// Curvature radius at the pitch point; it equals CurvatureRadiusAt with gamma = 0, so both
        /// formulas must change together.
        /// </summary>
        private double PitchPointCurvatureRadius
        {
            get
            {
                return BDUT / KWP.RT(1.0 + BDUT) * TDUT * System.Math.Sin(DDUT) / System.Math.Cos(ZKGT.XSGT);
            }
        }

        /// <summary>
        /// Gets the flash factor
        /// </summary>
        [SFL("Flash Factor (Integral)", "X<sub>M</sub>", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)73, new UVL[] { })]
        public double NAUT
        {
            get
            {
                // Evaluated at TUUT, the same point VRV uses for its thermo-elastic factor, so
                // NAUT reports that factor.
                double flashFactor = JSDT(TUUT);   // (25)
                return flashFactor;
            }
        }

        /// <summary>
        /// Gets the geometry factor
        /// </summary>
        [SFL("Geometry Factor (Integral)", "X<sub>BE</sub>", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)56, new UVL[] { })]
        public double OAUT
        {
            get
            {
                // Half the square root of the difference between KWP.RT of the driving member's
                // RTUT and UYO.
                double tipLength = 0.5 * System.Math.Sqrt(KWP.RT(ZKGT.RTUT) - KWP.RT(ZKGT.UYO));
                double remainingLength = TDUT * System.Math.Sin(DDUT) - tipLength;
                // Uses ZBV and BDUT together with the tip and remaining lengths; remainingLength
                // is what is left of TDUT·sin(DDUT) after tipLength.
                double geometryFactor = 0.51 * Sqrt(ZBV * (BDUT + 1.0)) * (Sqrt(tipLength) - Sqrt(remainingLength / BDUT)) / Pow(tipLength * Abs(remainingLength), 0.25);   // (24)
                return geometryFactor;
            }
        }
        /// <summary>
        /// Gets the relief factor (section 2.7.2)
        /// </summary>
        [DescriptionAttribute("Tip relief factor for scuffing using the integral method in DIN 3990-4:1987 page 21")]
        [SFL("Tip Relief Factor (Integral)", "X<sub>Ca</sub>", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)56, new UVL[] { })]
        public override double YRV
        {
            get
            {
                // Takes the larger XHMT of the two members.
                double maximumRatio = ZKGT.XHMT > SKGT.XHMT ? ZKGT.XHMT : SKGT.XHMT;
                // With a maximum ratio of 1.5 and 10e-6 effective relief: 1.5^4 = 5.0625, relief ×
                // 1E6 = 10, so the factor is 1 + 0.0155 × 5.0625 × 10 ≈ 1.785.
                double tipReliefFactor = 1.0 + 0.0155 * Pow(maximumRatio, 4.0) * EffectiveTipRelief * 1E6;   // (53)
                return tipReliefFactor;
            }
        }

        private double EffectiveTipRelief
        {
            get
            {
                double tipRelief = 0.0;
                // ZKGT.ZIGT decides which comparison picks the member whose tip relief counts.
                if (ZKGT.ZIGT)
                {
                    // With ZIGT set, the driving member's relief is used only when its XHMT
                    // exceeds 1.5 times the driven member's XHMT.
                    if (ZKGT.XHMT > 1.5 * SKGT.XHMT)
                    {
                        // The relief is capped at XDMT; for example HTUT = 15e-6 with XDMT = 10e-6
                        // gives 10e-6.
                        tipRelief = ZKGT.HTUT <= XDMT ? ZKGT.HTUT : XDMT;
                    }
                    else
                    {
                        tipRelief = SKGT.HTUT <= XDMT ? SKGT.HTUT : XDMT;
                    }
                }
                else
                {
                    // Without ZIGT, the driving member's relief is used unless the driven member's
                    // XHMT exceeds 1.5 times the driving member's.
                    if (1.5 * ZKGT.XHMT >= SKGT.XHMT)
                    {
                        tipRelief = ZKGT.HTUT <= XDMT ? ZKGT.HTUT : XDMT;
                    }
                    else
                    {
                        tipRelief = SKGT.HTUT <= XDMT ? SKGT.HTUT : XDMT;
                    }
                }

                return tipRelief;
            }
        }

        /// <summary>
        /// Gets the integral bulk temperature
        /// </summary>
        [SFL("Estimated Bulk Temperature (Integral)", "&theta;<sub>Mfla</sub>", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)45, new UVL[] { })]
        public override double BRV
        {
            get
            {
                // Weights CUMT by 0.7, unlike the 0.47 weight in RQV; with VNGT = 1, EQV = 80 and
                // CUMT = 100 the result is 150.
                return VNGT * (EQV + 0.7 * CUMT);
            }
        }

        /// <summary>
        /// Gets the flash temperature at a point on the line of action
        /// </summary>
        /// <param name="P">The parameter on the line of action</param>
        /// <param name="TT">The load, if given</param>
        /// <param name="GT">The coefficient of friction, if given</param>
        public override double QQV(double P, double? TT = null, double? GT = null)
        {
            // A supplied friction coefficient GT skips the iterative solve in VQV; a supplied load
            // TT replaces the load-distribution scaling.
            double frictionCoefficient = GT ?? VQV(P);
            return FlashTemperatureAt(P, frictionCoefficient, TT);
        }

        /// <summary>
        /// A given load is projected by cos(UDUT)·cos(GDUT). Otherwise LRV is scaled by IQV^(4/3),
        /// which after the 0.75 power leaves a linear IQV factor; IQV = 1/3 gives a load factor of
        /// about 0.231.
        /// </summary>
        private double FlashTemperatureAt(double parameter, double frictionCoefficient, double? load = null)
        {
            // The load
            double unitLoad = load.HasValue 
                ? load.Value * System.Math.Cos(UDUT) * System.Math.Cos(GDUT) 
                : Pow(IQV(parameter), 4.0 / 3.0) * LRV;

            // The integral flash temperature
            double flashTemperature = frictionCoefficient * JSDT(parameter) * VUV(parameter) * Pow(unitLoad, 0.75) 
                * System.Math.Sqrt(ADUT) / Pow(HDUT, 0.25); 

            // The flash temperature is linear in friction and follows the same velocity and
            // centre-distance powers as VRV, with VUV(parameter) in place of the mean geometry
            // factor.
            return flashTemperature;
        }

        /// <summary>
        /// Gets the mean coefficient of friction
        /// </summary>
        public override double VQV(double P)
        {
            // Without the PKGT.DCUT flag, local friction is zero and no solve is attempted.
            if (!PKGT.DCUT)
            {
                return 0.0;
            }
            else
            {
                double pitchLineVelocity = ADUT;
                // The velocity sum varies with gamma through the (1 − 1/BDUT) term and equals the
                // WRV pitch-point value at gamma = 0.
                double velocitySum = (2.0 + FUUT(P) * (1.0 - 1.0 / BDUT)) * pitchLineVelocity * System.Math.Sin(DDUT);
                // Uses the local curvature radius from CurvatureRadiusAt instead of the
                // pitch-point radius used by WRV.
                double radiusRatio = GRV / CurvatureRadiusAt(P);

                double thermoElasticFactor = JSDT(P);
                double geometryFactor = VUV(P);
                double loadDistributionFactor = IQV(P);

                double oilTemperature = EQV;
                double lubricationFactor = VNGT;
                double centreDistance = HDUT;
                double unitLoad = LRV;

                // Friction depends on viscosity at the bulk temperature, which depends on flash
                // temperature, which in turn depends on friction; this closure supplies the
                // friction half of that loop.
                double FrictionAt(double flashTemperature)
                {
                    double bulkTemperature = lubricationFactor * (oilTemperature + 0.47 * flashTemperature);
                    double loadTerm = unitLoad / (YUB.UFDG(bulkTemperature) * velocitySum);
                    double nu_mC = 0.12 * System.Math.Pow(loadTerm * radiusRatio / 1000.0, 0.25); // (51)
                    return nu_mC;
                }

                // The residual X − FlashTemperatureAt(P, FrictionAt(X)) is zero when flash
                // temperature and friction agree, so the solver searches for that consistent flash
                // temperature.
                KRN solver = new KRN(new DRN((VectorND X) =>
                {
                    double frictionCoefficient = FrictionAt(X[0]);
                    return new VectorND(new double[] { X[0] - FlashTemperatureAt(P, frictionCoefficient) });
                }), false);
                // Compute the flash temperature
                double initialFlashTemperature = 0.12 * System.Math.Pow(unitLoad / (YUB.UFDG(BRV) * velocitySum) * radiusRatio / 1000.0, 0.25) 
                    * thermoElasticFactor * geometryFactor * loadDistributionFactor * System.Math.Pow(unitLoad, 0.75) * System.Math.Sqrt(pitchLineVelocity) 
                    / Pow(centreDistance, 0.25);
                // The initial guess evaluates friction with viscosity at BRV and multiplies by IQV
                // linearly, matching the IQV^(4/3) load raised to 0.75; the first component of the
                // solver result is the flash temperature.
                double flashTemperatureSolution = solver.ST(new VectorND(new double[] { initialFlashTemperature }), 1E-9, 1E-9, 0.0, 100, null, false, false)[0];
                // Friction is re-evaluated at the solved temperature so the returned value matches
                // that solution.
                return FrictionAt(flashTemperatureSolution);
            }
        }

        private double CurvatureRadiusAt(double P)
        {
            double gamma = FUUT(P);
            // The radius is zero at gamma = −1 and at gamma = BDUT, and largest between them.
            double radius = (1.0 + gamma) * (BDUT - gamma) / KWP.RT(1.0 + BDUT) * TDUT * System.Math.Sin(DDUT) / System.Math.Cos(ZKGT.XSGT);   // (64)

            return radius;
        }

        /// <summary>
        /// Gets the load distribution factor
        /// </summary>
        public override double IQV(double P)
        {
            // Starting at zero means any gamma that falls in none of the branches gets a zero
            // factor.
            double factor = 0.0;
            double gamma = FUUT(P);
            // The higher DSUT of the two members selects the load-sharing shape.
            int quality = System.Math.Max(ZKGT.DSUT, SKGT.DSUT);

            // When ADMT and IDMT are both zero, the factor rises from 1/3 to 1, stays at 1, then
            // falls back to 1/3.
            if (ADMT == 0.0 && IDMT == 0.0)
            {
                if (XBP.OG(GammaA, gamma, 1.0e-9, 0.0) && gamma < GammaB)
                {
                    // For example, gamma midway between GammaA and GammaB gives 1/3 + 1/6 = 0.5.
                    factor = 1.0 / 3.0 + (gamma - GammaA) / 3.0 / (GammaB - GammaA);
                }
                else if (GammaB <= gamma && gamma < GammaD)
                {
                    factor = 1.0;
                }
                else if (GammaD <= gamma && XBP.OG(gamma, GammaE, 1.0e-9, 0.0))
                {
                    factor = 1.0 / 3.0 + (GammaE - gamma) / 3.0 / (GammaE - GammaD);
                }
            }
            else
            {
                // Below DSUT 7 the ramps use a slope of 6/7 (0.857…), offset by 1/7 on one side
                // depending on ZIGT.
                if (quality < 7)
                {
                    if (ZKGT.ZIGT)
                    {
                        // With ZIGT the factor rises from 0 at GammaA toward 6/7 at GammaB and
                        // falls from 1 at GammaD to 1/7 at GammaE.
                        if (GammaA <= gamma && gamma < GammaB)
                        {
                            factor = 0.8571428571428571 * (gamma - GammaA) / (GammaB - GammaA);
                        }
                        else if (GammaB <= gamma && gamma < GammaD)
                        {
                            factor = 1.0;
                        }
                        else if (GammaD <= gamma && XBP.OG(gamma, GammaE, 1.0e-9, 0.0))
                        {
                            factor = 1.0 / 7.0 + 0.8571428571428571 * (GammaE - gamma) / (GammaE - GammaD);
                        }
                    }
                    else
                    {
                        // Without ZIGT it rises from 1/7 at GammaA toward 1 at GammaB and falls
                        // from 6/7 at GammaD toward 0 at GammaE.
                        if (XBP.OG(GammaA, gamma, 1.0e-9, 0.0) && gamma < GammaB)
                        {
                            factor = 1.0 / 7.0 + 0.8571428571428571 * (gamma - GammaA) / (GammaB - GammaA);
                        }
                        else if (GammaB <= gamma && gamma < GammaD)
                        {
                            factor = 1.0;
                        }
                        else if (GammaD <= gamma && gamma < GammaE)
                        {
                            factor = 0.8571428571428571 * (GammaE - gamma) / (GammaE - GammaD);
                        }
                    }
                }
                else
                {
                    // At DSUT 7 or above, both ramps run fully between 0 and 1.
                    if (GammaA <= gamma && gamma < GammaB)
                    {
                        factor = (gamma - GammaA) / (GammaB - GammaA);
                    }
                    else if (GammaB <= gamma && gamma < GammaD)
                    {
                        factor = 1.0;
                    }
                    else if (GammaD <= gamma && gamma < GammaE)
                    {
                        factor = (GammaE - gamma) / (GammaE - GammaD);
                    }
                }
            }
            // Clamping keeps the returned factor non-negative.
            return System.Math.Max(factor, 0.0);
        }

        private double GammaA
        {
            get
            {
                double tipPressureAngle = Acos(SKGT.UYO / SKGT.RTUT);
                // Uses the driven member's tip angle and scales by the ratio of the QHTT values,
                // which places this end on the opposite side of gamma = 0 from GammaE.
                double gamma = -SKGT.QHTT / ZKGT.QHTT * (Tan(tipPressureAngle) / Tan(DDUT) - 1.0);   // (70)

                return gamma;
            }
        }

        /// <summary>
        /// GammaB and GammaD lie the same distance 2·System.Math.PI/(SYO·tan DDUT) inside GammaE and
        /// GammaA. The piecewise branches in IQV assume GammaA ≤ GammaB ≤ GammaD ≤ GammaE.
        /// </summary>
        private double GammaB
        {
            get
            {
                return GammaE - 2.0 * System.Math.PI / (ZKGT.SYO * Tan(DDUT));    // (71)
            }
        }

        /// <summary>
        /// For example, SYO = 20 and tan(DDUT) = 0.364 give a shift of 2π / 7.28 ≈ 0.863 past
        /// GammaA.
        /// </summary>
        private double GammaD
        {
            get
            {
                return GammaA + 2.0 * System.Math.PI / (ZKGT.SYO * Tan(DDUT));    // (72)
            }
        }

        private double GammaE
        {
            get
            {
                double tipPressureAngle = Acos(ZKGT.UYO / ZKGT.RTUT);
                // Uses the driving member's tip: tan of the tip pressure angle over tan(DDUT),
                // minus one.
                double gamma = Tan(tipPressureAngle) / Tan(DDUT) - 1.0;   // (70)
                return gamma;
            }
        }

        /// <summary>
        /// Gets the estimated bulk temperature from the flash temperature (Section 2.10)
        /// </summary>
        [SFL("Estimated Bulk Temperature (Flash)", "&theta;<sub>Mint</sub>", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)45, new UVL[] { })]
        public override double RQV
        {
            get
            {
                // The value is computed on the first read and then taken from Cache; with VNGT =
                // 1, EQV = 80 and CQV = 100 it is 127.
                if (!Cache.FT("EstimatedBulkTemperature", out double temperature))
                {
                    ((MGV<string, object>)Cache)["EstimatedBulkTemperature"] = temperature = VNGT * (EQV + 0.47 * CQV);
                }

                return temperature;
            }
        }

        private double ParameterAtMaximumFlashTemperature
        {
            get
            {
                // Each scanned point is mapped through RUUT and rated with QQV, which runs a
                // friction solve at every point, so the result is cached. The strict > keeps the
                // first of equal maxima, and if no flash temperature exceeds zero the parameter
                // stays 0.
                if (!Cache.FT("ParameterGammaOnLineOfActionAtMaxFlashTemp", out double parameter))
                {
                    double maximumFlashTemperature = 0.0;
                    parameter = 0.0;
                    CALLEMEX.VUV.QD<EVG>(EVG.XT(PLG.LYY.NEUT), point =>
                    {
                        double candidate = RUUT(point);
                        double flashTemperature = QQV(candidate);
                        if (flashTemperature > maximumFlashTemperature)
                        {
                            maximumFlashTemperature = flashTemperature;
                            parameter = candidate;
                        }
                    });

                    ((MGV<string, object>)Cache)["ParameterGammaOnLineOfActionAtMaxFlashTemp"] = parameter;
                }

                return parameter;
            }
        }

        /// <summary>
        /// Gets the parameter on the line of action at max flash temp
        /// </summary>
        [SFL("Parameter on Line of Action at Maximum Flash Temperature", "&Gamma;", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)56, new UVL[] { })]
        public double TIUT
        {
            get
            {
                // Converts the cached parameter through FUUT before reporting it.
                return FUUT(ParameterAtMaximumFlashTemperature);
            }
        }

        /// <summary>
        /// Gets the Thermo-Elastic factor
        /// </summary>
        [SFL("Thermo-Elastic Factor at Maximum Flash Temperature", "X<sub>M</sub>", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)73, new UVL[] { })]
        public double GIUT
        {
            get
            {
                // Thermo-elastic factor taken at the cached parameter of peak flash temperature.
                return JSDT(ParameterAtMaximumFlashTemperature);
            }
        }

        /// <summary>
        /// Gets the geometry factor at max flash temperature
        /// </summary>
        [SFL("Geometry Factor at Maximum Flash Temperature", "X<sub>B</sub>", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)56, new UVL[] { })]
        public double DIUT
        {
            get
            {
                // Divides VUV by AOGT, the same factor VRV multiplies by.
                return VUV(ParameterAtMaximumFlashTemperature) / AOGT;
            }
        }

        /// <summary>
        /// Gets the load distribution factor
        /// </summary>
        [SFL("Load Distribution Factor at Maximum Flash Temperature", "X<sub>&Gamma;</sub>", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)56, new UVL[] { })]
        public double UIUT
        {
            get
            {
                // Load-sharing factor at the peak point, so it depends on the same branch
                // selection as IQV.
                return IQV(ParameterAtMaximumFlashTemperature);
            }
        }

        /// <summary>
        /// Gets the mean local friction coefficient at maximum flash temperature
        /// </summary>
        [SFL("Mean Local Coefficient of Friction at Maximum Flash Temperature", "&mu;<sub>my-B</sub>", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)56, new UVL[] { })]
        public double MIUT
        {
            get
            {
                // Each read runs the iterative friction solve again; only the parameter is cached.
                return VQV(ParameterAtMaximumFlashTemperature);
            }
        }

        /// <summary>
        /// Gets the permissible integral scuff temperature
        /// Clause 2.14.1 of DIN3990-4:1987
        /// </summary>
        [SFL("Integral Scuffing Temperature", "&thetasym;<sub>intS</sub>", (CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType)45, new UVL[] { })]
        [DescriptionAttribute("Permissible Integral Scuffing Temperature")]
        public override double ZRV
        {
            get
            {
                // Only the user-input load stage method is computed here; every other method uses
                // the base value.
                if (TOUT == ScuffingTemperatureMethodsISO.UserInputLoadStage)
                {
                    // Clause 15 from Scuffing Calcs Kissoft
                    double testTorque = 3.726 * KWP.RT(YUB.JCDG);
                    double testFactor = 1.5;
                    double viscosity = YUB.CCDG;
                    // For example, a test torque of 100 gives 80 + 23 = 103.
                    double testBulkTemperature = 80.0 + 0.23 * testTorque;
                    double weldFactor = IUMT;
                    // With a viscosity of 100 the inner power term equals 1, so a torque of 100
                    // gives 0.08 × 100^1.2 ≈ 20.1.
                    double testFlashTemperature = 0.08 * Pow(testTorque, 1.2) * Pow(100 / viscosity, Pow(viscosity, -0.4));
                    // Continuing the example with IUMT = 1, the result is 103 + 1 × 1.5 × 20.1 ≈
                    // 133.1.
                    double scuffingTemperature = testBulkTemperature + weldFactor * testFactor * testFlashTemperature;

                    return scuffingTemperature;

                }
                return base.ZRV;
            }
        }

        /// <summary>
        /// Gets the temperature limit according to the scuffing temperature methods ISO
        /// </summary>
        public override double KQV
        {
            get
            {
                if (TOUT == ScuffingTemperatureMethodsISO.UserInputLoadStage)
                {
                    // In load-stage mode the temperature limit is the ZRV value above, so both
                    // stay in step.
                    return ZRV;
                }

                return base.KQV;
            }
        }
    }
}
