using System.Xml;

namespace CALLEMEX
{
    // Makes a T from its saved element.
    public static class XmlFactory<T> where T : new()
    {
        public static T Create(XmlElement element)
        {
            var result = new T();
            KUL.JT(result, element, null);
            return result;
        }
    }
}
