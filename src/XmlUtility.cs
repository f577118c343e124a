using System.IO;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Reading the files a saved document keeps with an element (see DocumentZipContainer).
    /// </summary>
    public static class XmlUtility
    {
        public static bool TryGetAttribute(XmlElement element, string attributeName, out Stream stream) =>
            DocumentZipContainer.TryOpenReadFile(element, attributeName, out stream);
    }
}
