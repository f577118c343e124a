using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Reading of objects from the XML their named members are saved in.
    /// </summary>
    public static class XML
    {
        public static XmlElement MakeElement(XmlNode parent, string name) => parent.WT(name);

        public static void FromXml(XmlElement element, object target) => KUL.JT(target, element, null);
    }
}
