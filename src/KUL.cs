namespace CALLEMEX
{
    using CALLEMEX.MastaAPIUtility;
    using System;
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// Writes and reads whole objects: their [BJV] members plus the extra XML they add themselves.
    /// </summary>
    public static class KUL
    {
        public static XmlElement MT(object P, XmlNode TT, string GT, Type DT = null, bool ET = false, bool FT = false)
        {
            XmlElement element = TT.WT(GT);
            AUL.ET(element, P, ET, DT);
            (P as RUL)?.AddExtraXmlTo(element, TaskProgress.NullTaskProgress, ET, FT);
            return element;
        }

        public static void JT(object P, XmlElement TT, TaskProgress GT)
        {
            HRV.UG(TT, P);
            P.GetType().GetMethod("ReadAdditionalXml", new[] { typeof(XmlElement), typeof(TaskProgress) })
                ?.Invoke(P, new object[] { TT, GT ?? TaskProgress.NullTaskProgress });
        }

        // Copies the whole saved state of TT into P.
        public static void UT<T>(T P, T TT) => JT(P, Write(TT), null);

        // A copy of P made through its saved state.
        public static T DT<T>(T P)
        {
            XmlElement element = Write(P);
            Type type = P.GetType();
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            ConstructorInfo fromXml = type.GetConstructor(any, null, new[] { typeof(XmlElement) }, null);
            if (fromXml != null) return (T)fromXml.Invoke(new object[] { element });
            ConstructorInfo plain = type.GetConstructor(any, null, Type.EmptyTypes, null);
            if (plain == null) throw new InvalidOperationException("A " + type.Name + " cannot be copied.");
            var copy = (T)plain.Invoke(null);
            JT(copy, element, null);
            return copy;
        }

        // TT applied to the saved state of P, from which TT makes its copy.
        public static R QT<T, R>(T P, Func<XmlElement, R> TT) => TT(Write(P));

        private static XmlElement Write(object value)
        {
            var document = new XmlDocument();
            return MT(value, document, "Copy");
        }
    }
}
