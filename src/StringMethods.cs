using System;

namespace CALLEMEX
{
    public static class StringMethods
    {
        public static bool ContainsIgnoringCase(string text, string value) => text != null && value != null && text.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
