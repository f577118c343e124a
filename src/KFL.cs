using System.ComponentModel;

namespace CALLEMEX
{
    // A value shown through its type converter (such as pass or fail for a check).
    public class KFL<T>
    {
        public KFL(T value, TypeConverter converter)
        {
            Value = value;
            Converter = converter;
        }

        public T Value { get; }

        public TypeConverter Converter { get; }

        public static T ET(KFL<T> item) => item.Value;

        public T ET() => Value;

        public override string ToString() => Converter?.ConvertToString(Value) ?? Value?.ToString();
    }
}
