/*
 * Rates one flank of a Klingelnberg cyclo-palloid conical gear for root bending, and passes
 * contact values through from elsewhere. Geometry and roughness come from IKGT (an NAG), material
 * limits from SDV, and shared load and life factors from FUV (a CAG). Bending stress flows OPGT →
 * VPGT → LPGT/RMV, and the failure-mode overrides select stresses, limits and safety factors from
 * these. The class has no fields: every property is recomputed on each read, so results follow
 * whatever IKGT, FUV and PKGT hold at that moment.
 */
using System;
using System.Linq;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Gears.Materials;
using CALLEMEX.Materials;
using System.ComponentModel;
using System.Xml.Serialization;


namespace CALLEMEX
{
    #region 5. Klingelnberg Cyclo-Palloid Conical Gear Single Flank Rating

    /// <summary>
    /// 5. Klingelnberg Cyclo-Palloid Conical Gear Single Flank Rating
    /// </summary>
    [Description("Klingelnberg Cyclo-Palloid Conical Gear Single Flank Rating")]
    public class KAG : JFG
    {
        /// <summary>
        /// Both arguments go straight to the base; the typed properties below assume the base keeps
        /// them as NAG and CAG.
        /// </summary>
        public KAG(NAG P, CAG TT) : base(P, TT)
        { }

        public double NKGT => Power;

        /// <summary>
        /// 转换为KN型准齿条行参数基类
        /// </summary>
        ///  
        new public NAG IKGT
        {
            // The hard cast throws InvalidCastException if the base property was set to some other
            // subtype, so assign only NAG instances.
            get { return (NAG)base.IKGT; }
            set { base.IKGT = value; }
        }

        new public CAG FUV
        {
            get { return (CAG)base.FUV; }
            set { base.FUV = value; }
        }

        new public OAG PKGT
        {
            get { return (OAG)base.PKGT; }
            set { base.PKGT = value; }
        }

        /// <summary>
        /// Returns the KAG that FUV.OTGT gives for this instance; RPGT reads that gear's IKGT
        /// values, so FUV must be able to resolve it before RPGT is read.
        /// </summary>
        public KAG EPGT
        {
            get
            {
                return FUV.OTGT(this);
            }
        }

        public BSG SDV
        {
            get { return IKGT.SDV; }
        }

        /// <summary>
        /// Exposes the material object SDV through the base type TTD, so base-class code sees the
        /// same material as this class.
        /// </summary>
        public override TTD ZGV
        {
            get { return SDV; }
        }


        /// <summary>
        /// 1.3 Mean Pitch Diameter
        /// </summary>
        /// 
        [SFL("Mean Pitch Diameter", "d<sub>m</sub>", MeasurementType.Length, new UVL[] { })]
        public double QEL
        {
            get { return IKGT.QEL; }
        }

        /// <summary>
        /// 1.0 Rated Torque [Nm]
        /// </summary>
        /// 
        [SFL("Rated Torque", "T", MeasurementType.Torque, new UVL[] { })]
        public double JPGT
        {
            get { return TZO; }
        }


        /// <summary>
        /// 1.5 Tangential Speed
        /// </summary>
        ///   
        [SFL("Tangential Speed", "V<sub>mt</sub>", MeasurementType.Velocity, new UVL[] { })]
        virtual public double IUV
        {
            get
            {
                // Half the mean pitch diameter times TTO, for example QEL = 0.1 and TTO = 100 give
                // 5.
                double i = QEL * TTO / 2.0;

                return i;
            }

        }

        /// <summary>
        /// 1.4 Rated Tangential Force
        /// </summary>
        /// 
        [SFL("Rated Tangential Force", "F<sub>mt</sub>", MeasurementType.Torque, new UVL[] { })]
        public double QPGT
        {
            get
            {
                // Force is torque over half the diameter, for example TZO = 500 and QEL = 0.2 give
                // 5000; a zero QEL yields infinity or NaN rather than an exception.
                double Ftm = 2 * this.TZO / this.QEL;
                return Ftm;
            }
        }


        public double RPGT
        {
            get
            {
                // The factor stays at 1 unless both conditions below hold.
                double x1 = 0;
                if (this.PKGT.RVGT < 1 && this.IKGT.LOGT <= 20)
                {
                    double u1 = this.IKGT.OOGT / this.IKGT.NOGT;
                    double u2 = this.EPGT.IKGT.OOGT / this.EPGT.IKGT.NOGT;
                    // u1 and u2 are the OOGT/NOGT ratios of this gear and of EPGT. Each is passed
                    // through XBP.FM and reduced by multiples of 2π over SYO before the product
                    // goes into the square root; a negative product gives NaN.
                    x1 = Math.Tan(PKGT.DVGT) / Math.Sqrt((XBP.FM(u1, 1) - 2.0 * Math.PI / IKGT.SYO) * (XBP.FM(u2, 1) - (PKGT.JVGT - 1.0) * (2.0 * Math.PI / EPGT.IKGT.SYO)));
                    // The result is clamped to at least 1, but NaN compares false here and is
                    // returned unchanged.
                    if (x1 < 1)
                        x1 = 1;
                }
                else
                    x1 = 1;

                return x1;
            }
        }


        /// <summary>
        /// 4. Klingelnberg Single Flank Tooth Contact Strength
        ///4.1 Allowable Contact Stress Number
        ///   Retrieved from Material Library
        /// </summary>
        /// 
        [SFL("Allowable Contact Stress Number", "&sigma;<sub>Hlim</sub>", MeasurementType.Pressure, new UVL[] { })]
        //N/mm2
        public double KPGT
        {
            get
            {
                double o = SDV.NBO;
                return o;
            }

        }

        /// <summary>
        /// 5. Klingelnberg Single Flank Tooth Root Bending Strength
        /// Allowable Bending Stress Number
        ///   Retrieved from Material Library
        /// </summary>
        /// 
        [SFL("Allowable Bending Stress Number", "&sigma;<sub>Flim</sub>", MeasurementType.Pressure, new UVL[] { })]
        //N/mm2
        public double CPGT
        {
            get
            {
                double o = SDV.BBO;
                return o;
            }

        }


        /// <summary>
        /// 5.I.a Relative Sensitivity Factor
        /// </summary>
        /// 
        [SFL("Relative Sensitivity Factor", "Y<sub>&delta;relT</sub>", MeasurementType.UNo, new UVL[] { })]
        [Description("Relative Sensitivity Factor For Endurance Limit. According to KN 3030. The calculation is based on DIN 3990:1987 Method B1.")]
        public double FPGT
        {
            get { double Ydrelt = IKGT.FPGT; return Ydrelt; }
        }


        /// <summary>
        /// 5.I.b Relative Surface Factor
        /// </summary>
        /// 
        [Description("According to KN 3030. The calculation is based on DIN 3990:1987 Method B1.")]
        [SFL("Relative Surface Factor", "Y<sub>RrelT</sub>", MeasurementType.UNo, new UVL[] { })]
        public double XPGT
        {
            get
            {
                // Only the three steel classes handled below are rated; any other material class
                // throws through JMV.EG.
                switch (SDV.GCMT)
                {
                    case KlingelnbergConicalGearMaterialClasses.TemperedSteel:
                    case KlingelnbergConicalGearMaterialClasses.CaseHardenedSteel:
                        // Above 4e-5 the factor is constant; below it a power curve is used. At
                        // the threshold 1e6·4e-5 + 1 = 41 and 41^0.1 ≈ 1.450, giving 1.674 − 0.767
                        // ≈ 0.91, so the two branches meet. At zero roughness the factor is 1.145.
                        if (IKGT.IPGT > 4e-5)
                            return 0.91;
                        else
                            return 1.674 - 0.529 * Math.Pow(1e6 * IKGT.IPGT + 1, 0.1);
                    case KlingelnbergConicalGearMaterialClasses.NitridedSteel:
                        if (IKGT.IPGT > 4e-5)
                            return 0.98;
                        else
                            return 4.299 - 3.259 * Math.Pow(1e6 * IKGT.IPGT + 1, 0.005);
                    default:
                        throw JMV.EG<KlingelnbergConicalGearMaterialClasses>(SDV.GCMT);
                }

            }
        }

        /// <summary>
        /// 5.I.c Size Factor Y<sub>X</sub>
        /// </summary>
        /// 
        [SFL("Size Factor", "Y<sub>X</sub>", MeasurementType.UNo, new UVL[] { })]
        public double APGT
        {
            get
            {

                switch (SDV.GCMT)
                {
                    case KlingelnbergConicalGearMaterialClasses.TemperedSteel:
                        // A piecewise-linear ramp from 1 down to 0.85 that is continuous at both
                        // ends: 1.03 − 6·0.005 = 1 and 1.03 − 6·0.03 = 0.85. UBO = 0.01 gives
                        // 0.97.
                        if (PKGT.UBO < 0.005)
                            return 1;
                        else if (PKGT.UBO > 0.03)
                            return 0.85;
                        else
                            return 1.03 - 6 * PKGT.UBO;
                    case KlingelnbergConicalGearMaterialClasses.CaseHardenedSteel:
                    case KlingelnbergConicalGearMaterialClasses.NitridedSteel:
                        // The steeper ramp ends at 0.8: 1.05 − 10·0.005 = 1 and 1.05 − 10·0.025 =
                        // 0.8. UBO = 0.01 gives 0.95.
                        if (PKGT.UBO < 0.005)
                            return 1;
                        else if (PKGT.UBO > 0.025)
                            return 0.8;
                        else
                            return 1.05 - 10 * PKGT.UBO;
                    default:
                        throw JMV.EG<KlingelnbergConicalGearMaterialClasses>(SDV.GCMT);
                }

            }
        }

        /// <summary>
        /// 6.2 Flank Roughness
        /// </summary>
        /// 
        [SFL("Flank Roughness", "R<sub>z</sub>", MeasurementType.Micrometer, new UVL[] { })]
        public double IPGT
        {
            get
            {
                double u = IKGT.IPGT;
                return u;
            }
        }

        /// <summary>
        /// 5.II Tooth Form Factor Y<sub>FaT</sub> ZH
        /// </summary>
        /// 
        [SFL("Tooth Form Factor", "Y<sub>Fa</sub>", MeasurementType.UNo, new UVL[] { })]
        public double PPGT
        {
            get
            {
                double u = IKGT.PPGT;
                return u;
            }
        }

        /// <summary>
        /// 5.III Stress Correction Factor Y<sub>SaT</sub> ZB
        /// </summary>
        /// 
        [SFL("Stress Correction Factor", "Y<sub>Sa</sub>", MeasurementType.UNo, new UVL[] { })]
        public double NPGT
        {
            get
            {
                double v = IKGT.NPGT;
                return v;
            }
        }

        ///<summary>
        ///5.V Root Bending Stress
        ///</summary>
        ///
        [SFL("Bending Stress", "&sigma;<sub>F</sub>", MeasurementType.Pressure, new UVL[] { })]
        public double OPGT
        {
            get
            {
                // A gathers this gear's form and stress-correction factors with three FUV factors,
                // and B gathers four more FUV factors.
                double A = this.PPGT * this.NPGT * FUV.INGT * FUV.PNGT * FUV.NNGT;
                double B = FUV.VXTT * FUV.PUV * FUV.SPGT * FUV.NUV;
                // The force is FUV.QPGT, not this gear's own QPGT, divided by the PKGT.UVGT·UBO
                // section; a zero in either makes the stress infinite or NaN.
                double v = FUV.QPGT / (PKGT.UVGT * PKGT.UBO) * A * B;
                return v;
            }
        }

        /// <summary>
        ///5.VI Root Bending Stress Limit
        /// </summary>
        /// 
        [SFL("Bending Stress Limit", "&sigma;<sub>FG</sub>", MeasurementType.Pressure, new UVL[] { })]
        public double VPGT
        {
            get
            {

                // The material bending limit CPGT is scaled by FUV.ANGT and by the sensitivity,
                // surface and size factors, so VPGT inherits the exception APGT and XPGT throw for
                // unsupported materials.
                double x = CPGT * FUV.ANGT * FPGT * XPGT * APGT;

                return x;
            }
        }

        /// <summary>
        ///5.VII Bending Stress Safety Factor
        /// </summary>
        /// 
        [SFL("Bending Stress Safety Factor", "S<sub>F</sub>", MeasurementType.SafetyFactor, new UVL[] { })]
        public double LPGT
        {
            get
            {
                // Safety is the limit times FUV.ONGT over the actual stress; a zero stress gives
                // infinity.
                double b = VPGT * FUV.ONGT / OPGT;

                return b;
            }

        }

        public double RMV
        {
            get
            {
                // The stress rescaled by CPGT/VPGT; SGV divides OPGT by this, which reduces
                // algebraically to VPGT/CPGT.
                double y = OPGT * CPGT / VPGT;
                return y;
            }
        }

        public double WPGT
        {
            // One sixth of the flank roughness read through IPGT.
            get { return IPGT / 6; }
        }


        /// <summary>
        /// Contact-type modes use FUV.ZNGT and bending modes use OPGT, while temperature and
        /// scuffing yield NaN. Any other mode throws NotSupportedException, and WGV relies on this
        /// for its divisor.
        /// </summary>
        public override double LGV(FailureModes P)
        {
            switch (P)
            {
                case FailureModes.Pitting:
                case FailureModes.Contact:
                case FailureModes.FlashTemperature:
                case FailureModes.StaticContact:
                    return FUV.ZNGT;
                case FailureModes.Bending:
                case FailureModes.StaticBending:
                    return OPGT;
                case FailureModes.InstantaneousTemperature:
                case FailureModes.Scuffing:
                    return double.NaN;
                default:
                    throw new NotSupportedException("Klingelnberg Conical gears do not support " + JMV.ZT<FailureModes>(P));
            }
        }

        /// <summary>
        /// Every listed mode returns NaN, so this rating provides no value here; unlisted modes
        /// throw.
        /// </summary>
        public override double ESO(FailureModes P, bool TT = true, double GT = 1)
        {
            switch (P)
            {
                case FailureModes.Pitting:
                case FailureModes.Contact:
                case FailureModes.Bending:
                case FailureModes.FlashTemperature:
                case FailureModes.StaticContact:
                case FailureModes.StaticBending:
                case FailureModes.InstantaneousTemperature:
                case FailureModes.Scuffing:
                    return double.NaN;
                default:
                    throw new NotSupportedException("Klingelnberg Conical gears do not support " + JMV.ZT<FailureModes>(P));
            }
        }

        /// <summary>
        /// Builds the factor that multiplies the material value from SDV.KCMT in WGV and VGV.
        /// Static bending drops FUV.ONGT from the bending product, and temperature modes give NaN.
        /// </summary>
        double LimitFactor(FailureModes P)
        {
            switch (P)
            {
                case FailureModes.Pitting:
                case FailureModes.Contact:
                case FailureModes.FlashTemperature:
                case FailureModes.StaticContact:
                    return FUV.KNGT * FUV.FNGT;
                case FailureModes.Bending:
                    return FUV.ONGT * FUV.ANGT * FPGT * XPGT * APGT;
                case FailureModes.StaticBending:
                    return FUV.ANGT * FPGT * XPGT * APGT;
                case FailureModes.InstantaneousTemperature:
                case FailureModes.Scuffing:
                    return double.NaN;
                default:
                    throw new NotSupportedException("Klingelnberg Conical gears do not support " + JMV.ZT<FailureModes>(P));
            }
        }

        public override double WGV(FailureModes P)
        {
            switch (P)
            {
                case FailureModes.Pitting:
                case FailureModes.Contact:
                case FailureModes.FlashTemperature:
                case FailureModes.StaticContact:
                case FailureModes.Bending:
                case FailureModes.StaticBending:
                    // Limit over stress per mode; if LGV is zero the result is infinity, not an
                    // exception.
                    return SDV.KCMT(P) * LimitFactor(P) / LGV(P);
                case FailureModes.InstantaneousTemperature:
                case FailureModes.Scuffing:
                    // These two modes bypass LimitFactor and take FUV.DOGT directly.
                    return FUV.DOGT;
                default:
                    throw new NotSupportedException("Klingelnberg Conical gears do not support " + JMV.ZT<FailureModes>(P));
            }
        }

        public override double VGV(FailureModes P)
        {
            switch (P)
            {
                case FailureModes.FlashTemperature:
                case FailureModes.StaticContact:
                case FailureModes.StaticBending:
                    // Only these three modes get an unnormalised limit; all others defer to the
                    // base implementation.
                    return SDV.KCMT(P) * LimitFactor(P);
                default:
                    return base.VGV(P);
            }
        }

        /// <summary>
        /// This rating supplies no value for the overridden hooks here or in BGV and returns NaN
        /// for every mode.
        /// </summary>
        protected override double YGV(FailureModes P)
        {
            return double.NaN;
        }

        protected override double BGV(FailureModes P, double TT)
        {
            return double.NaN;
        }

        /// <summary>
        /// 安全系数
        /// </summary>
        public override XIP SGV(FailureModes P)
        {
            double n = double.NaN;
            switch (P)
            {
                case FailureModes.Pitting:
                case FailureModes.Contact:
                    // The contact ratio comes entirely from FUV values, without this gear's own
                    // factors.
                    n = FUV.ZNGT / FUV.QMV;
                    break;
                case FailureModes.Bending:
                    // Since RMV = OPGT·CPGT/VPGT, n equals VPGT/CPGT = FUV.ANGT·FPGT·XPGT·APGT and
                    // does not depend on the stress magnitude; a zero OPGT gives NaN.
                    n = OPGT / RMV;

                    break;
                default:
                    // Modes other than pitting, contact and bending yield null rather than an XIP,
                    // so callers must handle null.
                    return null;
            }
            // The same n is passed as both factor arguments to the material's SGV.
            return SDV.SGV(P, n, n);
        }

    }

    #endregion
}
