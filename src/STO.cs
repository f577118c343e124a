using System;
using System.Globalization;

namespace CALLEMEX
{
    // Values written with their units, for the labels of suggestions.
    public static class STO
    {
        private const double MetresPerInch = 0.0254;

        private static double InMetres(double P, PAWU TT) =>
            TT == PAWU.Millimetres ? P / 1000.0 : TT == PAWU.Inches ? P * MetresPerInch : P;

        private static double FromMetres(double P, PAWU TT) =>
            TT == PAWU.Millimetres ? P * 1000.0 : TT == PAWU.Inches ? P / MetresPerInch : P;

        private static string Symbol(PAWU P) => P == PAWU.Millimetres ? "mm" : P == PAWU.Inches ? "in" : "m";

        /// <summary>
        /// A length given in the unit TT written in the unit GT, e.g. 0.002 m as "0.0787 in".
        /// </summary>
        public static string RKO(double P, PAWU TT, PAWU GT)
        {
            double value = FromMetres(InMetres(P, TT), GT);
            return value.ToString("0.####", CultureInfo.CurrentCulture) + " " + Symbol(GT);
        }

        /// <summary>
        /// An angle in radians written in the angle unit TT to DT decimal places with the format
        /// GT, e.g. 0.4363 rad as "25.0°"; the length unit is the one the label's other values
        /// are shown in and does not change an angle.
        /// </summary>
        public static string OJHG(double P, SEXT TT, IFormatProvider GT, PAWU UT, int DT)
        {
            double value = TT == SEXT.Degree ? P * 180.0 / Math.PI : P;
            string text = Math.Round(value, Math.Max(0, DT)).ToString("F" + Math.Max(0, DT), GT ?? CultureInfo.CurrentCulture);
            return TT == SEXT.Degree ? text + "°" : text + " rad";
        }
    }
}
