using System.Reflection;

namespace CALLEMEX
{
    public static class PropertyCopier
    {
        /// <summary>
        /// Copies every saved ([BJV] or [Property]) field that T and its bases declare from source to target.
        /// </summary>
        public static void SetProperties<T>(T target, T source)
        {
            for (System.Type type = typeof(T); type != null; type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsDefined(typeof(BJV), true))
                        field.SetValue(target, field.GetValue(source));
        }
    }
}
