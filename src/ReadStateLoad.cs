using System;

namespace CALLEMEX
{
    /// <summary>
    /// How the state serializer makes an object of a class when reading: through the constructor
    /// taking the given argument types, unless the class is excluded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ReadStateLoad : Attribute
    {
        public ReadStateLoad(params Type[] constructorArguments)
        {
            ConstructorArguments = constructorArguments;
        }

        public Type[] ConstructorArguments { get; }

        public bool Exclude { get; set; }

        // An object of the runtime type P made through its constructor that takes TT (public or not).
        public static T CreateInstance<T>(Type P, object[] TT) =>
            (T)Activator.CreateInstance(P, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, TT, null);
    }
}
