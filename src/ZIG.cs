/*
 * Supplies spiral bevel data from the UXU mesh's QTGT to the shared base. The pressure angle is
 * JBO with no FSGT-dependent sign, and NAGT picks GAGT or DAGT data for SMV and HEV.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Klingelnberg Spiral Bevel Virtual Cylindrical Gear")]
    public sealed class ZIG : QPG
    {
        public ZIG(UXU P, bool TT, bool GT) : base(P, TT, GT) { }

        private DXU ESGT => ((UXU)KSGT).QTGT;

        protected override double BMV() => ESGT.JBO;

        protected override double SMV => NAGT
                                                ? ESGT.GAGT.QEL
                                                : ESGT.DAGT.QEL;

        protected override double HEV => NAGT
                                           ? KSGT.GAGT.SYO
                                           : KSGT.DAGT.SYO;
    }

}
