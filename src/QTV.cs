namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Xml;

    /// <summary>
    /// What belongs to one XML document while it is read or written: the version of the program
    /// that wrote it, the log of what reading it found, and which object came from which element.
    /// </summary>
    public class QTV
    {
        private static readonly ConditionalWeakTable<XmlDocument, QTV> Documents = new ConditionalWeakTable<XmlDocument, QTV>();

        protected QTV(XmlDocument document)
        {
            UD = document;
            Documents.Remove(document);
            Documents.Add(document, this);
        }

        // The constructor registers the new one.
        public static QTV For(XmlDocument document) => Documents.TryGetValue(document, out QTV known) ? known : new QTV(document);

        public XmlDocument UD { get; }

        public HAL AG { get; } = new HAL();

        public HAL AnalysisCaseLog => AG;

        public HAL LogFile => AG;

        // The element each object was read from.
        public Dictionary<object, XmlElement> PG { get; } = new Dictionary<object, XmlElement>(new SameObject());

        public static LBO CurrentVersion => new LBO(typeof(QTV).Assembly.GetName().Version);

        // The version written on the root element, else this program's.
        public LBO FG
        {
            get
            {
                string text = UD.DocumentElement?.GetAttribute("Version");
                return Version.TryParse(text, out Version version) ? new LBO(version) : CurrentVersion;
            }
        }

        public RQV EG() => this as RQV ?? throw new InvalidOperationException("This document has no data store.");

        // The key under which an item named in the document is found in the database.
        public T OG<T>(object P, T TT) => TT;

        private sealed class SameObject : IEqualityComparer<object>
        {
            bool IEqualityComparer<object>.Equals(object x, object y) => ReferenceEquals(x, y);

            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
