using System;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Reading a saved object's attributes and reaching the context of the document it is read
    /// from or written to.
    /// </summary>
    public static class XmlSerializationHelper
    {
        public static bool TryReadAttribute<T>(XmlElement element, string name, out T value) => HRV.VT(element, name, out value);

        public static DocumentContext GetDocumentContext(XmlDocument document) => new DocumentContext(document);

        // Tells the user of a status message met while a document is read.
        public static void Show(this WXL message) => Console.Error.WriteLine(message.WBRG?.ToString() ?? message.IBRG);
    }
}
