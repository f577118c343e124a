using System;
using CALLEMEX.Gears.LTCA;

namespace CALLEMEX
{
    /// <summary>
    /// Units and labels of the tooth interior fatigue fracture results.
    /// </summary>
    public static class HHU
    {
        // The crack initiation risk factor is a plain number; the other results are stresses.
        public static GFV TT(TIFFResultType P) => P == TIFFResultType.CrackInitRiskFactor ? SCV.VU : SCV.MU;

        // The result's name, with its unit symbol in brackets on a second line when it has one.
        public static string P(TIFFResultType P)
        {
            string symbol = TT(P).Symbol.Symbol;
            return JMV.ZT(P) + (symbol.Length > 0 ? Environment.NewLine + "(" + symbol + ")" : string.Empty);
        }
    }
}
