using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// The context of a document being read or written: its messages to the user and the files
    /// kept with it.
    /// </summary>
    public sealed class DocumentContext
    {
        private readonly XmlDocument document;

        public DocumentContext(XmlDocument document)
        {
            this.document = document;
        }

        public Status Messages { get; } = new Status();

        public DocumentZipContainer GetZipContainer() => new DocumentZipContainer(document);
    }
}
