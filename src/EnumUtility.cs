namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class EnumUtility
    {
        public static T[] GetValues<T>() => JMV.LT<T>();

        public static T[] ValuesExcept<T>(params T[] P) => JMV.LT(P);

        public static T[] ValuesExcept<T>(IEnumerable<T> P) => JMV.LT(P.ToArray());

        public static string GetName<T>(T P) => JMV.ST(P);

        public static string Description<T>(T P) => JMV.ZT(P);

        public static Exception UnhandledValue<T>(T P) => JMV.EG(P);

        public static Exception UnhandledEnumException<T>(T P) => JMV.EG(P);
    }
}
