/*
 * Computes the geometry of one gear in a hypoid gear set as a sealed WXU subclass: pitch, mean,
 * inner, tip and root diameters, face width, cone and mounting distances, four tip and root
 * points, and a table of tooth form factors. Nearly every property picks one of two formulas by
 * the flag VRL or NAGT. One formula reads fixed slots of the set's RJKT and CJKT arrays; the other
 * derives the value from pitch diameter MYO, face width JRV, cone angle GQL and the SDL and HUL
 * heights. Values build on each other: MYO and JRV feed QEL, BDKT, XEL, IEL and PEL, and several
 * properties read the other gear through EPGT or the set through QTGT. Only the factor table goes
 * through Cache.LT; the other properties shown compute afresh on each read.
 */
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using static System.StringComparison;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MastaAPIUtility;
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Klingelnberg Cyclo-Palloid Hypoid Gear Design")]
    public sealed class AXU : WXU
    {
        /// <summary>
        /// Passes P and TT to WXU, then sets SDV from SSG.Instance.QFV; the XmlElement constructor
        /// below leaves SDV to the base constructor.
        /// </summary>
        public AXU(KXU P, bool TT) : base(P, TT)
        {
            SDV = SSG.Instance.QFV;
        }

        public AXU(KXU P, XmlElement TT) : base(P, TT)
        {
        }

        /// <summary>
        /// QTGT, EPGT and CMUT re-type base members; each cast throws InvalidCastException if the
        /// base returns an object of another type.
        /// </summary>
        new
        public KXU QTGT => (KXU)base.QTGT;

        new
        public AXU EPGT => (AXU)base.EPGT;

        new
        public CXU CMUT => (CXU)base.CMUT;

        /// <summary>
        /// EEL returns the same SSG singleton that the first constructor reads QFV from.
        /// </summary>
        public override RSG EEL => SSG.Instance;

        [SFL("Pitch Diameter", "d<sub>o</sub>", MeasurementType.Length)]
        public override double MYO
        {
            get
            {
                // The pitch diameter comes straight from the set, VMKT when NAGT is set and NQL
                // otherwise; most diameters below start from it.
                if (NAGT)
                {
                    return QTGT.VMKT;
                }
                else
                {
                    return QTGT.NQL;
                }
            }
        }

        public override double JEL => MYO;

        /// <summary>
        /// GGTT, YDKT, ZDKT, DUKT, UUKT, JUKT and QUKT are halves of MYO, QEL, BDKT, XEL, AEL, IEL
        /// and PEL respectively.
        /// </summary>
        public double GGTT => MYO / 2;

        [SFL("Mean Pitch Diameter", "d<sub>m</sub>", MeasurementType.Length)]
        public override double QEL
        {
            get
            {
                var meanDiameter = 0.0;
                // With VRL set, the mean diameter lies half a face width in from MYO along the
                // cone. For MYO 200, JRV 30 and GQL 30° it is 200 − 30·0.5 = 185, midway between
                // MYO and BDKT's 170. Otherwise slot 9 of the set's RJKT array is used.
                if (VRL)
                {
                    meanDiameter = MYO - JRV * Math.Sin(GQL);
                }
                else
                {
                    meanDiameter = QTGT.RJKT[9];
                }
                return meanDiameter;
            }
        }

        public double YDKT => QEL / 2;

        public double BDKT
        {
            get
            {
                // Subtracts twice the step QEL takes, whatever VRL is, so it needs JRV and GQL to
                // be valid on both gears.
                var innerDiameter = MYO - 2 * JRV * Math.Sin(GQL);
                return innerDiameter;
            }
        }

        public double ZDKT => 0.5 * BDKT;

        [SFL("Mean Spiral Angle", "&beta;<sub>m</sub>", MeasurementType.Angle)]
        public override double KDL
        {
            get
            {
                // With VRL set the mean spiral angle is RRKT; otherwise it is RJKT slot 7. KEL
                // returns the same value.
                if (VRL)
                {
                    return QTGT.RRKT;
                }
                else
                {
                    return QTGT.RJKT[7];
                }
            }
        }

        public override double KEL => KDL;

        #region ToothFormDefinition
        /// <summary>
        /// Picks RJKT slot 21 when VRL is set and slot 20 otherwise.
        /// </summary>
        protected override double REL()
        {
            if (VRL)
            {
                return QTGT.RJKT[21];
            }
            else
            {
                return QTGT.RJKT[20];
            }
        }
        #endregion

        [SFL("Face Width", "F", MeasurementType.Length)]
        public override double JRV
        {
            get
            {
                // With VRL set, the face width is stored in the base class and can be assigned;
                // otherwise it is derived and cannot be assigned.
                if (VRL)
                {
                    return base.JRV;
                }
                else
                {
                    // Adds 3·MML·tan|YMKT| to ZMKT, then moves up to the next thousandth. For
                    // example, 12.3456 gives 12345.6 + 1 → 12346 → 12.346, and an exact 12.345
                    // also becomes 12.346.
                    double faceWidth = Math.Truncate((QTGT.ZMKT + 3 * QTGT.MML * Math.Tan(Math.Abs(QTGT.YMKT))) * 1000 + 1.00000) * 0.001;
                    return faceWidth;
                }
            }
            set
            {
                if (VRL)
                {
                    base.JRV = value;
                }
                else
                {
                    // The derived width has nowhere to be stored, so assignment throws
                    // GearDesignException rather than being silently dropped.
                    throw new GearDesignException("Cannot set the Pinion Face Width for a Klingelnberg Hypoid Gear");
                }
            }
        }

        /// <summary>
        /// ConeAngle and TaperAngle use RKKT and JML when VRL is set and QKKT and WJL otherwise;
        /// the tip, root and depth formulas below share them.
        /// </summary>
        private double ConeAngle => VRL ? QTGT.RKKT : QTGT.QKKT;

        private double TaperAngle => VRL ? QTGT.JML : QTGT.WJL;

        [SFL("Outer Tip Diameter", "d<sub>ae</sub>", MeasurementType.Length)]
        public override double XEL
        {
            get
            {
                double width = 0;
                double tipDiameter = 0;
                // Both branches use one formula and differ only in the width: twice TEKT when NAGT
                // is set, JRV otherwise. The diameter grows from MYO by 2·SDL less
                // width·sin(TaperAngle), projected by cos(ConeAngle).
                if (NAGT)
                {
                    width = 2 * QTGT.TEKT;
                    tipDiameter = MYO + Math.Cos(ConeAngle) * (2 * SDL - width * Math.Sin(TaperAngle));
                }
                else
                {
                    width = JRV;
                    tipDiameter = MYO + Math.Cos(ConeAngle) * (2 * SDL - width * Math.Sin(TaperAngle));
                }
                return tipDiameter;
            }
        }

        public double DUKT => 0.5 * XEL;

        [SFL("Inner Tip Diameter", "d<sub>ai</sub>", MeasurementType.Length)]
        public override double AEL => base.AEL;

        public double UUKT => 0.5 * AEL;

        public double LJKT
        {
            get
            {
                double distance = 0;
                // With NAGT set, FOUT is reduced by the mean radius times tan GQL. Otherwise FOUT
                // is projected by cos of the set's DWET, and the other gear's mean radius term is
                // added.
                if (NAGT)
                {
                    distance = QTGT.FOUT - YDKT * Math.Tan(GQL);
                }
                else
                {
                    distance = QTGT.FOUT * Math.Cos(QTGT.DWET) + EPGT.YDKT * Math.Sin(GQL) / Math.Cos(EPGT.GQL);
                }
                return distance;
            }
        }

        [SFL("Pitch Depth", "LH", MeasurementType.Length)]
        public double RUKT
        {
            get
            {
                // Uses the same width choice as XEL; half of that width, projected by cos GQL, is
                // added to LJKT.
                double width = NAGT ? 2 * QTGT.TEKT : JRV;
                double depth = LJKT + width / 2 * Math.Cos(GQL);
                return depth;
            }
        }

        public double KUKT
        {
            get
            {
                // Face width projected by both the taper and cone angles; FUKT subtracts it.
                double projection = JRV * Math.Cos(TaperAngle) * Math.Cos(ConeAngle);
                return projection;
            }
        }

        public double FUKT
        {
            get
            {
                double width = NAGT ? 2 * QTGT.TEKT : JRV;
                // Starts from RUKT and removes KUKT. It then removes SDL, reduced by half the
                // width times sin(TaperAngle) and projected by sin GQL.
                double distance = RUKT - KUKT - (SDL - width / 2 * Math.Sin(TaperAngle)) * Math.Sin(GQL);
                return distance;
            }
        }

        /// <summary>
        /// OEL and VEL forward KEKT and CEKT from the set; CEL and FEL repeat them.
        /// </summary>
        public override double OEL => QTGT.KEKT;

        public override double VEL => QTGT.CEKT;

        public override double CEL => OEL;

        public override double FEL => VEL;

        /// <summary>
        /// LEL is the set's TUL minus SDL, while HJL and TJL return TUL unchanged.
        /// </summary>
        protected override double LEL => QTGT.TUL - SDL;

        /// <summary>
        /// WEL and YEL are fixed at zero, so SEL and RJL both reduce to GQL.
        /// </summary>
        public override double WEL => 0;

        public override double YEL => 0;

        public override double BEL => SDL;

        protected override double ZEL => HUL;

        protected override double SEL => GQL + WEL;

        protected override double HJL => QTGT.TUL;

        public override double TJL => QTGT.TUL;

        /// <summary>
        /// Combines QTGT.DAGT's YDKT with the set's LJL through XBP.FM; the non-VRL branches of
        /// DJL, UJL, NUKT and OUKT all start from it.
        /// </summary>
        private double MeanAxialDistance => XBP.FM(QTGT.DAGT.YDKT, QTGT.LJL);

        public override double DJL
        {
            get
            {
                // With VRL set, the pitch radius over tan GQL gives the apex distance, and the SDL
                // term and EJL are removed from it. Otherwise half the face width along the cone
                // is added to MeanAxialDistance.
                if (VRL)
                {
                    var distance = GGTT / Math.Tan(GQL) - SDL * Math.Sin(GQL) - EJL;
                    return distance;
                }
                else
                {
                    var distance = MeanAxialDistance;
                    distance += JRV * Math.Cos(GQL) / 2 - SDL * Math.Sin(GQL);
                    return distance;
                }
            }
        }

        public override double UJL
        {
            get
            {
                // Mirrors DJL at the inner diameter BDKT. In the other branch, dividing by −2
                // subtracts the half face width instead of adding it.
                if (VRL)
                {
                    var distance = 0.5 * BDKT / Math.Tan(GQL) - SDL * Math.Sin(GQL) - EJL;
                    return distance;
                }
                else
                {
                    var distance = MeanAxialDistance;
                    distance += JRV * Math.Cos(GQL) / -2 - SDL * Math.Sin(GQL);
                    return distance;
                }
            }
        }

        public double NUKT
        {
            get
            {
                // With VRL set, HUL·sin(ConeAngle) and MeanRadialOffset are added to the outer
                // apex distance VUKT. Otherwise TEKT along the cone and the SDL term are added to
                // MeanAxialDistance.
                if (VRL)
                {
                    var distance = VUKT + HUL * Math.Sin(ConeAngle) + MeanRadialOffset;
                    return distance;
                }
                else
                {
                    var distance = MeanAxialDistance;
                    distance += QTGT.TEKT * Math.Cos(GQL) + SDL * Math.Sin(GQL);
                    return distance;
                }
            }
        }

        public double OUKT
        {
            get
            {
                // Counterpart of NUKT: starts from the inner apex distance LUKT and subtracts
                // MeanRadialOffset. The other branch uses SMKT with the opposite sign.
                if (VRL)
                {
                    var distance = LUKT + HUL * Math.Sin(ConeAngle) - MeanRadialOffset;
                    return distance;
                }
                else
                {
                    var distance = MeanAxialDistance;
                    distance += QTGT.SMKT * -Math.Cos(GQL) + SDL * Math.Sin(GQL);
                    return distance;
                }
            }
        }


        [SFL("Outer Root Diameter", MeasurementType.Length)]
        public override double IEL
        {
            get
            {
                // Root diameter lies 2·HUL·cos(ConeAngle) below MYO, shifted by
                // SmallEndRadialOffset, whose sign flips when NAGT is set.
                var rootDiameter = MYO - 2 * HUL * Math.Cos(ConeAngle) + SmallEndRadialOffset;
                return rootDiameter;
            }
        }

        public double JUKT => 0.5 * IEL;

        [SFL("Inner Root Diameter", MeasurementType.Length)]
        public override double PEL
        {
            get
            {
                // Moves from IEL across the face width by JRV·cos(WJL)·sin(ConeAngle) on each side
                // of the axis.
                var rootDiameter = IEL - 2 * JRV * Math.Cos(QTGT.WJL) * Math.Sin(ConeAngle);
                return rootDiameter;
            }
        }

        public double QUKT => 0.5 * PEL;

        //wheel mounting distance
        public override double MJL
        {
            get
            {
                // Reads CJKT slot 203 when NAGT is set and slot 70 otherwise; EJL below uses slots
                // 206 and 71 the same way.
                if (NAGT)
                {
                    return QTGT.CJKT[203];
                }
                else
                {
                    return QTGT.CJKT[70];
                }
            }
        }

        /// <summary>
        /// Apex distances from the outer (GGTT) and inner (ZDKT) pitch radii; NUKT and OUKT build
        /// on them.
        /// </summary>
        public double VUKT => GGTT / Math.Tan(GQL);

        public double LUKT => ZDKT / Math.Tan(GQL);

        //axis mounting distance
        public override double EJL
        {
            get
            {
                if (NAGT)
                {
                    return QTGT.CJKT[206];
                }
                else
                {
                    return QTGT.CJKT[71];
                }
            }
        }

        // distance from gear axial plane to pitch cone apex
        protected override double JJL
        {
            get
            {
                // EJL plus SDL taken along the cone; QJL below subtracts HUL/sin GQL instead. Both
                // divide by sin GQL, so GQL must not be zero.
                var distance = EJL + SDL / Math.Sin(GQL);
                return distance;
            }
        }

        protected override double QJL
        {
            get
            {
                var distance = EJL - HUL / Math.Sin(GQL);
                return distance;
            }
        }

        public override double RJL() => GQL - YEL;

        /// <summary>
        /// Asks CMUT for the gear OTGT returns for this one, casts it to AXU and reads its YJKT.
        /// </summary>
        public double VUW => ((AXU)CMUT.OTGT(this)).YJKT;

        public double YJKT
        {
            get
            {
                // With NAGT set, CJKT slot 22 is returned as is. Otherwise slot 33 passes through
                // Math.Asin, which gives NaN if the value lies outside [−1, 1].
                if (NAGT)
                {
                    return QTGT.CJKT[22];
                }
                else
                {
                    return Math.Asin(QTGT.CJKT[33]);
                }
            }
        }

        public sealed override double NEL
        {
            get
            {
                // Defined only when NAGT is set, where it equals YJKT; otherwise it throws a plain
                // Exception.
                if (NAGT)
                {
                    return YJKT;
                }
                else
                {
                    throw new Exception("PinionOffsetAngleInWheelTransversePlane - cannot be called on the Wheel");
                }
            }
        }

        private UZP MeanPitchPoint
        {
            get
            {
                // Axial and radial coordinates of the mean pitch point. With VRL set, the axial
                // part is the mean radius over tan GQL, so a radius of 92.5 at GQL 45° gives
                // (92.5, 92.5). Otherwise it comes from QTGT.DAGT's mean radius and the set's LJL.
                if (VRL)
                {
                    return new UZP(QEL / (2 * Math.Tan(GQL)), QEL / 2);
                }
                else
                {
                    return new UZP(Math.Sqrt(KWP.RT(QTGT.DAGT.YDKT) - KWP.RT(QTGT.LJL)), QEL / 2);
                }
            }
        }

        public override double AJL(RNU P)
        {
            var distance = CQL / (2 * Math.Tan(GQL)) - EJL;

            return distance;
        }

#region PinionSettingsAtZeroPoint

        //axis distance for zero settings
        public override double ZJL()
        {
            // With VRL set the base calculation is kept; otherwise the value is QTGT.DAGT's mean
            // radius YDKT.
            double distance = 0;

            if (VRL)
            {
                distance = base.ZJL();
            }
            else
            {
                distance = QTGT.DAGT.YDKT;
            }

            return distance;

        }

        //The internal cycloid length of tip (トップ)for loaded flank 
        public override UZP KJL
        {
            get
            {
                // KJL, CJL, FJL and XJL each move from MeanPitchPoint by a height normal to the
                // cone and by half the face width along it. Tip points use SDL (−sin, +cos), and
                // root points use HUL with the opposite signs. Loaded-flank points add the half
                // width, while coast points subtract it. For GQL 0 and JRV 30, KJL is (QOA + 15,
                // ROA + SDL).
                var addendum = SDL;
                var halfWidth = JRV / 2;
                var axial = MeanPitchPoint.QOA - addendum * Math.Sin(GQL) + halfWidth * Math.Cos(GQL);
                var radial = MeanPitchPoint.ROA + addendum * Math.Cos(GQL) + halfWidth * Math.Sin(GQL);
                var point = new UZP(axial, radial);
                return point;
            }
        }
        //The internal cycloid length of tip (トップ) for coast flank 
        public override UZP CJL
        {
            get
            {
                var addendum = SDL;
                var halfWidth = JRV / 2;
                var axial = MeanPitchPoint.QOA - addendum * Math.Sin(GQL) - halfWidth * Math.Cos(GQL);
                var radial = MeanPitchPoint.ROA + addendum * Math.Cos(GQL) - halfWidth * Math.Sin(GQL);
                var point = new UZP(axial, radial);
                return point;
            }
        }

        //The internal cycloid length of root (ルート) for loaded flank
        public override UZP FJL
        {
            get
            {
                var dedendum = HUL;
                var halfWidth = JRV / 2;
                var axial = MeanPitchPoint.QOA + dedendum * Math.Sin(GQL) + halfWidth * Math.Cos(GQL);
                var radial = MeanPitchPoint.ROA - dedendum * Math.Cos(GQL) + halfWidth * Math.Sin(GQL);
                var point = new UZP(axial, radial);
                return point;
            }
        }

        //The internal cycloid length of root (ルート) for coast flank
        public override UZP XJL
        {
            get
            {
                var dedendum = HUL;
                var halfWidth = JRV / 2;
                var axial = MeanPitchPoint.QOA + dedendum * Math.Sin(GQL) - halfWidth * Math.Cos(GQL);
                var radial = MeanPitchPoint.ROA - dedendum * Math.Cos(GQL) - halfWidth * Math.Sin(GQL);
                var point = new UZP(axial, radial);
                return point;
            }
        }
#endregion

#region Toothformcalcs

        //Radial distance from pitch apex to small end
        private double SmallEndRadialOffset
        {
            get
            {
                // Face width times sin(WJL) times cos(ConeAngle), negated when NAGT is set; IEL
                // adds it to shift the root diameter.
                var offset = JRV * Math.Sin(QTGT.WJL) * Math.Cos(ConeAngle);

                if (NAGT)
                {
                    offset *= -1;
                }
                return offset;
            }
        }

        private double MeanRadialOffset
        {
            get
            {
                // Half the magnitude of SmallEndRadialOffset, but negated when VRL is set rather
                // than NAGT; NUKT adds it and OUKT subtracts it.
                var offset = JRV * Math.Sin(QTGT.WJL) * Math.Cos(ConeAngle) / 2;
                if (VRL)
                {
                    offset *= -1;
                }
                return offset;
            }
        }

        public double PUKT
        {
            get
            {
                var value = VRL ? QTGT.YML : QTGT.VML;
                return value;
            }
        }

        /// <summary>
        /// With VRL set this is GQL; otherwise it is CMUT's DWET minus the other gear's GQL. HQKT
        /// and the factor table both use it.
        /// </summary>
        public double ZJKT => VRL ? GQL : CMUT.DWET - EPGT.GQL;

        public double SJKT => QTGT.DAGT.KDL;

        public double HQKT
        {
            get
            {
                // Without VRL, the other gear's QEL is scaled by the sine ratio of this gear's
                // ZJKT to the other gear's ZJKT.
                var diameter = VRL ? QEL : EPGT.QEL * Math.Sin(ZJKT) / Math.Sin(EPGT.ZJKT);
                return diameter;
            }
        }

        public double TQKT
        {
            get
            {
                // With VRL set it takes SYO; otherwise it is HQKT·cos(SJKT)/MML, where SJKT is
                // QTGT.DAGT's mean spiral angle.
                var value = VRL ? SYO : HQKT * Math.Cos(SJKT) / QTGT.MML;
                return value;
            }
        }

        /// <summary>
        /// IJL and PJL build the same BIG from CMUT, the flag P and NAGT, differing only in the
        /// last argument (true versus false).
        /// </summary>
        protected override QPG IJL(bool P) => new BIG(CMUT, P, NAGT, true);

        protected override QPG PJL(bool P) => new BIG(CMUT, P, NAGT, false);
        #endregion Toothformcalcs


#region NewToothFormFactorForKlingelnbergHypoidGears
        /// <summary>
        /// NJL and OJL read row 0, columns 158 and 162, of the BUKT table; row 1 feeds them through
        /// the shared mean chord and ratio.
        /// </summary>
        public override double NJL
        {
            get
            {
                return BUKT[0, 158];
            }
        }

        public override double OJL
        {
            get
            {
                return BUKT[0, 162];
            }
        }

        public double[,] BUKT
        {
            get
            {
                // The 2×164 table comes from the lambda handed to Cache.LT under the key
                // "ToothFormFactor". Row 0 uses angle YEKT and row 1 uses BEKT wherever the two
                // differ. Columns 146, 157 and 160 are never written and stay zero.
                return Cache.LT<double[,]>("ToothFormFactor", () =>
                {
                    var factors = new double[2, 164];
                    //Initializing value
                    for (int i = 0; i < 143; i++)
                    {
                        // A new double array already holds zeros; columns 0–142 are not written
                        // again and stay zero.
                        factors[0, i] = 0;
                        factors[1, i] = 0;
                    }
                    //Tangential distance betwheel pitch point and mid point and midpoint
                    factors[0, 143] = VRL ? SYO : EPGT.QEL * Math.Sin(ZJKT) * Math.Cos(EPGT.KDL) / (QTGT.MML * Math.Sin(EPGT.GQL));
                    // Column 143 is the same for both rows.
                    factors[1, 143] = factors[0, 143];

                    //Half of Pressure Angle in Transverse Plane
                    factors[0, 144] = Math.Asin(Math.Sin(SJKT) * Math.Cos(QTGT.YEKT));
                    factors[1, 144] = Math.Asin(Math.Sin(SJKT) * Math.Cos(QTGT.BEKT));

                    //Pitch Radius
                    for (int i = 0; i < 2; i++)
                    {
                        factors[i, 145] = factors[i, 143] / (System.Math.Cos(ZJKT) * KWP.RT(System.Math.Cos(factors[i, 144])) * System.Math.Cos(SJKT));
                    }

                    // Addendum of basic rack
                    factors[0, 147] = 0.3 * QTGT.AVGT / QTGT.MML;
                    factors[1, 147] = factors[0, 147];

                    // The MRKT shift enters with + when VRL is set and − otherwise, and the FHTT
                    // shift with + when NAGT is set; both signs carry into the roll angle in
                    // column 153.
                    var thicknessShift = VRL ? QTGT.MRKT : -QTGT.MRKT;
                    //Thickness Factor
                    factors[0, 148] = Math.PI / 4 + thicknessShift - QTGT.WRKT * Math.Tan(QTGT.YEKT) / QTGT.MML - factors[0, 147] * (1 - Math.Sin(QTGT.YEKT)) / Math.Cos(QTGT.YEKT);
                    // Row 1 repeats row 0's formula with BEKT in place of YEKT.
                    factors[1, 148] = Math.PI / 4 + thicknessShift - QTGT.WRKT * Math.Tan(QTGT.BEKT) / QTGT.MML - factors[1, 147] * (1 - Math.Sin(QTGT.BEKT)) / Math.Cos(QTGT.BEKT);

                    var heightShift = NAGT ? QTGT.FHTT : -QTGT.FHTT;
                    factors[0, 149] = factors[0, 147] + heightShift - QTGT.WRKT / QTGT.MML;
                    // Column 149 does not depend on the angle, so row 1 copies row 0.
                    factors[1, 149] = factors[0, 149];

                    for (int i = 0; i < 2; i++)
                    {
                        // Column 150 is the constant term of the fixed-point equation solved just
                        // below.
                        factors[i, 150] = 2 / factors[i, 145] * (Math.PI / 2 - factors[i, 148]) - Math.PI / 3;
                        var angle = Math.PI / 6;
                        double change = 0;
                        // Starting from π/6, repeats angle = column149·(2/column145)·tan(previous)
                        // − column150 until two successive values differ by at most 1e-6; the
                        // result goes to column 151.
                        do
                        {
                            var previous = angle;
                            angle = factors[i, 149] * (2 / factors[i, 145]) * Math.Tan(previous) - factors[i, 150];
                            change = Math.Abs(angle - previous);
                        } while (change > 0.000001);
                        factors[i, 151] = angle;
                    }

                    // Column 152 is the arccos of column145·cos(angle) over column145 + 2·SDL/MML;
                    // a ratio outside [−1, 1] makes it NaN.
                    factors[0, 152] = Math.Acos(factors[0, 145] * Math.Cos(QTGT.YEKT) / (factors[0, 145] + 2 * SDL / QTGT.MML));
                    factors[1, 152] = Math.Acos(factors[1, 145] * Math.Cos(QTGT.BEKT) / (factors[1, 145] + 2 * SDL / QTGT.MML));

                    //Roll Angle
                    factors[0, 153] = 1 / factors[0, 145] * (Math.PI / 2 + 2 * (heightShift * Math.Tan(QTGT.YEKT) - thicknessShift)) + XBP.NU(QTGT.YEKT) - XBP.NU(factors[0, 152]);
                    factors[1, 153] = 1 / factors[1, 145] * (Math.PI / 2 + 2 * (heightShift * Math.Tan(QTGT.BEKT) - thicknessShift)) + XBP.NU(QTGT.BEKT) - XBP.NU(factors[1, 152]);

                    for (int i = 0; i < 2; i++)
                    {
                        // Column 154 is column 152 minus the roll angle in column 153.
                        factors[i, 154] = factors[i, 152] - factors[i, 153];
                    }

                    // Columns 155 and 156 combine the pitch radius, column 151 and the gap between
                    // columns 149 and 147. Column 155 is the numerator of the factor in 158, and
                    // 156 is the chord averaged below.
                    factors[0, 155] = factors[0, 145] / 2 * (Math.Cos(QTGT.YEKT) / Math.Cos(factors[0, 154]) - Math.Cos(Math.PI / 3 - factors[0, 151])) - 0.5 * (factors[0, 149] / Math.Cos(factors[0, 151]) - factors[0, 147]);
                    factors[1, 155] = factors[1, 145] / 2 * (Math.Cos(QTGT.BEKT) / Math.Cos(factors[1, 154]) - Math.Cos(Math.PI / 3 - factors[1, 151])) - 0.5 * (factors[1, 149] / Math.Cos(factors[1, 151]) - factors[1, 147]);

                    factors[0, 156] = factors[0, 145] * Math.Sin(Math.PI / 3 - factors[0, 151]) + Math.Sqrt(3) * (factors[0, 149] / Math.Cos(factors[0, 151]) - factors[0, 147]);
                    factors[1, 156] = factors[1, 145] * Math.Sin(Math.PI / 3 - factors[1, 151]) + Math.Sqrt(3) * (factors[1, 149] / Math.Cos(factors[1, 151]) - factors[1, 147]);

                    // Averaged over both rows, so each row's columns 158 and 161 also depend on
                    // the other row.
                    var meanChord = (factors[0, 156] + factors[1, 156]) / 2;
                    factors[0, 158] = 6 * (factors[0, 155] * Math.Cos(factors[0, 154])) / (KWP.RT(meanChord) * Math.Cos(QTGT.YEKT));
                    factors[1, 158] = 6 * (factors[1, 155] * Math.Cos(factors[1, 154])) / (KWP.RT(meanChord) * Math.Cos(QTGT.BEKT));

                    for (int i = 0; i < 2; i++)
                    {
                        // Column 159 adds to column 147 a term built from KWP.RT of column 149 and
                        // cos of column 151; the smaller of the two rows sets the ratio below.
                        factors[i, 159] = factors[i, 147] + 2 * KWP.RT(factors[i, 149]) / (Math.Cos(factors[i, 151]) * (factors[i, 145] * KWP.RT(Math.Cos(factors[i, 151])) - 2 * factors[i, 149]));
                    }

                    // For example, a mean chord of 2.0 and a smaller column 159 of 0.5 give a
                    // ratio of 2.0.
                    var ratio = meanChord / (2 * Math.Min(factors[0, 159], factors[1, 159]));
                    for (int i = 0; i < 2; i++)
                    {
                        factors[i, 161] = meanChord / factors[i, 155];
                        // Column 162 is (1.2 + 0.13·L)·ratio^(L/(1.21·L + 2.3)), with L from
                        // column 161. For L = 2 and ratio 2 that is 1.46·2^0.424 ≈ 1.96; column
                        // 163 multiplies it by column 158.
                        factors[i, 162] = (1.2 + 0.13 * factors[i, 161]) * Math.Pow(ratio, factors[i, 161] / (1.21 * factors[i, 161] + 2.3));
                        factors[i, 163] = factors[i, 158] * factors[i, 162];
                    }

                    return factors;
                });
            }
        }
            #endregion Newtoothformfactor

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> readOnlyProperties
        {
            get
            {
                // Yields every base expression first, then JRV, then KDL only when NAGT is set.
                // Because this is an iterator, NAGT is read when enumeration reaches that point.
                foreach (var baseProperty in base.readOnlyProperties)
                {
                    yield return baseProperty;
                }
                yield return () => JRV;
                if (NAGT)
                {
                    yield return () => KDL;
                }
            }

        }
    }
}
