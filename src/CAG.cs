/*
 * Rates a Klingelnberg conical gear mesh to KN 3030 by computing the pitting, bending and scuffing
 * factors from the mesh data in PKGT and from the two gear ratings ZKGT (pinion) and SKGT (wheel).
 * Every value is a getter that recomputes on each read, so nothing is cached and results follow
 * the current mesh and gear data. The contact path multiplies many factors into the operating
 * stress ZNGT, compares it with the limit CNGT = KPGT·KNGT·FNGT, and gives the safety factor XNGT.
 * The scuffing path builds an integral temperature TOGT and an allowable temperature GOGT, and
 * their ratio is DOGT. Subclasses supply ten abstract values used in these formulas.
 */
using System;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.Gears.Materials;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [Description("Klingelnberg Conical Mesh Single Flank Rating")]
    public abstract class CAG : QFG
    {
        /// <summary>
        /// Subclasses supply these values; PUV and NUV enter the load products in LRV and ZNGT, LUV
        /// the tip relief factor YRV, and ZUV and SUV the temperature terms TOGT and GOGT.
        /// </summary>
        public abstract double PUV { get; }
        public abstract double NUV { get; }
        public abstract double OUV { get; }
        public abstract double VUV { get; }
        public abstract double LUV { get; }
        public abstract double WUV { get; }
        public abstract double YUV { get; }
        public abstract double BUV { get; }
        public abstract double ZUV { get; }
        public abstract double SUV { get; }

        /// <summary>
        /// The mesh is built from an OAG, which is passed unchanged to the QFG base constructor.
        /// </summary>
        protected CAG(OAG P)
            : base(P)
        { }

        /// <summary>
        /// Hides the base property with a typed view; the getter casts, so if the base holds
        /// anything other than an OAG the read throws InvalidCastException.
        /// </summary>
        public new OAG PKGT
        {
            get
            {
                return (OAG)base.PKGT;

            }
            set
            {
                base.PKGT = value;
            }
        }

        [ExpandablePropertyAttribute("Virtual Cylindrical Gear Set")]
        public RPG BPGT { get { return PKGT.BPGT; } }


        [SFL("Rating Standard Name")]
        public override string TDV { get { return "Klingelnberg KN3030"; } }


        /// <summary>
        /// Typed pinion-side rating; like PKGT, the getter casts the base value to KAG and throws
        /// if it is another type.
        /// </summary>
        public new KAG ZKGT
        {
            get
            {
                return (KAG)base.ZKGT;
            }
            set
            {
                base.ZKGT = value;
            }
        }
        /// <summary>
        /// Typed wheel-side rating, cast the same way as ZKGT.
        /// </summary>
        public new KAG SKGT
        {
            get
            {
                return (KAG)base.SKGT;
            }
            set
            {
                base.SKGT = value;
            }
        }
        /// <summary>
        /// Returns the mating gear of P; the pinion is checked first, so if both slots hold the
        /// same object the wheel is returned, and a gear in neither slot throws
        /// InvalidOperationException.
        /// </summary>
        public KAG OTGT(KAG P)
        {
            if (this.ZKGT == P) { return this.SKGT; }
            if (this.SKGT == P) { return this.ZKGT; }
            throw new InvalidOperationException("Cannot find the other gear, specified gear does not exist in mesh");
        }



        /// <summary>
        /// Factory for the per-gear rating; P must be a NAG or the cast throws, and the new KAG
        /// receives this mesh as its owner.
        /// </summary>
        protected override JFG HDV(QXG P)
        {
            return new KAG((NAG)P, this);
        }




        #region Standard procedures

        #region Application Factor

        [SFL("Application Factor", "K<sub>A</sub>", MeasurementType.Factor)] 
        public double VXTT { get { return PKGT.VXTT; } }



        #endregion

        #region Load Distribution Factor (Scuffing)

        /// <summary>
        /// Picks a constant from the finishing method; only Lapped depends on BB, and any method
        /// not listed leaves FC at 0.
        /// </summary>
        public double ZPGT
        {
            get
            {
                double FC = 0;

                // BB is computed by XBP.EM from both gears' QEL and is used only in the Lapped
                // band lookup below.
                double BB = XBP.EM(this.ZKGT.QEL, this.SKGT.QEL);
                switch (PKGT.XVGT)
                {
                    // Bands are half-open on the upper bound: BB = 0.3 fails the 0.28 test but
                    // passes the 0.56 test, so FC = 27.02; anything from 1.60 up gives 146.08.
                    case KlingelnbergFinishingMethods.Lapped:
                        if (BB < 0.05)
                        {
                            FC = 9.5;

                        }
                        else
                        {
                            if (BB < 0.28)
                            {
                                FC = 15.34;
                            }
                            else
                            {
                                if (BB < 0.56)
                                {
                                    FC = 27.02;
                                }
                                else
                                {
                                    if (BB < 1.00)
                                    {
                                        FC = 58.43;
                                    }
                                    else
                                    {
                                        if (BB < 1.60)
                                        {
                                            FC = 106.64;
                                        }
                                        else
                                        {
                                            FC = 146.08;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Soft cut uses the same value as the Lapped band from 0.05 to 0.28, and HPG
                    // the same as the lowest Lapped band.
                    case KlingelnbergFinishingMethods.SoftCut:
                        FC = 15.34;

                        break;
                    case KlingelnbergFinishingMethods.HPG:
                        FC = 9.5;
                        break;
                }

                return (FC);
            }
        }

        /// <summary> According to KN 3030. The calculation is based on DIN 3990:1987 Method D.</summary> 


        [Description("According to KN 3030. The calculation is based on DIN 3990:1987 Method D.")]
        [SFL("Load Distribution Factor (Longitudinal)", "K<sub>&beta;</sub>", MeasurementType.Factor)] 
        public double SPGT { get { return PKGT.SPGT; } }



        #endregion

        #region Helical Load Factor (Scuffing)

        /// <summary>
        /// A fixed constant; every comparison in TNGT tests this value and not a per-mesh input.
        /// </summary>
        double HNGT { get { return 0.000015; } }

        [SFL("Running-In Allowance", "y<sub>&alpha;</sub>", MeasurementType.Length)] 
        public double TNGT
        {
            // Only the pinion's material class selects the branch; the wheel's class is not
            // consulted, and an unlisted class throws the exception built by JMV.EG.
            get
            {
                double TNGT = 0;
                switch (this.ZKGT.SDV.GCMT)
                {
                    case KlingelnbergConicalGearMaterialClasses.CaseHardenedSteel:
                        // IUV is the wheel's tangential speed; below 5 and above 10 go to the
                        // outer branches, and 5 to 10 inclusive falls to the middle one.
                        if (this.IUV < 5)
                        {
                            // Worked example: with HNGT = 0.000015 and a KPGT of 1200, 160 ×
                            // 0.000015 / 1200 = 2e-6; a KPGT of 0 would divide by zero.
                            TNGT = 160 * this.HNGT / this.KPGT;
                        }
                        else
                        {
                            if (this.IUV > 10)
                            {
                                if (this.HNGT <= 0.000040)
                                {
                                    TNGT = 160 * this.HNGT / this.KPGT;
                                }
                                else
                                {
                                    TNGT = 6400 / this.KPGT;
                                }

                            }
                            else  // Between 5 and 10m/s
                            {
                                if (this.HNGT <= 0.00008)
                                {
                                    TNGT = 160 * this.HNGT / this.KPGT;
                                }
                                else
                                {
                                    TNGT = 12800 / this.KPGT;
                                }
                            }
                        }
                        break;
                    // Nitrided and tempered steel use identical rules that do not depend on KPGT:
                    // with HNGT = 0.000015 the result is 0.075 × 0.000015 = 1.125e-6.
                    case KlingelnbergConicalGearMaterialClasses.NitridedSteel:
                        if (this.HNGT <= 0.000040)
                        {
                            TNGT = 0.075 * this.HNGT;
                        }
                        else
                        {
                            TNGT = 0.000003;
                        }
                        break;
                    case KlingelnbergConicalGearMaterialClasses.TemperedSteel:
                        if (this.HNGT <= 0.000040)
                        {
                            TNGT = 0.075 * this.HNGT;
                        }
                        else
                        {
                            TNGT = 0.000003;
                        }
                        break;

                    default:
                        throw JMV.EG(ZKGT.SDV.GCMT);

                }
                return TNGT;
            }

        }


        [SFL("Helical Load Distribution Factor (Scuffing)", "K<sub>&epsilon;</sub>", MeasurementType.Factor)] 
        public double GNGT
        {
            get
            {
                double factor;
                // For KVGT of 2 or less the factor is 1. Between 2 and 3.5, for example KVGT = 3,
                // it is 1 + 0.2 * sqrt(1 * 2) ≈ 1.283. At 3.5 and above the factor is limited to
                // 1.3.
                if (this.PKGT.KVGT <= 2)
                {
                    factor = 1;
                }
                else
                {
                    if (this.PKGT.KVGT > 2 && this.PKGT.KVGT < 3.5)
                    {
                        // The curve meets both neighbouring branches: at KVGT = 2 the root is 0,
                        // giving 1, and at 3.5 it is sqrt(1.5 × 1.5) = 1.5, giving 1.3, so the
                        // factor has no jump at either boundary.
                        factor = 1 + 0.2 * Math.Sqrt((this.PKGT.KVGT - 2) * (5 - this.PKGT.KVGT));
                    } else 
                    {
                        factor = 1.3;
                    }
                }
                return factor;
            }
        }

        #endregion

        #region Single Meshing Factor

        [SFL("Single Meshing Factor Pinion", "Z<sub>B</sub>", MeasurementType.Factor)] 
        public double DNGT { get { return ZKGT.RPGT; } }

        [SFL("Single Meshing Factor Wheel", "Z<sub>D</sub>", MeasurementType.Factor)] 
        public double UNGT { get { return SKGT.RPGT; } }

        #endregion

        #region Zone Factor, ZH

        [SFL("Zone Factor", "Z<sub>H</sub>", MeasurementType.Factor)] 
        public double MNGT { get { double MNGT;

                    // Angles are passed directly to Math.Cos and Math.Sin, so CVGT and DVGT must
                    // already be in radians; a DVGT that makes sin(2·DVGT) zero divides by zero.
                    MNGT = 2 * Math.Sqrt(Math.Cos(this.PKGT.CVGT) / Math.Sin(2 * this.PKGT.DVGT));
                    return MNGT;
            } }

        #endregion

        [SFL("Elasticity Factor", "Z<sub>E</sub>", MeasurementType.Factor)] 
        public double ENGT { get { double ENGT = Math.Sqrt(1 / (Math.PI * (((1 - (ZKGT.SDV.DWHT * ZKGT.SDV.DWHT)) / ZKGT.SDV.ELO) + ((1 - (SKGT.SDV.DWHT * SKGT.SDV.DWHT)) / SKGT.SDV.ELO))));
                    return ENGT;
            } }

            
        #region Contact Ratio Factor, Zeps 

        [SFL("Contact Ratio Factor (Pitting)", "Z<sub>&epsilon;</sub>", MeasurementType.Factor)] 
        public double JNGT { get 
        {
            double J;
            // At RVGT = 1 both branches give sqrt(1/JVGT), so the switch is continuous; example
            // with JVGT = 1.5 and RVGT = 0.5: (2.5/3)·0.5 + 0.5/1.5 = 0.75, and the square root is
            // about 0.866.
            if (PKGT.RVGT >= 1)
            {
                J = Math.Sqrt(1 / PKGT.JVGT);
            }
            else
            {
                J = Math.Sqrt(((4D - PKGT.JVGT) / 3D) * (1D - PKGT.RVGT) + (PKGT.RVGT / PKGT.JVGT));
            }
            return J; 
         } }

        #endregion

        #region Helix factor, Zb

        [SFL("Helix Angle Factor (Pitting)", "Z<sub>&beta;</sub>", MeasurementType.Factor)] 
        public double QNGT { get { double QNGT = Math.Sqrt(Math.Cos(PKGT.YAGT.KDL));   
            return QNGT; 
        } }


        #endregion

        [SFL("Bevel Gear Factor (Pitting)", "Z<sub>K</sub>", MeasurementType.Factor)] 
        public double RNGT { get { return 0.85; } }

        


        #region Include Lubrication Speed and Roughness Factor, Zlzvzr For Pitting

        /// <summary> According to KN 3030. The calculation is based on DIN 3990:1987 Method C.</summary> 


        [Description("According to KN 3030. The calculation is based on DIN 3990:1987 Method C.")]
        [SFL("Lubrication, Speed & Roughness Factor Product", "Z<sub>L</sub>Z<sub>V</sub>Z<sub>R</sub>", MeasurementType.Factor)] 
        public double KNGT
        {
            get
            {
                double KNGT = 0;
                // Depends only on the finishing method; soft cut gives the lowest product and HPG
                // gives 1, and any other method throws.
                switch (this.PKGT.XVGT)
                {
                    case KlingelnbergFinishingMethods.SoftCut:
                        KNGT = 0.85;
                        break;
                    case KlingelnbergFinishingMethods.Lapped:
                        KNGT = 0.92;
                        break;
                    case KlingelnbergFinishingMethods.HPG:
                        KNGT = 1.0;
                        break;
                    default:
                        throw JMV.EG(this.PKGT.XVGT);

                }
                return KNGT;


            }
        }


        #endregion

        #region Bevel Gear Bending

        [SFL("Contact Stress Limit", "&sigma;<sub>HG</sub>", MeasurementType.Pressure)] 
        public double CNGT { get { double CNGT;
                    // The permissible contact stress, which is the numerator of XNGT; it scales
                    // the weaker gear's stress number by the lubrication and size factors.
                    CNGT = this.KPGT * this.KNGT * this.FNGT;
                    return CNGT;
            } }

        [SFL("Allowable Contact Stress Number", "&sigma;<sub>Hlim</sub>", MeasurementType.Pressure)] 
        public double KPGT { get { return Math.Min(this.ZKGT.KPGT, this.SKGT.KPGT); } }

        #region Size Factor

        [SFL("Size Factor", "Z<sub>X</sub>", MeasurementType.Factor)] 
        public double FNGT { get 
        {
                    double FNGT = 0;
                    double dbm = PKGT.UBO;

                    switch (this.ZKGT.SDV.GCMT)
                    {
                        case KlingelnbergConicalGearMaterialClasses.CaseHardenedSteel:
                            // The ramp meets its end values: at 0.01 it gives 1.05 − 0.05 = 1.0,
                            // at 0.03 it gives 0.9, and for example dbm = 0.02 gives 0.95.
                            if (dbm <= 0.01)
                            {
                                FNGT = 1.0;
                            }
                            else
                            {
                                if (dbm >= 0.03)
                                {
                                    FNGT = 0.9;
                                }
                                else
                                {
                                    FNGT = 1.05 - (5 * dbm);
                                }
                            }
                            break;
                        case KlingelnbergConicalGearMaterialClasses.NitridedSteel:
                            // At 0.0073 the ramp gives 1.08 − 0.0803 ≈ 1.0 and at 0.03 it gives
                            // 0.75, so the nitrided curve is continuous up to rounding.
                            if (dbm <= 0.0073)
                            {
                                FNGT = 1.0;
                            }
                            else
                            {
                                if (dbm >= 0.03)
                                {
                                    FNGT = 0.75;
                                }
                                else
                                {
                                    FNGT = 1.08 - (11 * dbm);
                                }
                            }
                            break;
                        case KlingelnbergConicalGearMaterialClasses.TemperedSteel:
                            FNGT = 1.0;
                            break;
                        default:
                            throw JMV.EG(this.ZKGT.SDV.GCMT);


                    }

                    return FNGT;
            } }

        #endregion

        #endregion

        #region  Normal Working Safety Factors

        [SFL("Contact Stress Safety Factor", "S<sub>H</sub>", MeasurementType.SafetyFactor)] 
        public double XNGT { get { double XNGT;
                    // The limit is divided by the operating stress, so a value above 1 means the
                    // contact stress lies under the limit; a ZNGT of 0 would give infinity.
                    XNGT = (this.CNGT / this.ZNGT);
                    return XNGT;
            } }   


        #endregion


        #endregion

        #region Stress Correction Factor, Yst

        [SFL("Stress Correction Factor", "Y<sub>ST</sub>", MeasurementType.Factor)] 
        public double ANGT { get { return 2.0;
        } }

        #endregion

        #region "Contact Ratio Factor, Yeps FOR BENDING"

        [SFL("Contact Ratio Factor (Bending)", "Y<sub>&epsilon;</sub>", MeasurementType.Factor)] 
        public double INGT { get { double INGT = Math.Min(PKGT.QVGT, 2);
                    double JCD = 0.25 + (0.75 / INGT);
                    return JCD;
            } }

        #endregion

        #region Helix Factor  Yb  Bending

        [SFL("Helix Angle Factor (Bending)", "Y<sub>&beta;</sub>", MeasurementType.Factor)] 
        public double PNGT { get { 
                // Both terms are capped, RV at 1 and BY at 0.25, so the factor stays between 0.75
                // and 1; for example, a 15° angle with RV = 1 gives BY = 0.125 and 0.875.
                double RV = Math.Min(PKGT.RVGT, 1);

                // KDL is divided by 120° converted to radians, so it must be in radians for this
                // ratio to be correct.
                double BY = Math.Min(((PKGT.YAGT.KDL / UnitConversions.ToRadians(120))), 0.25);
                double YB = 1 - RV * BY;
                return YB;
            } }




        #endregion

        #region Bevelmesh Factors

        #region Sum of Bending Stress Correction Bevel Gear Factor, Ykrr

        [SFL("Bevel Gear Factor (Bending)", "Y<sub>K</sub>", MeasurementType.Factor)] 
        public double NNGT {
            
            // A fixed bevel factor of 1 for bending.
            get { return 1.0; } }

        #endregion

        #region Empirical Alternative Load Factor, YA


        [SFL("Alternating Load Factor", "Y<sub>A</sub>", MeasurementType.Factor)] 
        public double ONGT { get { return 1.0; } }

        #endregion

        #region Lubrication Factor

        /// <summary> Takes into account the different rates of heat transfer    </summary> 


        [Description("Takes into account the different rates of heat transfer")]
        [SFL("Lubrication Factor", "X<sub>S</sub>", MeasurementType.Factor)] 
        public double VNGT
        {
            get
            {
                // Oil and spray cooling share the value 1, splash raises it to 1.2, and any other
                // delivery method throws; the result scales the oil-plus-mass term in TOGT.
                switch (this.PKGT.YUB.OXDG)
                {
                    case LubricantDelivery.Oil:
                    case LubricantDelivery.SprayCooling:
                        return 1;
                    case LubricantDelivery.Splash:
                        return 1.2;
                    default:
                        throw JMV.EG(this.PKGT.YUB.OXDG);
                }
            }
        }

        #endregion

        #region Meshing Factor

        /// <summary> Takes into account the meshing shock at the tooth tip of the driven gear    </summary> 


        [Description("Takes into account the meshing shock at the tooth tip of the driven gear")]
        [SFL("Meshing Factor", "X<sub>Q</sub>", MeasurementType.Factor)] 
        public double LNGT
        {
            get
            {
                // The ratio is inverted when the pinion's ZIGT flag is set, so the comparison
                // below uses the orientation selected by that flag.
                double ratio = this.ZKGT.IKGT.ZOGT / this.SKGT.IKGT.ZOGT;
                if (this.ZKGT.IKGT.ZIGT) { ratio = 1 / ratio; }
                // The middle ramp meets both ends: at 1.5 it gives 1.4 − 0.4 = 1.0, at 3 it gives
                // 0.6, and for example a ratio of 2 gives about 0.867.
                if (ratio <= 1.5)
                {
                    return 1.0;
                }
                if (ratio >= 3)
                {
                    return 0.60;
                }
                else { return 1.4 - (0.4 / 1.5 * ratio); }
            }
        }

        #endregion

        #region Tip Relief Factor, Rxvca               Yrrv == Xca

        /// <summary> Takes into account the reduction in scuffing load in the region of the high sliding speed at the tooth tip as a result of a reduction in meshing shock    </summary> 


        [Description("Takes into account the reduction in scuffing load in the region of the high sliding speed at the tooth tip as a result of a reduction in meshing shock")]
        [SFL("Tip Relief Factor", "X<sub>Ca</sub>", MeasurementType.Factor)] 
        public double YRV
        {
            get
            {
                // Two candidates are formed and the smaller one is used; UVIH divides the load
                // from the application factor and the rated force by UVGT·cos(DVGT)·LUV, so a zero
                // in any of these gives infinity.
                double AVQH = 6 * PKGT.AVGT * 1000;
                double UVIH = VXTT * QPGT / (PKGT.UVGT * Math.Cos(PKGT.DVGT) * LUV);
                // The larger of the two gears' ZOGT is raised to the fourth power, so the term
                // grows quickly with that value and the factor is never below 1 for non-negative
                // inputs.
                double YRV = 1 + (0.0155 * Math.Pow(Math.Max(this.ZKGT.IKGT.ZOGT, this.SKGT.IKGT.ZOGT), 4) * Math.Min(AVQH, UVIH));
                return YRV;
            }
        }


        #endregion

        #region Sump Temperature, THOilRef

        [SFL("Sump Temperature", "&theta;<sub>oil</sub>", MeasurementType.TEMPERATURE)] 
        public double EQV { get { if (this.ZKGT.IKGT.EQV != this.SKGT.IKGT.EQV) { throw new System.Exception("these should be the same"); } return this.ZKGT.IKGT.EQV; } }

        [SFL("Dynamic Viscosity at Sump Temperature", MeasurementType.DynamicViscosity)] 
        public double WNGT { get 
        {
            // Evaluates the lubricant's viscosity function at the shared sump temperature from
            // EQV, so it throws in the same cases as EQV.
            return PKGT.YUB.UFDG(EQV);
        } }

        /// <summary> Takes into account the influence of the surface condition on the friction value, using the mean arithmetic flank roughness    </summary> 


        [Description("Takes into account the influence of the surface condition on the friction value, using the mean arithmetic flank roughness")]
        [SFL("Roughness Factor", "X<sub>R</sub>", MeasurementType.Factor)] 
        public double OKV
        {
            get
            {
                // Adds both gears' WPGT and divides by 4, then in the next step scales by 1000 and
                // divides by the pinion's POGT before taking the fourth root; a POGT of 0 divides
                // by zero.
                double EBO = (this.ZKGT.WPGT + this.SKGT.WPGT) / 4;
                double ZBO = 3.8 * Math.Pow(EBO * 1000 / this.ZKGT.IKGT.POGT, 0.25);
                return ZBO;
            }
        }

        #endregion

        #region Relative Oil Temperature, ThilT

        /// <summary> This is the value of the pinion torque in the FZG test A/8,3/90 in accordance with DIN 51354,part 2,in which scuffing occurs for the sort of oil under investigation    </summary> 


        [Description("This is the value of the pinion torque in the FZG test A/8, 3/90 in accordance with DIN 51354, part 2, in which scuffing occurs for the sort of oil under investigation")]
        [SFL("Pinion Torque Of Test Gear", "T<sub>1T</sub>", MeasurementType.Torque)] 
        public double YNGT
        {
            get
            {
                // JCDG selects the test torque for stages 1 to 11 (DIN 51354-2). Stage 12, the last,
                // and any other value fall through to 534.5.
                switch (PKGT.YUB.JCDG)
                { case 1: return 3.3;
                    case 2: return 13.7;
                    case 3: return 35.3;
                    case 4: return 60.8;
                    case 5: return 94.1;
                    case 6: return 135.3;
                    case 7: return 183.4;
                    case 8: return 239.3;
                    case 9: return 302;
                    case 10: return 372.6;
                    case 11: return 450.1;
                    default: return 534.5; }


            }
        }

        /// <summary> Takes into account the difference between the actual gears and the test gears in respect of material and heat treatment    </summary> 


        [Description("Takes into account the difference between the actual gears and the test gears in respect of material and heat treatment")]
        [SFL("Material Factor", "X<sub>WrelT</sub>", MeasurementType.Factor)] 
        public double BNGT
        {
            get
            {
                // The value 1.5 is used only when both gears are nitrided; every other pairing
                // gives 1.
                if (this.ZKGT.SDV.GCMT == KlingelnbergConicalGearMaterialClasses.NitridedSteel && this.SKGT.SDV.GCMT == KlingelnbergConicalGearMaterialClasses.NitridedSteel)
                {
                    return 1.5;
                }
                else
                {
                    return 1;
                }
            }
        }

        #endregion

        #region Rated Tangential Force for Scuffing Test

        /// <summary> For hypoid gears the rated tangential force for the wheel is used as specified in KN 3030 section 10)    </summary> 


        [Description("For hypoid gears the rated tangential force for the wheel is used as specified in KN 3030 section 10")]
        [SFL("Rated Tangential Force", "F<sub>mt</sub>", MeasurementType.Torque)] 
        public double QPGT { get { return this.SKGT.QPGT; } }

        #endregion

        #region Tangential Speed

        /// <summary> For hypoid gears the tangential speed for the wheel is used as specified in KN 3030 section 10    </summary> 


        [Description("For hypoid gears the tangential speed for the wheel is used as specified in KN 3030 section 10")]
        [SFL("Tangential Speed", "V<sub>mt</sub>", MeasurementType.Velocity)] 
        public double IUV { get { return this.SKGT.IUV; } }

        #endregion

        #region Specific Line Load

        [SFL("Specific Line Load", "W<sub>bt</sub>", MeasurementType.ForcePerLength)] 
        public double LRV { get { return (this.QPGT / PKGT.UVGT) * this.VXTT * this.PUV * this.SPGT * this.NUV; } }

        #endregion

        #region Limiting Stress
        /// <summary>
        /// Since CNGT = KPGT·KNGT·FNGT, this reduces to ZNGT / (KNGT·FNGT), so the stress number
        /// itself cancels out.
        /// </summary>
        public double QMV { get 
        {
                double QMV;
                QMV = ZNGT * KPGT / CNGT;
                return QMV;

            } }

        #endregion

        #region Operating Contact Stress

        [SFL("Contact Stress", "&sigma;<sub>H</sub>", MeasurementType.Pressure)] 
        public double ZNGT
        {
            get
            {
                double SHg;
                // The factor product multiplies the square root of the load factors and the square
                // root of the force per POGT·UVGT, scaled by (EVGT + 1)/EVGT; an EVGT of 0 divides
                // by zero.
                SHg = this.DNGT * this.UNGT * this.MNGT * this.ENGT * this.JNGT * this.QNGT * this.RNGT *
                   Math.Sqrt((this.VXTT * this.PUV * this.SPGT * this.NUV)) *
                   Math.Sqrt((this.QPGT / (this.ZKGT.IKGT.POGT * PKGT.UVGT)) * ((PKGT.EVGT + 1) / PKGT.EVGT));

                return SHg;
            } }
        #endregion

        #region C1

        /// <summary> This value is given by Klingelnberg in KN 3030 and was in accordance with test results    </summary> 


        [Description("This value is given by Klingelnberg in KN 3030 and was in accordance with test results")]
        [SFL("Relating Factor for the Mass Temperature", "C<sub>1</sub>", MeasurementType.Factor)] 
        public double SNGT { get { return 0.7; } }
        #endregion

        #region THoilInl
        [SFL("Operating Oil Temperature", "&Theta;<sub>oil</sub>", MeasurementType.TEMPERATURE)] 
        public double HOGT { get { return PKGT.FVGT; } }

        #endregion

        #region Actual Integral Temperature, ThiI

        [SFL("Actual Integral Temperature", "&Theta;<sub>int</sub>", MeasurementType.TEMPERATURE)] 
        public double TOGT { get { double TOGT;
                    // The oil temperature plus 0.7·ZUV is scaled by the lubrication factor before
                    // the SUV·ZUV term is added, so splash delivery raises only the first part.
                    TOGT = (PKGT.FVGT + (SNGT * ZUV)) * VNGT + (this.SUV * ZUV);
                    return TOGT; 
            } }

        #endregion

        #region GhiB

        [SFL("Allowable Scuffing Temperature", "&Theta;<sub>S int</sub>", MeasurementType.TEMPERATURE)] 
        public double GOGT
        {
            get
            {
                double GOGT;
                // Grows linearly with the test torque YNGT, adds a material-weighted term scaled
                // by SUV, and applies the power 0.02 of 100 divided by the lubricant's CCDG; a
                // CCDG of 0 divides by zero.
                GOGT = ((0.23 * YNGT) + 80) + (this.SUV * BNGT * 0.2 * YNGT * Math.Pow(100 / this.PKGT.YUB.CCDG, 0.02));
                return GOGT;

            }
        }
        #endregion

        #region Saveh?

        [SFL("Safety Factor for Scuffing", "S<sub>S</sub>", MeasurementType.SafetyFactor)] 
        public double DOGT { get { double DOGT;
                    // The allowable temperature divided by the actual one, so a value above 1
                    // means the integral temperature lies under the allowable.
                    DOGT = (GOGT / TOGT);
                    return DOGT; 
            } }

        #endregion
    }
    #endregion
}
