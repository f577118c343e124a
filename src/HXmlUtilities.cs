using System.Xml;

namespace CALLEMEX
{
    public static class HXmlUtilities
    {
        /// <summary>
        /// Sets the text of the named child element to the value, creating the child if missing.
        /// </summary>
        public static XmlElement OverwriteOrCreateElement(XmlElement parent, string name, object value)
        {
            XmlElement child = parent[name] ?? parent.WT(name);
            child.InnerText = HRV.Format(value) ?? string.Empty;
            return child;
        }
    }
}
