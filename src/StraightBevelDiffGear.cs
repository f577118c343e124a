/*
 * Models a straight bevel differential gear inside its set: it derives limited point widths at the
 * large and small ends, two upper limits on the edge radius (interference and cutter blades), and
 * the edge radius used by both flank overloads of OUL. Several results mix this gear's values with
 * those of the gear EPGT gets from the set through QTGT.OTGT(this). The edge radius comes from the
 * rounded smaller limit or from a stored value, depending on DTKT. Both setters store their value
 * before calling LTGT. The spiral angle is fixed at zero, and allowable bending stresses are read
 * from SDV.EXMT.
 */
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml;

namespace CALLEMEX
{
    [System.ComponentModel.Description("Straight Bevel Diff Gear Design")]
    public sealed class StraightBevelDiffGear : YOU
    {
        /// <summary>
        /// Hides the base property with the narrower set type; the cast throws InvalidCastException
        /// if the base QTGT holds another type.
        /// </summary>
        new public StraightBevelDiffGearSet QTGT
        {
            get
            {
                return (StraightBevelDiffGearSet)base.QTGT;
            }
        }
        /// <summary>
        /// Looked up through the set on every access, never cached here.
        /// </summary>
        public StraightBevelDiffGear EPGT
        {
            get
            {
                return QTGT.OTGT(this);
            }
        }

        /// <summary>
        /// Read by KPV only while DTKT is UserSpecified, but kept whatever the type.
        /// </summary>
        [BJV("EdgeRadius")]
        protected double _edgeradius;
        /// <summary>
        /// Defaults to CalculatedMax, so a gear built in code reports XVJT as its edge radius.
        /// </summary>
        [BJV("EdgeRadiusType")]
        private EdgeRadiusType _edgeradiustype = EdgeRadiusType.CalculatedMax;

        public StraightBevelDiffGear(StraightBevelDiffGearSet parent, bool Create)
            : base(parent, Create)
        {
            // A new design takes its initial SDV from EEL.QFV. The XML constructor does
            // not set it here.
            SDV = EEL.QFV;
        }

        public StraightBevelDiffGear(StraightBevelDiffGearSet p, XmlElement temp_Desg)
            : base(p, temp_Desg)
        {
        }

        // The cutter is written in the gear's Cutter element, as the straight bevel gear's (QFU) is.
        public override void NTL(XmlElement element)
        {
            MQL.ZHV(HRV.WT(element, "Cutter"));
            base.NTL(element);
        }

        #region Tooth Thickness

        /// <summary>
        /// The allowance taken off the space width at the root to give the limited point width
        /// (Gleason straight bevel dimension sheet: W<sub>L</sub> = T − 2b tan φ − 0.0015 in).
        /// </summary>
        private double IIM => CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.InchesToMetres(0.0015);

        [SFL("Limited Point Width - Large End", "W<sub>Lo</sub>", MeasurementType.Linear)]
        public double LHKT
        {
            get
            {
                // Uses EPGT's FOCT with this gear's HUL. With FOCT 5 mm, HUL 1 mm and a 20°
                // pressure angle: 5 − 2·1·0.364 = 4.272 mm, then less IIM (0.0381 mm) gives 4.234
                // mm.
                double outer_top_land_top = EPGT.FOCT - 2 * HUL * Math.Tan(QTGT.PressureAngle);
                return outer_top_land_top - IIM;
            }
        }

        [SFL("Limited Point Width - Small End", "W<sub>Li</sub>", MeasurementType.Linear)]
        public double WHKT
        {
            get
            {
                // Scales the same width by (GXCT − CMUT.TQL)/GXCT. With GXCT 50 and TQL 15 the
                // factor is 0.7, so 4.272·0.7 = 2.990 mm, less 0.0381 mm gives 2.952 mm.
                double inner_top_land_top = (QTGT.GXCT - CMUT.TQL) / QTGT.GXCT * (EPGT.FOCT - 2 * HUL * Math.Tan(QTGT.PressureAngle));
                return inner_top_land_top - IIM;
            }
        }

        public double YHKT => WHKT - WDET;

        public double BHKT
        {
            get
            {
                // Half of JEL over cos(GQL), scaled by (GXCT − JRV)/GXCT.
                return .5 * JEL / Math.Cos(GQL) * (QTGT.GXCT - JRV) / QTGT.GXCT;
            }
        }

        public double ZHKT => BHKT + SDL - JRV * Math.Tan(WEL);
        public double SHKT => BHKT - HUL + JRV * Math.Tan(GQL - CRCT);

        public double HTKT
        {
            get
            {
                // EPGT.HTKT is passed to Math.Asin in TTKT, so a ratio outside −1..1 gives NaN
                // there, and a zero ZHKT gives infinity.
                return BHKT / ZHKT * Math.Cos(QTGT.PressureAngle);
            }
        }

        [SFL("Max. Radius - Interference", "&rho;<sub>i</sub>", MeasurementType.Linear)]
        public double TTKT
        {
            get
            {
                // Combines this gear's BHKT and SHKT with EPGT's HTKT and BHKT, so this limit
                // depends on both gears.
                double value = (BHKT - SHKT - Math.Cos(Math.Asin(EPGT.HTKT) + QTGT.PressureAngle) / EPGT.HTKT * EPGT.BHKT * Math.Sin(QTGT.PressureAngle));
                // Math.PI / 4 - NWO / 2 is half the angle between a radial line and the flank at
                // pressure angle NWO.
                value /= (Math.Cos(QTGT.PressureAngle) * Math.Sin(Math.PI / 4 - QTGT.PressureAngle / 2));
                return value;
            }
        }

        [SFL("Max. Radius - Cutter Blades", "&rho;<sub>b</sub>", MeasurementType.Linear)]
        public double GTKT
        {
            get
            {
                // Half of WHKT over tan(45° − φ/2). At 20° that tangent is about 0.700, so WHKT
                // 2.952 mm gives 2.952/1.400 ≈ 2.108 mm.
                double value = WHKT / (2 * Math.Tan(Math.PI / 4 - QTGT.PressureAngle / 2));
                return value;
            }
        }

        [SFL("Maximum Edge Radius", "&rho;<sub>max</sub>", MeasurementType.Linear)]
        public double XVJT
        {
            get
            {
                // The smaller of the two limits, rounded to five decimal places; a NaN limit makes
                // the result NaN.
                return Math.Round(Math.Min(TTKT, GTKT), 5);
            }
        }

        [SFL("Edge Radius From")]
        public EdgeRadiusType DTKT
        {
            get
            {
                return _edgeradiustype;
            }
            set
            {
                _edgeradiustype = value;
                // The field is set first so that LTGT sees the new type.
                LTGT();
            }
        }

        [TJL]
        [SFL("Mean Pitch Spiral Angle", MeasurementType.Angle)]
        public override double KDL => 0;

        public override double EUL(double value)
        {
            return 0;
        }

        [SFL("Outer Chordal Thickness", "t<sub>c</sub> | T<sub>c</sub>", MeasurementType.Linear)]
        [System.ComponentModel.Description("Includes backlash")]
        public double UTKT
        {
            get
            {
                // FOCT less KWP.KT(FOCT)/(6·JEL²) and less CMUT.FICT(NAGT).
                return FOCT - KWP.KT(FOCT) / (6 * JEL * JEL) - CMUT.FICT(NAGT);
            }
        }

        [SFL("Outer Chordal Addendum", "a<sub>c</sub>", MeasurementType.Linear)]
        public double MTKT
        {
            get
            {
                // SDL plus KWP.RT(FOCT)·cos(GQL)/(4·JEL).
                double ampt_fillet = SDL + KWP.RT(FOCT) * Math.Cos(GQL) / (4 * JEL);
                return ampt_fillet;
            }
        }
        public override bool JUL => false;
        #endregion

        public override double OUL(ActiveConicalFlank flank)
        {
            // Both overloads return KPV whatever the flank.
            return KPV;
        }

        public override double OUL(ConicalFlanks flank)
        {
            return KPV;
        }
        #region Fillets

        /// <summary>
        /// If the max is used, then the computed value is used.
        /// Otherwise, the user-specified value is used.
        /// </summary>
        [SFL("Edge Radius", "&rho;", MeasurementType.Linear)]
        public double KPV
        {
            get
            {
                // Any type other than the two handled throws the exception built by JMV.EG.
                switch (_edgeradiustype )
                {
                    case EdgeRadiusType.CalculatedMax:
                        return XVJT;

                    case EdgeRadiusType.UserSpecified:
                        return _edgeradius;
                }
                throw JMV.EG(_edgeradiustype);
            }
            set
            {
                // CalculatedMax rejects writes. UserSpecified forwards to ETKT so LTGT runs. Any
                // other type ignores the value.
                switch (_edgeradiustype)
                {
                    case EdgeRadiusType.CalculatedMax:
                        throw new InvalidOperationException("Shouldn't be allowed to change edge radius. ");

                    case EdgeRadiusType.UserSpecified:
                        ETKT = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the field whatever DTKT is, so a value set while CalculatedMax is kept and used
        /// after switching to UserSpecified.
        /// </summary>
        public double ETKT
        {
            get
            {
                return _edgeradius;
            }
            set
            {
                _edgeradius = value;
                LTGT();
            }
        }

        #endregion

        public override IPU QUL()
        {
            return new VPU(this);
        }

        /// <summary>
        /// Ignores its argument.
        /// </summary>
        public override void RUL(HAL value)
        {
        }

        public double JTKT => 4.661835748792271;

        #region Strengths

        [System.ComponentModel.Description("The allowable static bending stress under performance torque. This is the endurance limit of the gear material. In 'Passenger Car Drive Axle Design' by Selderio, the performance torque is considered to be the maximum sustained loads.")]
        [SFL("Allowable Performance Bending Stress", "S<sub>at</sub>", MeasurementType.Stress)]
        public double QTKT
        {
            get
            {
                // SDV is assigned from EEL.QFV only by the creating constructor; the XML
                // constructor leaves it to the base.
                return SDV.EXMT.KXMT;
            }
        }

        [System.ComponentModel.Description("The allowable static bending stress under peak torque. This is the static limit, i.e. maximum static stress, from the material's SN Curve.")]
        [SFL("Allowable Peak Bending Stress", "S<sub>at</sub>", MeasurementType.Stress)]
        public double RTKT
        {
            get
            {
                return SDV.EXMT.NXMT;
            }
        }

        #endregion Strengths
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                    yield return property;
                // KPV is listed only while it is calculated. KDL and the entries after it are
                // always appended after the base entries.
                if (this.DTKT == EdgeRadiusType.CalculatedMax)
                    yield return () => this.KPV;
                yield return () => this.KDL;
                yield return () => this.MQL;
                yield return () => this.NTET;
                yield return () => this.LTET;
                yield return () => this.YSRT;
                yield return () => this.LYHT;
                yield return () => this.DAMT;
            }
        }
    }
}
