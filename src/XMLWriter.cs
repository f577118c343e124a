using System;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Writing of an object's named members into XML.
    /// </summary>
    public static class XMLWriter
    {
        public static void ToXml(XmlElement element, object source, bool includeCalculated, Type asType) =>
            AUL.ET(element, source, includeCalculated, asType);
    }
}
