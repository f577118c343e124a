namespace CALLEMEX
{
    using System.Globalization;

    /// <summary>
    /// A value of a node of gear data read from another program's file, as its text.
    /// </summary>
    public sealed class JRV
    {
        public JRV(string P)
        {
            MT = P;
        }

        public string MT { get; }

        public double ET => double.Parse(MT, NumberStyles.Float, CultureInfo.InvariantCulture);

        public int QT => int.Parse(MT, NumberStyles.Integer, CultureInfo.InvariantCulture);

        public bool JT => bool.TryParse(MT, out bool value) ? value : MT.Trim() == "1";

        public override string ToString() => MT;
    }
}
