using System;
using System.IO;
using System.Xml;
using CALLEMEX.Utility.Zip;

namespace CALLEMEX
{
    /// <summary>
    /// The files kept with a saved document (an imported design's own file, say): each is held in
    /// the document, in base 64, on the attribute that names it on the element that owns it.
    /// </summary>
    public sealed class DocumentZipContainer
    {
        public DocumentZipContainer(XmlDocument document)
        {
            Document = document;
        }

        public XmlDocument Document { get; }

        /// <summary>
        /// A stream for a file kept with the document; what is written is stored on the element's
        /// attribute at each flush.
        /// </summary>
        public Stream OpenWriteFile(string fileName, CompressionLevel level, bool append, XmlElement element, string attributeName, bool encrypt, bool leaveOpen) =>
            new AttributeStream(element, attributeName);

        /// <summary>
        /// The file kept on the element's attribute, if it holds one.
        /// </summary>
        public static bool TryOpenReadFile(XmlElement element, string attributeName, out Stream stream)
        {
            stream = null;
            if (element == null || !element.HasAttribute(attributeName))
            {
                return false;
            }
            stream = new MemoryStream(Convert.FromBase64String(element.GetAttribute(attributeName)), false);
            return true;
        }

        private sealed class AttributeStream : MemoryStream
        {
            private readonly XmlElement element;
            private readonly string attributeName;

            public AttributeStream(XmlElement element, string attributeName)
            {
                this.element = element;
                this.attributeName = attributeName;
            }

            public override void Flush()
            {
                base.Flush();
                element.SetAttribute(attributeName, Convert.ToBase64String(ToArray()));
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    Flush();
                }
                base.Dispose(disposing);
            }
        }
    }
}
