using System.Globalization;
using System.Xml;

namespace CALLEMEX
{
    // Values given by the user for each tooth, such as the pitch error of each tooth of a cutter.
    public class BCV : ZCV<double>
    {
        public BCV(GFV unit, string title) : base(unit, title)
        {
        }

        // The values that ZHV wrote, shown in micrometres.
        public BCV(XmlElement element) : base(SCV.SU, element.GetAttribute("Title"))
        {
            foreach (XmlElement value in element.GetElementsByTagName("Value"))
                JCIT.Add(double.Parse(value.InnerText, CultureInfo.InvariantCulture));
        }

        // Writes the title and the values as the child element of the given name.
        public XmlElement ZHV(XmlElement parent, string name)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            element.SetAttribute("Title", Title);
            foreach (double value in JCIT)
            {
                XmlElement child = parent.OwnerDocument.CreateElement("Value");
                child.InnerText = value.ToString("R", CultureInfo.InvariantCulture);
                element.AppendChild(child);
            }
            parent.AppendChild(element);
            return element;
        }
    }
}
