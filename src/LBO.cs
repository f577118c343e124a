using System;

namespace CALLEMEX
{
    // The version of the program that wrote a file, used to read older files.
    public sealed class LBO : IComparable<LBO>
    {
        public LBO(Version version)
        {
            Version = version ?? throw new ArgumentNullException(nameof(version));
        }

        public Version Version { get; }

        public int CompareTo(LBO other) => other == null ? 1 : Version.CompareTo(other.Version);

        // True when this version is older than the other.
        public bool JT(LBO other) => CompareTo(other) < 0;

        public static bool JT(LBO first, LBO second) => first.CompareTo(second) < 0;

        public static bool RT(LBO first, LBO second) => first.CompareTo(second) <= 0;

        public override string ToString() => Version.ToString();
    }
}
