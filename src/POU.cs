/*
 * Reads comma-separated rows from a stream into a dictionary keyed by the pair of integers in each
 * row's first two columns. Each of the three remaining columns is parsed as a double and passed
 * through the supplied KFV's RXY method, and the results form a QZP stored under that key. Every
 * row is validated, and a wrong column count or an unparsable number throws FormatException. The
 * parsed pairs are written to debug output before being returned. The class also defines option
 * enums for blades, formate or generate, gear member and tilt, each value carrying a Description
 * display text.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    public sealed class POU
    {
        /// <summary>
        /// Rows are read until ReadLine returns null, so an empty stream gives an empty dictionary.
        /// A blank line splits into one field and throws. For example, the row "20,15,0.1,0.2,0.3"
        /// gives the key (20, 15) and a QZP built from RXY(0.1), RXY(0.2) and RXY(0.3).
        /// </summary>
        public Dictionary<Tuple<int, int>, QZP> P(System.IO.Stream P, POU.GearType TT, KFV GT)
        {
            Dictionary<Tuple<int, int>, QZP> currentResults = new Dictionary<Tuple<int, int>, QZP>();
            System.IO.StreamReader sr = new System.IO.StreamReader(P);
            string line = sr.ReadLine();
            while (line != null)
            {
                string[] buffer = line.Split(',');
                if (buffer.Length != 5)
                {
                    throw new FormatException("The file doesn't contain five columns.");
                }
                double transmissionError, deviationX, deviationY;
                // Parsing uses the invariant culture, so the decimal separator is always a dot and
                // does not clash with the comma column split.
                if (!double.TryParse(buffer[2], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out transmissionError) || !double.TryParse(buffer[3], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out deviationX) || !double.TryParse(buffer[4], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out deviationY))
                {
                    throw new FormatException("The line " + line + " contains invalid data.");
                }
                int wheelTeeth, pinionTeeth;
                // The integer columns use the default TryParse overload, which follows the current
                // culture rather than the invariant culture used for the doubles.
                if (!int.TryParse(buffer[0], out wheelTeeth) || !int.TryParse(buffer[1], out pinionTeeth))
                {
                    throw new FormatException("The line " + line + " contains invalid data.");
                }

                // Tuple compares by value, so a later lookup with a new Tuple holding the same two
                // counts finds this entry.
                Tuple<int, int> key = new Tuple<int, int>(wheelTeeth, pinionTeeth);
                QZP data = new QZP(GT.RXY(transmissionError), GT.RXY(deviationX), GT.RXY(deviationY));
                // Add throws ArgumentException when a key repeats, so two rows with the same first
                // two columns stop the whole read.
                currentResults.Add(key, data);
                line = sr.ReadLine();
            }

            var sb = new System.Text.StringBuilder();
            foreach (var pair in currentResults)
            {
                sb.AppendLine(pair.Key.ToString());
                sb.AppendLine(pair.Value.ToString());
            }
            // Writes a summary of every parsed pair to the debug output.
            System.Diagnostics.Debug.WriteLine(sb.ToString());
            // Closing the StreamReader also closes the stream passed in by the caller, so that
            // stream cannot be read again after this call.
            sr.Close();
            return currentResults;
        }

        /// <summary>
        /// In this enum and the other option enums here, TryBoth stands for using both choices
        /// together, as its Description text states.
        /// </summary>
        public enum BladesEnum
        {
            [Description("Curved Blades")]
            CurvedBlades,
            [Description("Straight Blades")]
            StraightBlades,
            [Description("Curved and Straight Blades")]
            TryBoth,
        }

        public enum FormateGenerateEnum
        {
            [Description("Formate")]
            Formate,

            [Description("Generate")]
            Generate,

            [Description("Formate and Generate")]
            TryBoth,
        }

        /// <summary>
        /// The Description attribute on each member holds the display text shown for that gear
        /// member.
        /// </summary>
        public enum GearType
        {
            [Description("Pinion Concave")]
            PinionConcave,

            [Description("Pinion Convex")]
            PinionConvex,

            [Description("Wheel")]
            Wheel,
        }

        public enum TiltEnum
        {
            [Description("Cutter Tilt")]
            CutterTilt,

            [Description("Modified Roll")]
            ModifiedRoll,

            [Description("Cutter Tilt and Modified Roll")]
            TryBoth,
        }

        public POU()
        {
        }
    }
}
