using System;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// An XML document used only while an object is copied through its saved state; disposing it
    /// drops its content.
    /// </summary>
    public sealed class TemporaryXmlDocument : IDisposable
    {
        public XmlDocument Document { get; } = new XmlDocument();

        public void Dispose() => Document.RemoveAll();
    }
}
