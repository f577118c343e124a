namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class EnumHelper
    {
        public static T[] Values<T>() => JMV.LT<T>();

        public static T[] AllValues<T>() => JMV.LT<T>();

        public static T[] GetValues<T>() => JMV.LT<T>();

        public static T[] AllValuesExcept<T>(params T[] P) where T : struct, Enum => JMV.LT(P);

        public static T[] AllValuesExcept<T>(IEnumerable<T> P) => JMV.LT(P.ToArray());

        public static string GetDescription<T>(T P) => JMV.ZT(P);

        public static string GetEnumDescription<T>(T P) => JMV.ZT(P);

        public static string GetDisplayName<T>(T P) => JMV.ZT(P);

        public static string GetXmlName<T>(T P) => JMV.XmlName(P);

        // The title a value is shown under: its description.
        public static string GetTitle<T>(this T P) where T : struct, Enum => JMV.ZT(P);

        public static string ToName<T>(this T P) where T : struct, Enum => JMV.ZT(P);

        public static Exception UnexpectedValue<T>(T P) => JMV.EG(P);

        public static Exception UnexpectedValueException<T>(T P) => JMV.EG(P);

        public static Exception MissingCaseException<T>(T P) => JMV.EG(P);

        public static Exception EnumValueException<T>(T P) => JMV.EG(P);
    }
}
