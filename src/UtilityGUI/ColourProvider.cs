using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace CALLEMEX.UtilityGUI
{
    // Colours for charts: a spectrum for contour plots, greys for area plots and a palette for series.
    public sealed class ColourProvider
    {
        private const int RangeSteps = 16;

        private static readonly Color[] Palette =
        {
            Color.Blue, Color.Red, Color.Green, Color.Orange, Color.Purple, Color.Brown,
            Color.DarkCyan, Color.Magenta, Color.Olive, Color.Navy, Color.Maroon, Color.Teal
        };

        // Blue (low) to red (high); scuffing results run the other way.
        public ReadOnlyCollection<Color> FullRange(bool reversed)
        {
            Color[] colours = Enumerable.Range(0, RangeSteps).Select(i => Spectrum(i / (double)(RangeSteps - 1))).ToArray();
            return Array.AsReadOnly(reversed ? colours.Reverse().ToArray() : colours);
        }

        public ReadOnlyCollection<Color> GetGreyscaleColoursForAreaPlots(bool reversed)
        {
            Color[] colours = Enumerable.Range(0, RangeSteps).Select(i =>
            {
                int level = 40 + 200 * i / (RangeSteps - 1);
                return Color.FromArgb(level, level, level);
            }).ToArray();
            return Array.AsReadOnly(reversed ? colours.Reverse().ToArray() : colours);
        }

        public Color[] GetOrderedColours(int count, bool reversed)
        {
            Color[] colours = Enumerable.Range(0, count).Select(i => Palette[i % Palette.Length]).ToArray();
            return reversed ? colours.Reverse().ToArray() : colours;
        }

        // Neighbouring indices get colours far apart in the palette.
        public Color DisorderedColourAtIndex(int index) => Palette[(index * 5) % Palette.Length];

        private static Color Spectrum(double t)
        {
            double r = Clamp(1.5 - Math.Abs(4.0 * t - 3.0)), g = Clamp(1.5 - Math.Abs(4.0 * t - 2.0)), b = Clamp(1.5 - Math.Abs(4.0 * t - 1.0));
            return Color.FromArgb((int)(255 * r), (int)(255 * g), (int)(255 * b));
        }

        private static double Clamp(double value) => Math.Max(0.0, Math.Min(1.0, value));
    }
}
