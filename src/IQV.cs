using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CALLEMEX
{
    public static class IQV
    {
        public static IEnumerable<bool> EG { get; } = new[] { false, true };

        // Disposes the object if it can be disposed, then clears the reference.
        public static void XG<T>(ref T item) where T : class
        {
            (item as IDisposable)?.Dispose();
            item = null;
        }

        public static int RG(int hash, int value) => unchecked(hash * 397) ^ value;

        // Makes a name usable as a file or folder name.
        public static string PT(string name)
        {
            if (string.IsNullOrEmpty(name)) return name;
            char[] invalid = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray()).Trim();
        }
    }
}
