using System;
using System.Xml;

namespace CALLEMEX
{
    // A flank error that follows a sine curve: its number of cycles, its amplitude and the angle it starts at.
    public sealed class DBP : AWP
    {
        [BJV("NumberOfCycles")] private double cycles;
        [BJV("Amplitude")] private double amplitude;
        [BJV("StartingAngle")] private double startingAngle;

        public DBP(double cycles, double amplitude, double startingAngle)
        {
            this.cycles = cycles;
            this.amplitude = amplitude;
            this.startingAngle = startingAngle;
        }

        public DBP(XmlElement element)
        {
            KUL.JT(this, element, null);
        }

        public double KG { get => cycles; set => cycles = value; }

        public double RG { get => amplitude; set => amplitude = value; }

        public double QG { get => startingAngle; set => startingAngle = value; }

        // The error at the position, with KG cycles over each unit of position:
        // amplitude x sin(2 pi cycles position + starting angle).
        public double RT(double position) => amplitude * Math.Sin(2.0 * Math.PI * cycles * position + startingAngle);

        // The curve has a value at every position.
        public bool CT(double position) => !double.IsNaN(position);

        // Writes the curve as the child element of the given name.
        public XmlElement NT(XmlElement parent, string name) => KUL.MT(this, parent, name);
    }
}
