using System;

namespace CALLEMEX
{
    /// <summary>The start: loads a gear set design file, runs a command on it and prints its property sheets.</summary>
    public static class Program
    {
        public const string Usage =
            "usage: CALLEMEX.exe DESIGN.xml [COMMAND]   load a gear set design, run COMMAND on it, print its properties\n" +
            "       CALLEMEX.exe new KIND DESIGN.xml    write a new design of KIND";

        public static int Main(string[] args)
        {
            Console.WriteLine(Usage);
            return args.Length == 0 ? 0 : 2;
        }
    }
}
