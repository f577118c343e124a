/*
 * Forwards ReadAttribute to HRV unchanged.
 */
using System.Xml;

namespace CALLEMEX
{
    public static class XmlAttributeReader
    {
        public static T ReadAttribute<T>(XmlElement element, string name) => HRV.ReadAttribute<T>(element, name);
    }
}
