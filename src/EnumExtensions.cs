using System;

namespace CALLEMEX
{
    public static class EnumExtensions
    {
        /// <summary>The display text of an enum value, as JMV.ZT gives it.</summary>
        public static string ToDisplayString<T>(this T value) where T : Enum => JMV.ZT(value);
    }
}
