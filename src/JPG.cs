/*
 * Holds the ISO 10300 Method B2 virtual cylindrical gear set over two DPG members and a conical
 * mesh design, working from ISO 10300-2 and -3 equations. A derived class supplies the relative
 * length of action LMV, which XGDT exposes and MEV divides by the wheel WHDT. The contact
 * direction angle VGDT feeds WGDT and HDDT, and HDDT turns relative face width GDDT into base face
 * width TDDT. YGDT and the mean base spiral angle come from the wheel angle OHDT and YHDT.
 */
using System;
using System.ComponentModel;

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [Description("Virtual Cylindrical Gear Set ISO 10300 Method B2")]
    public abstract partial class JPG : MPG<DPG>
    {
        /// <summary>
        /// Method B2 virtual gear set; most values here are relative, divided by the mean normal
        /// module QHDT, so they carry no length unit.
        /// </summary>
        protected JPG(DPG P, DPG TT, ConicalGearMeshDesign GT) : base(P, TT, GT) { }

        protected ConicalGearMeshDesign ISGT  => (ConicalGearMeshDesign) KSGT;

        //ISO 10300 - 3:2014 6.2.3 Equivalent cylindrical gear pair(Method B2)

        protected Double QHDT => VirtualWheel.GHDT;

        private Double PinionSpiralAngle => VirtualPinion.KDL;

        protected Double EHDT => VirtualWheel.KDL;

        [LHV("ISO 10300-1:2014", "B 19")]
        [LHV("ISO 10300-3:2014", "129")]
        [SFL("Relative Length Of Action In Normal Section", "g<sub>vαn</sub>", MeasurementType.NormalityError)]
        public Double XGDT => LMV;

        protected Double AGDT => ISGT.DAGT.JRV;

        /// <summary>
        /// Relative length of action divided by the wheel WHDT.
        /// </summary>
        protected override Double MEV  => XGDT / VirtualWheel.WHDT;

        /// <summary>
        /// HTDT scaled through KWP.RT by the cosine of the wheel XSGT.
        /// </summary>
        protected override Double UEV  => HTDT * KWP.RT(Math.Cos(VirtualWheel.XSGT));

        [LHV("ISO 10300-3:2014", "131")]
        [SFL("Modified Contact Ratio", "ε<sub>vγ</sub>", MeasurementType.NormalityError)]
        [LHV("ISO 10300-1:2014", "B 23")]
        public Double IGDT  => WMV;

        /// <summary>
        /// ZHDT·π·DTDT divided by sin of the wheel MBO.
        /// </summary>
        protected override Double VMV => ZHDT * Math.PI * DTDT / Math.Sin(VirtualWheel.MBO);

        protected override Double OMV => DAGT.JRV;

        [SFL("Angular Pitch Of Virtual Cylindrical Wheel", "θ<sub>v2</sub>", MeasurementType.Angle)]
        [LHV("ISO 10300-1:2014", "B 10")]
        public Double PGDT => Math.PI * DTDT / (QHDT * VirtualWheel.FHDT);

        private Double WheelAngle => VirtualWheel.OHDT;

        [SFL("Contact Shift Factor", "k<sup>'</sup>", MeasurementType.NormalityError)]
        [LHV("ISO 10300-1:2014", "B 24")]
        public Double OGDT => (DAGT.SYO - GAGT.SYO) / (3.2 * DAGT.SYO + 4 * GAGT.SYO);

        public Double RRL => ISGT.QTGT.RRL;

        [SFL("Angle Between Contact Direction And Tooth Tangent In Pitch Plane", "β<sub>m1-</sub>λ<sub>1</sub>", MeasurementType.Angle)]
        [LHV("ISO 10300-2:2014", "24")]
        public Double VGDT => Math.Atan(1 / (Math.Cos(RRL) / (Math.Cos(PinionSpiralAngle) * Math.Cos(EHDT) * Math.Tan(YHDT)) - Math.Tan(EHDT)));

        public Double LGDT => ISGT.QTGT.KRL;

        [LHV("ISO 10300-2:2014", "25")]
        [SFL("Angle Between Projection Of Pinion Axis And Direction Of Contact In Pitch Plane", "λ<sub>1</sub>", MeasurementType.Angle)]
        public Double WGDT => PinionSpiralAngle - VGDT;

        [SFL("Angle Of Contact Line Relative To Root Cone", "w", MeasurementType.Angle)]
        [LHV("ISO 10300-2:2014", "26")]
        public Double YGDT => Math.Atan(Math.Sin(WheelAngle) * Math.Tan(YHDT) / Math.Cos(LGDT));

        /// <summary>
        /// sin(w) / sin(β_m1 − λ_1), the quotient of the tangents of equations 26 and 24 times that of their
        /// cosines: finite where both angles are 0 (β_m = 0, straight and zerol), as the quotient of the sines is not.
        /// </summary>
        public Double ContactLineSineRatio => Math.Sin(WheelAngle) * (Math.Cos(RRL) - Math.Cos(PinionSpiralAngle) * Math.Cos(EHDT) * Math.Tan(YHDT) * Math.Tan(EHDT))
            / (Math.Cos(LGDT) * Math.Cos(PinionSpiralAngle) * Math.Cos(EHDT)) * Math.Cos(YGDT) / Math.Cos(VGDT);

        /// <summary>
        /// Shared by ZGDT, which takes its arccosine, and by SGDT, which scales the base pitch by
        /// it.
        /// </summary>
        private Double CosMeanBaseSpiralAngle => 1 / Math.Sqrt(KWP.RT(Math.Tan(YHDT) * Math.Cos(WheelAngle)) + 1);


        [LHV("ISO 10300-2:2014", "27")]
        [SFL("Mean Base Spiral Angle", "β<sub>bm</sub>", MeasurementType.Angle)]
        public Double ZGDT => Math.Acos(CosMeanBaseSpiralAngle);

        [SFL("Relative Mean Normal Base Pitch", "p<sub>nb</sub>", MeasurementType.NormalityError)]
        [LHV("ISO 10300-2:2014", "28")]
        public Double SGDT => Math.PI * DTDT * Math.Cos(WheelAngle) * CosMeanBaseSpiralAngle / (QHDT * Math.Cos(YHDT));

        [LHV("ISO 10300-2:2014", "29")]
        [SFL("Angle Between Projection Of Wheel Axis And Direction Of Contact In Pitch Plane", "λ<sub>2</sub>", MeasurementType.Angle)]
        public Double HDDT => EHDT - VGDT;

        [SFL("Relative Base Face Width", "b<sub>nb</sub>", MeasurementType.NormalityError)]
        [LHV("ISO 10300-2:2014", "30")]
        public Double TDDT => GDDT / Math.Cos(HDDT);

        [LHV("ISO 10300-2:2014", "B.1")]
        [SFL("Relative Face Width", "b<sub>v</sub>", MeasurementType.NormalityError)]
        public Double GDDT => AGDT / QHDT;

        [LHV("ISO 10300-1:2014", "B.6")]
        [SFL("Relative Centre Distance", "a<sub>vn</sub>", MeasurementType.NormalityError)]
        public Double DDDT => VirtualPinion.FHDT + VirtualWheel.FHDT;

        /// <summary>
        /// Each concrete B2 set supplies this. XGDT returns it and MEV depends on it.
        /// </summary>
        protected abstract Double LMV { get; }

        /// <summary>
        /// Gives MVGT the symbol "a&lt;sub&gt;vn&lt;/sub&gt;" and leaves every other property to
        /// the base.
        /// </summary>
        public override String MUO(SFL P)
        {
            if (((NFL)P).Name == YFL.MT(this, () => MVGT))
            {
                return "a<sub>vn</sub>";
            }

            return base.MUO(P);
        }
    }
}
