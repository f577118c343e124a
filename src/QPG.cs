/*
 * Represents one Klingelnberg virtual cylindrical gear, pinion when NAGT is true and wheel
 * otherwise, using gear set data from its PXU design. The pinion's ZMV is DWET minus DAGT.GQL,
 * while the wheel uses DAGT.GQL directly. HEV divided by cos(ZMV) gives the transverse virtual
 * tooth count NSGT, and EDDT derives the normal count from it.
 */
using System;
using System.ComponentModel;

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    [Description("Klingelnberg Virtual Cylindrical Gear")]
    public abstract partial class QPG : SIG
    {
        protected QPG(PXU P, Boolean TT, Boolean GT) : base(P, TT, GT) { }

        private SXU GearSetData => ((PXU) KSGT).QTGT;

        protected override Double ZMV  => NAGT ? (GearSetData.DWET - KSGT.DAGT.GQL) : KSGT.DAGT.GQL;

        protected override Double AMV()  => KSGT.QTGT.DAGT.KDL; 

        /// <summary>
        /// The wheel returns DAGT.SYO. The pinion returns SMV·cos(MBO) over the set's MML.
        /// </summary>
        protected virtual Double HEV  => !NAGT ? KSGT.DAGT.SYO : (SMV * Math.Cos(MBO) / KSGT.QTGT.MML);

        [SFL("Name")]
        public override String Name => $"Klingelnberg Virtual Cylindrical {(NAGT ? "Pinion" : "Wheel")}";

        [SFL("Effective Face Width", "b<sub>eff</sub>", MeasurementType.Length)]
        public Double UVGT  => GearSetData.DQKT;

        [SFL("Virtual Number of Teeth Transverse", "z<sub>v</sub>", MeasurementType.NormalityError)]
        public Double NSGT  => HEV / Math.Cos(ZMV);

        [SFL("Outside Diameter of Virtual Cylindrical Gear", "d<sub>va</sub>", MeasurementType.Length)]
        public Double MDDT => HWO;

        [SFL("Virtual Number of Teeth Normal", "z<sub>vn</sub>", MeasurementType.NormalityError)]
        public Double EDDT => NSGT / (KWP.RT(Math.Cos(XSGT)) * Math.Cos(MBO));

        /// <summary>
        /// sin(MBO) times effective face width over UBO·π.
        /// </summary>
        [SFL("Face Contact Ratio Transverse for Virtual Cylindrical Gears", "&epsilon;<sub>v&beta;</sub>", MeasurementType.NormalityError)]
        public Double ZHDT  => Math.Sin(MBO) * UVGT / (UBO * Math.PI);

        public override String ToString() => Name;
    }
}
