/*
 * Derives the virtual-gear inputs for a hypoid mesh from the CXU mesh's QTGT data. When the
 * optional DT flag is set, every geometry member except BMV reads the gear's own CSGT values
 * directly instead of deriving them.
 */
namespace CALLEMEX
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Performs calculations according to 
    /// ISO 10300 Part 1
    /// Calculation of Load Capacity of Bevel Gears
    /// </summary>
    [Description("Klingelnberg Hypoid Virtual Cylindrical Gear")]
    public sealed class BIG : QPG
    {
        private readonly bool NVG;

        /// <summary>
        /// DT defaults to false, so callers that omit it get the derived geometry.
        /// </summary>
        public BIG(CXU P, bool TT, bool GT, bool DT = false) : base(P, TT, GT) { NVG = DT; }

        private bool USGT => NVG;

        private KXU MSGT => ((CXU)KSGT).QTGT;

        protected override double BMV()
        {
            // FSGT picks the sign. With JBO 20 and WEKT 2 the result is 22 when FSGT is set and 18
            // otherwise; SIG exposes this value as QSGT.
            double _Result = FSGT
                ? MSGT.JBO + MSGT.WEKT
                : MSGT.JBO - MSGT.WEKT;

            return _Result;
        }

        protected override double ZMV
        {
            get
            {
                if (USGT)
                    return CSGT.GQL;

                // With NAGT set, the angle is DWET minus DAGT.GQL, e.g. 90 − 30 = 60; SMV and
                // SIG's GEV both use it.
                double _Result = NAGT
                                   ? MSGT.DWET - KSGT.DAGT.GQL
                                   : KSGT.DAGT.GQL;

                return _Result;
            }
        }

        protected override double SMV
        {
            get
            {
                if (USGT)
                    return CSGT.CQL;

                double _Result = NAGT
                                   ? MSGT.DAGT.QEL * Math.Sin(ZMV) / Math.Sin(MSGT.DAGT.GQL)
                                   : MSGT.DAGT.QEL;

                return _Result;
            }
        }

        protected override double HEV
        {
            get
            {
                if (USGT)
                    return CSGT.SYO;

                return NAGT
                         ? SMV * Math.Cos(MBO) / KSGT.QTGT.MML
                         : KSGT.DAGT.SYO;
            }
        }

        protected override double AMV() => USGT
                                             ? CSGT.KDL
                                             : KSGT.QTGT.DAGT.KDL;

    }
}
