using System;
using System.Collections.Generic;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical Gear Mesh Design.
    /// </summary>
    public sealed class QYU : CCU
    {
        [ParameterDescription("gear name")]
        public static readonly TranslatableString1Parameter NLM = (TranslatableString1Parameter)"{0} is below the minimum value.";

        public QYU(DZU P, DZU TT, double GT, int DT, int UT) : base(P, TT, DT, UT)
        {
            HDUT = GT;
        }

        public QYU(PWU P) : base(P)
        {
        }

        public new PWU QTGT => (PWU)base.QTGT;

        public new DZU ITGT => (DZU)base.ITGT;

        public new DZU PTGT => (DZU)base.PTGT;

        public DZU OTGT(DZU P) => (DZU)base.OTGT(P);

        public DZU OACT(DZU P) => (DZU)base.OTGT(P);

        public override double WGL(JCU P) => (double)P.SYO / base.OTGT(P).SYO;

        /// <summary>
        /// -1 for an internal pair, 1 for an external one.
        /// </summary>
        public int ZBV => ITGT.ZBV * PTGT.ZBV;

        public bool IsInternal => ZBV < 0;


        /// <summary>
        /// Operating pitch diameter of a gear of the mesh: the centre distance shared in the ratio
        /// of the tooth counts, an internal gear's count being negative.
        /// </summary>
        public double QAFT(DZU P) => Math.Abs(2.0 * HDUT * P.SYO / (ITGT.SYO + PTGT.SYO));

        public double HDUT { get; set; }
        public double UBO { get; set; }
        public double JBO { get; set; }
        public bool AGY { get; set; }
        public double SHDT { get; set; }
        public double LNJT { get; set; }
        public double EDUT { get; set; }
        public double UDUT { get; set; }
        public double GDUT { get; set; }
        public double DDUT { get; set; }
        public double FYGT { get; set; }
        public double JDDT { get; set; }
        public double UVGT { get; set; }
        public double MFFT { get; set; }
        public double TDUT { get; set; }
        public double LXFT { get; set; }
        public double FXFT { get; set; }
        public double EFFT { get; set; }
        public double DFFT { get; set; }
        public double UFFT { get; set; }
        public double SWGT { get; set; }
        public double LNUT { get; set; }
        public double WNUT { get; set; }
        public double DOUT { get; set; }
        public double FBUT { get; set; }
        public double UBUT { get; set; }
        public double MBUT { get; set; }
        public double QBUT { get; set; }
        public double RBUT { get; set; }
        public double EBUT { get; set; }
        public double IQB { get; set; }
        public double JBUT { get; set; }
        public double IBUT { get; set; }
        public double PBUT { get; set; }
        public double MRUT { get; set; }
        public double FRUT { get; set; }
        public double AZRT { get; set; }
        public bool EKFT { get; set; }
        public bool YCFT { get; set; }
        public bool VHUT { get; set; }
        public Hand PAFT { get; set; }
        public string XZRT { get; set; }
        public CylindricalGearProfileModifications BNUT { get; set; }
        public LubricationMethods HCUT { get; set; }
        public IEnumerable<Tuple<DZU, int>> XCFT { get; set; }
    }
}
