using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace CALLEMEX
{
    // Saves a type under its description and finds it again from that text.
    public static class CALLEMEXTypeNameTranslator
    {
        public static string TypeToString(Type type, bool fullName)
        {
            if (type == null)
                return null;
            if (fullName)
                return type.FullName;
            return type.GetCustomAttribute<DescriptionAttribute>(false)?.Description ?? type.FullName;
        }

        // The type of this program whose description or full name is the text; null when none is.
        public static Type TypeParse(string text)
        {
            Type[] types;
            try
            {
                types = typeof(CALLEMEXTypeNameTranslator).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                types = exception.Types.Where(t => t != null).ToArray();
            }
            return types.FirstOrDefault(t => t.GetCustomAttribute<DescriptionAttribute>(false)?.Description == text)
                ?? types.FirstOrDefault(t => t.FullName == text);
        }
    }
}
