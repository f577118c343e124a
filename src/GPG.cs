/*
 * Evaluates the B1 virtual cylindrical gear in absolute lengths on top of SIG. It fixes the helix
 * angle as the mean of both gears' KDL and takes the pressure angle from the mesh's MRL or DRL
 * according to FSGT. From YDL it then builds transverse and normal-section tooth counts and
 * diameters. The methods with a bool parameter let a caller evaluate the flag value that FSGT does
 * not select.
 */
namespace CALLEMEX
{
    using System;
    using System.ComponentModel;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

    [System.ComponentModel.Description("Virtual Cylindrical Gear ISO 10300 Method B1")]
    public sealed class GPG : SIG
    {


        private ConicalGearMeshDesign ISGT => (ConicalGearMeshDesign)KSGT;


        public GPG(ConicalGearMeshDesign P, bool TT, bool GT) : base(P, TT, GT) { }

        [LHV("ISO 10300-1:2014", "A 7")]
        [SFL("Root Diameter of Virtual Cylindrical Gear", "d<sub>vf</sub>", MeasurementType.DefaultLinear)]
        public double TWO => YDL - 2d * JSGT;

        [SFL("Transverse Module", "m<sub>vt</sub>", MeasurementType.DefaultLinear)]
        [LHV("ISO 10300-1:2014", "A 11")]
        public double PSGT => CGM.CT(UBO, MBO);

        [LHV("ISO 10300-1:2014", "A 12")]
        [SFL("Virtual Number of Teeth Transverse", "z<sub>v</sub>", MeasurementType.Single)]
        public double NSGT => YDL / PSGT;

        public double OSGT(bool P)
        {
            double _Result = NSGT / (KWP.RT(Math.Cos(VSGT(P))) * Math.Cos(MBO));

            return _Result;
        }

        private double VSGT(bool P)
        {
            double _Result = CGM.MT(MBO, THDT(P));

            return _Result;
        }

        [LHV("ISO 10300-1:2014", "A 38")]
        [LHV("ISO 10300-1:2014", "A 39")]
        [SFL("Virtual Spur Gear Number of Teeth", "z<sub>vn</sub>", MeasurementType.Single)]
        public double LSGT => OSGT(FSGT);

        [LHV("ISO 10300-1:2014", "A 40")]
        [SFL("Reference Diameter in Normal Section", "d<sub>vn</sub>", MeasurementType.DefaultLinear)]
        public double WSGT => YSGT(FSGT);

        private double YSGT(bool P)
        {
            double _Result = YDL / KWP.RT(Math.Cos(VSGT(P)));

            return _Result;
        }

        public double BSGT(bool P)
        {
            // HWO − YDL is twice the SIG addendum CSGT.BEL, so with YSGT 120, HWO 110 and YDL 100
            // the normal tip diameter is 130.
            double _Result = YSGT(P) + HWO - YDL;

            return _Result;
        }

        [LHV("ISO 10300-1:2014", "A 41")]
        [SFL("Tip Diameter of Virtual Cylindrical Gear in Normal Section", "d<sub>van</sub>", MeasurementType.DefaultLinear)]
        public double ZSGT => BSGT(FSGT);

        [SFL("Base Diameter of Virtual Cylindrical Gear in Normal Section", "d<sub>vbn</sub>", MeasurementType.DefaultLinear)]
        [LHV("ISO 10300-1:2014", "A 42")]
        public double SSGT => HHDT(FSGT);

        public double HHDT(bool P)
        {
            double _Result = YSGT(P) * Math.Cos(THDT(P));

            return _Result;
        }

        [SFL("Name")]
        public override string Name => $"Virtual Cylindrical {(NAGT ? "Pinion" : "Wheel")} (ISO 10300 Method B1)";

        /// <summary>
        /// With SIG's default ZMV, YDL becomes CSGT.CQL / cos(CSGT.GQL).
        /// </summary>
        protected override double SMV => CSGT.CQL;

        /// <summary>
        /// Both gears get the same helix angle; KDL values of 35° and 25° give 30°.
        /// </summary>
        protected override double AMV() => 0.5 * (KSGT.DAGT.KDL + KSGT.GAGT.KDL);

        protected override double BMV() => THDT(FSGT);

        public double THDT(bool P)
        {
            // True picks MRL and false picks DRL; BMV passes FSGT, so QSGT follows the same
            // choice.
            double _Result = P ? ISGT.QTGT.MRL : ISGT.QTGT.DRL;

            return _Result;
        }
    }
}
