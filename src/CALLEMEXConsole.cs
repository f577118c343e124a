/*
 * Writes a line of text to the standard console output.
 */
using System;

namespace CALLEMEX
{
    public static class CALLEMEXConsole
    {
        public static void WriteLine(string message) => Console.WriteLine(message);
    }
}
