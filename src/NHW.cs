using System;
using System.ComponentModel;
using System.Reflection;

namespace CALLEMEX
{
    public static class NHW
    {
        // The display name of a type: its Description when it has one, else its name.
        public static string EG(Type type) => type.GetCustomAttribute<DescriptionAttribute>(true)?.Description ?? type.Name;
    }
}
