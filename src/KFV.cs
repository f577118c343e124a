/*
 * Holds a unit's symbol and its scale, and converts SI values into the unit and back again.
 */
namespace CALLEMEX
{
    // A display unit: one display unit is Scale SI units.
    public class KFV
    {
        public KFV(string symbol, double scale)
        {
            Symbol = symbol;
            Scale = scale;
        }

        public string Symbol { get; }
        public double Scale { get; }
        public string Name => Symbol;
        public string HTMLSymbolWithBrackets => System.Net.WebUtility.HtmlEncode(SymbolWithBrackets);
        public string SymbolWithBrackets => Symbol.Length == 0 ? "" : "(" + Symbol + ")";

        /// <summary>
        /// With Scale 0.001, an SI value of 0.025 becomes 25, and RXY multiplies it back to 0.025.
        /// </summary>
        public double QXY(double siValue) => siValue / Scale;
        public double RXY(double value) => value * Scale;
    }
}
