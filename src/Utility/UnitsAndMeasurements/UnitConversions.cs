/*
 * Static conversions between SI and other units for angle, length, pressure, temperature,
 * rotational speed, torque and a thermal contact coefficient; several are extension methods on
 * double. The imperial factors all derive from two exact constants, inches to metres and
 * pounds-force to newtons, so they stay consistent with one another.
 */
using System;

namespace CALLEMEX.Utility.UnitsAndMeasurements
{
    public static class UnitConversions
    {
        private const double MetresPerInch = 0.0254;
        private const double NewtonsPerPound = 4.4482216152605;
        /// <summary>
        /// Pounds-force per square inch in pascals: 4.4482216152605 / 0.0254², about 6894.76.
        /// </summary>
        private const double PascalsPerPSI = NewtonsPerPound / (MetresPerInch * MetresPerInch);

        public static double ToRadians(this double degrees) => degrees * Math.PI / 180.0;

        /// <summary>
        /// Minutes and seconds are folded into decimal degrees first, e.g. 30° 30' becomes 30.5°,
        /// about 0.5323 rad.
        /// </summary>
        public static double ToRadians(double degrees, double minutes = 0, double seconds = 0) => ToRadians(degrees + minutes / 60.0 + seconds / 3600.0);

        public static double ToDegrees(this double radians) => radians * 180.0 / Math.PI;

        public static double InchesToMetres(this double inches) => inches * MetresPerInch;

        public static double MetresToInches(this double metres) => metres / MetresPerInch;

        public static double MicroInchesToMetres(double microInches) => microInches * 1e-6 * MetresPerInch;

        public static double MetresToMillimetres(double metres) => metres * 1e3;

        public static double MetresToCentimetres(double metres) => metres * 1e2;

        public static double MetresToMicrons(double metres) => metres * 1e6;

        public static double PascalToPSI(double pascals) => pascals / PascalsPerPSI;

        public static double PascalToMegaPascal(double pascals) => pascals * 1e-6;

        public static double CelsiusToFahrenheit(double celsius) => celsius * 1.8 + 32.0;

        public static double FahrenheitToCelsius(double fahrenheit) => (fahrenheit - 32.0) / 1.8;

        /// <summary>
        /// A temperature difference has no 32° offset, so an 18 °F rise is a 10 °C rise.
        /// </summary>
        public static double FahrenheitDeltaToCelsius(double fahrenheitDelta) => fahrenheitDelta / 1.8;

        /// <summary>
        /// 60 rpm is one turn a second, 2π or about 6.283 rad/s.
        /// </summary>
        public static double RPMToRadiansPerSecond(double rpm) => rpm * 2.0 * Math.PI / 60.0;

        public static double RadiansPerSecondToRPM(double radiansPerSecond) => radiansPerSecond * 60.0 / (2.0 * Math.PI);

        public static double PoundInchToNewtonMetre(double poundInches) => poundInches * NewtonsPerPound * MetresPerInch;

        public static double NewtonMetreToPoundInch(double newtonMetres) => newtonMetres / (NewtonsPerPound * MetresPerInch);

        // lb/(in s^0.5 degF) to N/(m s^0.5 K)
        public static double ThermalContactCoefficientImperialToMetric(double imperial) => imperial * NewtonsPerPound / MetresPerInch * 1.8;
    }
}
