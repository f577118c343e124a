using System.Xml;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    // An object that reads and writes XML of its own besides its saved members.
    public interface IImplementsSpecificXml : RUL
    {
        void ReadAdditionalXml(XmlElement element, TaskProgress progress);
    }
}
