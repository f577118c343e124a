using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace CALLEMEX.Tests
{
    public class StartTests
    {
        private static string Run(params string[] args)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, Program.Main(args));
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        private static double Printed(string output, string label)
        {
            string line = output.Split('\n').First(l => l.TrimStart().StartsWith(label + " "));
            return double.Parse(line.Substring(line.IndexOf('=') + 1).Trim(), CultureInfo.InvariantCulture);
        }

        [Fact]
        public void NewWormSetIsWrittenLoadedBackAndPrinted()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                Run("new", "WormSetDesign", path);
                string output = Run(path);
                // The new worm set: axial module 8 mm, one start, reference diameter 96 mm, so q = 12,
                // tan(lead angle) = z1 / q and the lead is z1 pi mx.
                Assert.Equal(12.0, Printed(output, "Diameter Factor [q]"), 9);
                Assert.Equal(Math.Atan(1.0 / 12.0), Printed(output, "Reference Lead Angle [&gamma;]"), 12);
                Assert.Equal(Math.PI * 0.008, Printed(output, "Lead [P<sub>z1</sub>]"), 12);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
