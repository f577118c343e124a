/*
 * Builds an ISO 10300 Method B1 virtual cylindrical gear set from a conical mesh design and passes
 * it, with two GPG members made from that design, to the MPG base. Set totals such as path of
 * contact and contact ratio are sums of member values. The Annex A geometry works from face width
 * CTDT and the wheel angle. LTDT places the tip, middle or root contact line using the face
 * contact ratio ZHDT. TheoreticalContactLineLength and ContactLineCorrectionFactor both test that
 * distance against JGDT, and GGDT combines their results. The drive flank flag picks the flank
 * angle and sign used for the relative curvature CGDT.
 */
using System;
using System.ComponentModel;
using System.Linq;

using CALLEMEX.Gears.Rating.VirtualCylindricalGears;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    [Description ("Virtual Cylindrical Gear Set ISO 10300 Method B1")]
    public abstract partial class EPG : MPG<GPG>
    {
        private readonly Boolean isDriveFlank;
        private readonly Double faceWidthFactor;
        private readonly Double wheelAngle;

        /// <summary>
        /// Both members get the same design and flank flag; only the third GPG argument differs,
        /// true for the first member and false for the second.
        /// </summary>
        protected EPG(ConicalGearMeshDesign P, Boolean TT, Double GT) : base(new GPG(P, TT, true), new GPG(P, TT, false), P)
        {
            isDriveFlank = TT;

            // The wheel angle is read once, so the base constructor must already have set
            // VirtualWheel. WheelAngle keeps this value even if XSGT would later return something
            // else.
            wheelAngle = VirtualWheel.XSGT;
            faceWidthFactor = GT;
        }

        protected Boolean UTDT  => isDriveFlank;

        protected ConicalGearMeshDesign ISGT  => (ConicalGearMeshDesign) KSGT;

        // ISO 10300-1:2014 Annex A. Alternative Calculation of the Virtual Teeth

        protected Double MTDT => faceWidthFactor * DAGT.JRV;
        
        [SFL("Wheel Effective Face Width Factor", MeasurementType.NormalityError)]
        public Double ETDT => faceWidthFactor;

        /// <summary>
        /// Transverse path of contact of the set, the sum of the pinion and wheel YOGT values.
        /// </summary>
        [SFL("Length of Path of Contact of Virtual Cylindrical Gear in Transverse Section", "g<sub>va</sub>", MeasurementType.Length)]
        [LHV("ISO 10300-1:2014", "A 18")]
        public Double JTDT => VirtualPinion.YOGT + VirtualWheel.YOGT;

        /// <summary>
        /// Takes half of GAGT.LXKT from the auxiliary angle RTDT; EGDT uses the result.
        /// </summary>
        [SFL("Projected Auxiliary Angle For Length Of Contact Line", "γ'", MeasurementType.Angle)]
        [LHV("ISO 10300-1:2014", "A 20")]
        public Double QTDT => RTDT - GAGT.LXKT / 2;

        /// <summary>
        /// atan(sin(DAGT.GQL) · tan(GAGT.NEL)); when GQL or NEL is zero the angle is zero.
        /// </summary>
        [LHV("ISO 10300-1:2014", "A 21")]
        [SFL("Auxiliary Angle For Virtual Face Width Method B1", "θ<sub>mp</sub>", MeasurementType.Angle)]
        public Double RTDT => Math.Atan(Math.Sin(DAGT.GQL) * Math.Tan(GAGT.NEL));

        protected override Double UEV  => VirtualPinion.ZOGT + VirtualWheel.ZOGT;

        /// <summary>
        /// sin of the pinion MBO times face width CTDT over DTDT·π.
        /// </summary>
        protected override Double YMV  => Math.Sin(VirtualPinion.MBO) * CTDT / (DTDT * Math.PI);

        /// <summary>
        /// Total contact ratio, the sum of FYGT and the face contact ratio ZHDT.
        /// </summary>
        protected override Double WMV  => FYGT + ZHDT;

        private Double WheelAngle => wheelAngle;

        /// <summary>
        /// Face width for all Annex A contact line geometry below.
        /// </summary>
        protected Double CTDT => TTDT;

        private Double PathOfContactLength  => JTDT;

        private Double TanAuxiliaryAngle => EGDT;

        /// <summary>
        /// These six properties call LTDT once for each pair of line type (tip, middle, root) and
        /// application.
        /// </summary>
        [LHV("ISO 10300-1:2014", "Table A2")]
        [SFL("Distance Of The Tip Contact Line In The Zone Of Action For Surface Durability", "f<sub>t</sub>", MeasurementType.Length)]
        public Double ATDT  => LTDT(Iso10300MethodB1ContactLineType.Tip, Iso10300MethodB1ContactLineApplication.SurfaceDurability);

        [LHV("ISO 10300-1:2014", "Table A2")]
        [SFL("Distance Of The Middle Contact Line In The Zone Of Action For Surface Durability", "f<sub>m</sub>", MeasurementType.Length)]
        public Double ITDT  => LTDT(Iso10300MethodB1ContactLineType.Middle, Iso10300MethodB1ContactLineApplication.SurfaceDurability);

        [LHV("ISO 10300-1:2014", "Table A2")]
        [SFL("Distance Of The Root Contact Line In The Zone Of Action For Surface Durability", "f<sub>r</sub>", MeasurementType.Length)]
        public Double PTDT  => LTDT(Iso10300MethodB1ContactLineType.Root, Iso10300MethodB1ContactLineApplication.SurfaceDurability);

        [LHV("ISO 10300-1:2014", "Table A2")]
        [SFL("Distance Of The Tip Contact Line In The Zone Of Action For Tooth Root Strength", "f<sub>t</sub>", MeasurementType.Length)]
        public Double NTDT  => LTDT(Iso10300MethodB1ContactLineType.Tip, Iso10300MethodB1ContactLineApplication.ToothRootStrength);

        [LHV("ISO 10300-1:2014", "Table A2")]
        [SFL("Distance Of The Middle Contact Line In The Zone Of Action For Tooth Root Strength", "f<sub>m</sub>", MeasurementType.Length)]
        public Double OTDT  => LTDT(Iso10300MethodB1ContactLineType.Middle, Iso10300MethodB1ContactLineApplication.ToothRootStrength);

        [LHV("ISO 10300-1:2014", "Table A2")]
        [SFL("Distance Of The Root Contact Line In The Zone Of Action For Tooth Root Strength", "f<sub>r</sub>", MeasurementType.Length)]
        public Double VTDT  => LTDT(Iso10300MethodB1ContactLineType.Root, Iso10300MethodB1ContactLineApplication.ToothRootStrength);

        /// <summary>
        /// Signed distance of a contact line from the middle of the zone of action. For example,
        /// with ZHDT = 0.4, FYGT = 1.6, RSGT = 10 and wheel angle 0, tip for surface durability
        /// gives −(10 − 8)·0.6 + 10·1 = 8.8.
        /// </summary>
        public Double LTDT(Iso10300MethodB1ContactLineType P, Iso10300MethodB1ContactLineApplication TT)
        {
            Double contactRatioFactor;

            // The factor is 1 at ZHDT = 0, falls linearly to 0 at ZHDT = 1 and stays 0 above.
            // Negative or NaN values fail every test and throw.
            if (ZHDT == 0)
            {
                contactRatioFactor = 1;
            }
            else if (ZHDT <= 1 && ZHDT > 0)
            {
                contactRatioFactor = 1 - ZHDT;
            }
            else if (ZHDT > 1)
            {
                contactRatioFactor = 0;
            }
            else
            {
                throw new ArgumentException("Invalid Face Contact Ratio");
            }

            // Tooth root strength flips the sign of the first term, shifting lines the other way
            // from surface durability.
            if (TT == Iso10300MethodB1ContactLineApplication.ToothRootStrength)
            {
                contactRatioFactor *= -1;
            }

            Double sectionFactor;

            // The section factor is +1 for tip, 0 for middle and −1 for root, so the middle line
            // keeps only the shift term. Undefined enum values throw.
            switch (P)
            {
                case Iso10300MethodB1ContactLineType.Tip:
                    sectionFactor = 1;
                    break;
                case Iso10300MethodB1ContactLineType.Middle:
                    sectionFactor = 0;
                    break;
                case Iso10300MethodB1ContactLineType.Root:
                    sectionFactor = -1;
                    break;
                default:
                    throw new ArgumentException("Invalid Section");
            }

            Double wheelDimension = VirtualWheel.RSGT;

            // Once ZHDT exceeds 1 the shift term is zero, and the lines sit at ±RSGT·cos(wheel
            // angle) or at 0.
            Double Result = -(wheelDimension - 0.5 * wheelDimension * FYGT) * Math.Cos(WheelAngle) * contactRatioFactor + wheelDimension * Math.Cos(WheelAngle) * sectionFactor;

            return Result;
        }

        [SFL("Length of Tip Contact Line For Tooth Root Strength", "l<sub>b</sub>", MeasurementType.Length)]
        [LHV("ISO 10300-1:2014", "A 26")]
        public Double WTDT  => GGDT(Iso10300MethodB1ContactLineType.Tip, Iso10300MethodB1ContactLineApplication.ToothRootStrength);

        [SFL("Length of Middle Contact Line For Tooth Root Strength", "l<sub>b</sub>", MeasurementType.Length)]
        [LHV("ISO 10300-1:2014", "A 26")]
        public Double YTDT  => GGDT(Iso10300MethodB1ContactLineType.Middle, Iso10300MethodB1ContactLineApplication.ToothRootStrength);

        [LHV("ISO 10300-1:2014", "A 26")]
        [SFL("Length of Root Contact Line For Tooth Root Strength", "l<sub>b</sub>", MeasurementType.Length)]
        public Double BTDT  => GGDT(Iso10300MethodB1ContactLineType.Root, Iso10300MethodB1ContactLineApplication.ToothRootStrength);

        [LHV("ISO 10300-1:2014", "A 26")]
        [SFL("Length of Tip Contact Line For Surface Durability", "l<sub>b</sub>", MeasurementType.Length)]
        public Double ZTDT  => GGDT(Iso10300MethodB1ContactLineType.Tip, Iso10300MethodB1ContactLineApplication.SurfaceDurability);

        [SFL("Correction Factor for Theoretical Length Of Middle Contact Line For Surface Durability", "C<sub>lb</sub>", MeasurementType.NormalityError)]
        [LHV("ISO 10300-1:2014", "A 34")]
        public Double STDT  => ContactLineCorrectionFactor(Iso10300MethodB1ContactLineType.Middle, Iso10300MethodB1ContactLineApplication.SurfaceDurability);

        [SFL("Length of Middle Contact Line For Surface Durability", "l<sub>b</sub>", MeasurementType.Length)]
        [LHV("ISO 10300-1:2014", "A 26")]
        public Double HGDT => GGDT(Iso10300MethodB1ContactLineType.Middle, Iso10300MethodB1ContactLineApplication.SurfaceDurability);

        [LHV("ISO 10300-1:2014", "A 26")]
        [SFL("Length of Root Contact Line For Surface Durability", "l<sub>b</sub>", MeasurementType.Length)]
        public Double TGDT => GGDT(Iso10300MethodB1ContactLineType.Root, Iso10300MethodB1ContactLineApplication.SurfaceDurability);

        /// <summary>
        /// Outside JGDT the theoretical length is 0 and the correction 1, so the result is 0. At
        /// distance 0 the correction is largest.
        /// </summary>
        public Double GGDT(Iso10300MethodB1ContactLineType P, Iso10300MethodB1ContactLineApplication TT) => TheoreticalContactLineLength(P, TT) * (1 - ContactLineCorrectionFactor(P, TT));

        private Double TheoreticalContactLineLength(Iso10300MethodB1ContactLineType lineType, Iso10300MethodB1ContactLineApplication application)
        {
            // With both angles zero the denominator below would be zero, so the whole face width
            // is returned instead.
            if (TanAuxiliaryAngle == 0 && WheelAngle == 0)
            {
                return CTDT;
            }

            Double distance = LTDT(lineType, application);

            // A line farther from the middle than JGDT lies outside the contact pattern and has no
            // length.
            if (Math.Abs(distance) > JGDT)
            {
                return 0;
            }

            // Height at which the line crosses the start of the face width, the same constant term
            // used again in startHeight and endHeight.
            Double offset = distance * Math.Cos(WheelAngle) + Math.Tan(WheelAngle) * (distance * Math.Sin(WheelAngle) + CTDT / 2);

            // The limits are half the path of contact, widened and narrowed by the face width
            // times the auxiliary tangent.
            Double upperLimit = 0.5 * (PathOfContactLength + CTDT * TanAuxiliaryAngle);
            Double lowerLimit = 0.5 * (PathOfContactLength - CTDT * TanAuxiliaryAngle);
            Double denominator = TanAuxiliaryAngle + Math.Tan(WheelAngle);

            // Where the line meets the upper and lower limits. Clipping both to [0, CTDT] keeps
            // the measured line within the face width.
            Double start = (offset + upperLimit) / denominator;
            Double end = (offset - lowerLimit) / denominator;

            start = DoubleRange.Clip(start, 0, CTDT);
            end = DoubleRange.Clip(end, 0, CTDT);

            // Both heights lie on the same straight line of slope −tan(wheel angle). The length
            // combines their difference and the difference of start and end through KWP.RT under a
            // square root.
            Double startHeight = -start * Math.Tan(WheelAngle) + distance * Math.Cos(WheelAngle) + Math.Tan(WheelAngle) * (distance * Math.Sin(WheelAngle) + CTDT / 2);
            Double endHeight = -end * Math.Tan(WheelAngle) + distance * Math.Cos(WheelAngle) + Math.Tan(WheelAngle) * (distance * Math.Sin(WheelAngle) + CTDT / 2);

            Double length = Math.Sqrt(KWP.RT(start - end) + KWP.RT(startHeight - endHeight));

            return length;
        }

        /// <summary>
        /// UGDT and MGDT differ only in the sign of the face width term. JGDT takes the larger,
        /// which is UGDT whenever that term is positive.
        /// </summary>
        [SFL("Maximum Distance from Middle Contact Line At Right Side Of Contact Pattern", "f<sub>maxB</sub>", MeasurementType.Length)]
        [LHV("ISO 10300-1:2014", "A 31")]
        public Double UGDT => 0.5 * (PathOfContactLength + CTDT * (TanAuxiliaryAngle + Math.Tan(WheelAngle))) * Math.Cos(WheelAngle);

        [LHV("ISO 10300-1:2014", "A 32")]
        [SFL("Maximum Distance from Middle Contact Line At Left Side Of Contact Pattern", "f<sub>max0</sub>", MeasurementType.Length)]
        public Double MGDT => 0.5 * (PathOfContactLength - CTDT * (TanAuxiliaryAngle + Math.Tan(WheelAngle))) * Math.Cos(WheelAngle);

        /// <summary>
        /// Tangent of QTDT divided by the cosine of the wheel DVGT. It is the TanAuxiliaryAngle
        /// used in the length limits.
        /// </summary>
        [SFL("Tan Auxiliary Angle For Length Of Contact Line Calculation", "Tan<sub>γ</sub>", MeasurementType.NormalityError)]
        [LHV("ISO 10300-1:2014", "A 33")]
        public Double EGDT  => Math.Tan(QTDT) / Math.Cos(VirtualWheel.DVGT);

        [SFL("Maximum Distance from Middle Contact Line", "f<sub>max</sub>", MeasurementType.Length)]
        public Double JGDT => Math.Max(UGDT, MGDT);

        // ISO 10300-1:2014 Annex A . Alternative Calculation of the Virtual Teeth

        private Double ContactLineCorrectionFactor(Iso10300MethodB1ContactLineType lineType, Iso10300MethodB1ContactLineApplication application)
        {
            // Returns 1 outside JGDT, so GGDT gives 0 there. Inside, the distance over JGDT and
            // the ratio CTDT/GTDT set the factor; at the middle line only the second part remains.
            Double distance = LTDT(lineType, application);
            Double maxDistance = JGDT;

            if (Math.Abs(distance) > maxDistance)
            {
                return 1;
            }

            Double factor = Math.Sqrt((1 - KWP.RT(distance / maxDistance)) * KWP.RT(1 - Math.Sqrt(CTDT / GTDT)));  

            return factor;
        }

        [SFL("Radius Of Relative Curvature Vertical To The Contact Line", "ρ<sub>rel</sub>", MeasurementType.Length)]
        [LHV("ISO 10300-1:2014", "A 35")]
        public Double RGDT  => Math.Abs(CGDT) * KWP.RT(Math.Cos(KGDT));

        [SFL("Inclination Angle Of Contact Line", "β<sub>B</sub>", MeasurementType.Angle)]
        [LHV("ISO 10300-1:2014", "A 36")]
        public Double KGDT  => Math.Atan(Math.Tan(VirtualWheel.MBO) * Math.Sin(VirtualWheel.QSGT));

        /// <summary>
        /// IMV and PMV give the pinion and wheel values for CGDT's radiusTerm, by default each
        /// member's XQL. Derived sets may override them.
        /// </summary>
        protected virtual Double IMV  => DAGT.XQL;

        protected virtual Double PMV  => GAGT.XQL;

        [SFL("Radius Of Relative Curvature In Normal Section At The Mean Point", "ρ<sub>t</sub>", MeasurementType.Length)]
        [LHV("ISO 10300-1:2014", "A 37")]
        public Double CGDT
        {
            get
            {
                // The drive flank uses sign +1 and the other flank −1. The sign is applied to the
                // flank angle inside the tangent and to the spiral term.
                Double flankAngle = FGDT();
                Double sign = UTDT ? +1 : -1;
                Double referenceAngle = ISGT.QTGT.KRL;
                Double angleTerm = 1 / ((Math.Cos(flankAngle) * (Math.Tan(flankAngle * sign) - Math.Tan(referenceAngle)) + sign * Math.Tan(GAGT.LXKT) * Math.Tan(KGDT)));

                Double cosineTerm = Math.Cos(DAGT.KDL) * Math.Cos(GAGT.KDL) / Math.Cos(GAGT.LXKT);
                Double radiusTerm = 1 / (IMV * Math.Tan(DAGT.GQL)) + 1 / (PMV * Math.Tan(GAGT.GQL));
                // Doubles do not throw on division by zero, so a zero term yields an infinite
                // radius rather than an exception.
                Double radius = 1 / (angleTerm * cosineTerm * radiusTerm);

                return radius;
            }
        }

        /// <summary>
        /// Flank angle for CGDT: QTGT.MRL on the drive flank, QTGT.DRL on the other.
        /// </summary>
        public Double FGDT()
        {
            Double angle;

            if (UTDT)
            {
                angle = ISGT.QTGT.MRL;
            }
            else
            {
                angle = ISGT.QTGT.DRL;
            }

            return angle;
        }

        protected override Double MEV => VirtualPinion.TVGT + VirtualWheel.TVGT;

        /// <summary>
        /// Returns "a&lt;sub&gt;v&lt;/sub&gt;" when P's name matches what YFL.MT gives for MVGT,
        /// otherwise defers to the base. P must be an NFL or the cast throws.
        /// </summary>
        public override String MUO(SFL P)
        {
            if (((NFL) P).Name == YFL.MT(this, () => MVGT))
            {
                return "a<sub>v</sub>";
            }

            return base.MUO(P);
        }
    }
}
