using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// A set of settings that is stored in the file of the object that holds it.
    /// </summary>
    public abstract class EHV<T> : HDV, QUL where T : EHV<T>, new()
    {
        /// <summary>
        /// Settings read from the element, or the defaults when there is none.
        /// </summary>
        public static T PYJG(XmlElement element)
        {
            var settings = new T();
            if (element != null)
            {
                KUL.JT(settings, element, null);
            }
            return settings;
        }
    }
}
