/*
 * Contract for adding extra XML to a given element while reporting to a TaskProgress; both flags
 * default to false.
 */
using System.Xml;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    public interface RUL
    {
        void AddExtraXmlTo(XmlElement element, TaskProgress progress, bool forComparison = false, bool isAutoSave = false);
    }
}
