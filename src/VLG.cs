using System.ComponentModel;
using System.Xml;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    // The cylindrical gear mesh rating under its short names; the behaviour is CylindricalGearRatingResults'.
    [Description("Cylindrical Gear Mesh Rating")]
    public sealed class VLG : CylindricalGearRatingResults
    {
        public VLG(QYU P, YLG TT) : base(P, TT)
        {
        }

        public VLG(XmlElement P, QYU TT, YLG GT) : base(P, TT, GT)
        {
        }

        public TLG FUV => ISORatingForCurrentScuffingFlank;

        public TLG NQUT => ISORatingResults;

        // The ISO 6336 rating of the rating method of the set.
        public KBG LQUT => QTGT.XKUT == CylindricalGearRatingMethods.ISO6336_2019 ? ISO2019RatingLib : ISO2006RatingLib;

        public LBG YQUT => (LBG)ISO2006RatingLib;

        public CWG WVGT => AGMARatingLib;

        public UWG SQUT => DINLineOfActionRatingLib;

        public double XSDT => KGamma;

        public bool VQUT => IsVDIScuffingValid;

        // The VDI 2737 rating of the internal gear of the mesh, where it applies.
        public SLG OQUT => Cache.LT("VDI2737Rating", () => IsVDIScuffingValid ? new SLG((DBG)ISORatingResults.SKGT, NFGT) : null);

        public YBG ZQUT(YFG P) => GetISOScuffingResultsLib((ALG)P);

        public double GKUT(VLG P) => GetThermalScuffingSafetyFactor(P);

        public double TKUT(VLG P) => GetTimedScuffingSafetyFactor(P);

        public double ORUT(double P, double TT) => GetCoefficientOfFrictionFor(P, TT);

        public double VRUT(double P, double TT, double GT) => FrictionCoefficientVariation(P, TT, GT);
    }
}
