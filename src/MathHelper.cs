namespace CALLEMEX
{
    using System;

    public static class MathHelper
    {
        public const double Pi = XBP.FT;

        public static double Root(double P) => Math.Sqrt(P);

        public static double Hypotenuse(double P, double TT) => XBP.YT(P, TT);

        public static int HighestCommonFactor(int P, int TT) => XBP.OE(P, TT);

        public static bool IsZero(double P, double TT) => XBP.NG(P, TT);

        public static bool NearEqual(double P, double TT) => XBP.UD(P, TT);

        public static bool EssentiallyEqual(double P, double TT, double GT) => XBP.WG(P, TT, GT);

        public static bool AreClose(double P, double TT, double GT) => XBP.WG(P, TT, GT);
    }
}
