/*
 * An XML document, loaded from a file or empty, that objects are written to and read from, with
 * binary data held in memory beside the elements until saving. DT hands out a MemoryStream for an
 * element attribute; QD reads the data back, from memory when the same document still holds it,
 * otherwise by decoding the attribute; RD compresses every stream into its attribute and writes
 * the file. Dispose releases the streams and JG.
 */
namespace CALLEMEX
{
    using CALLEMEX.MastaAPIUtility;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// An XML document that objects are written to and read from, with binary data streams kept
    /// beside the elements that name them.
    /// </summary>
    public class RQV : QTV, IDisposable
    {
        /// <summary>
        /// Keyed by element reference plus attribute name, so the same attribute on two elements
        /// gets two streams, and a repeated DT call on one pair replaces the earlier entry.
        /// </summary>
        private readonly Dictionary<Tuple<XmlElement, string>, MemoryStream> streams = new Dictionary<Tuple<XmlElement, string>, MemoryStream>();

        public RQV()
            : base(new XmlDocument())
        {
        }

        public RQV(string P, Func<IEnumerable<string>, string> TT, ExternalFullFEFileOption GT)
            : this()
        {
            UD.Load(P);
        }

        public RQV(string P, bool TT, bool GT, string DT, ExternalFullFEFileOption ET)
            : this()
        {
        }

        public ZEV JG { get; set; }

        public void BD() => PG.Clear();

        // Makes the object that the element's Type attribute (else its name) stands for.
        public T VG<T>(IDictionary P, XmlElement TT) where T : class
        {
            // The Type attribute wins over the element name, so <Item Type="Gear"/> looks up Gear.
            string name = TT.HasAttribute("Type") ? TT.GetAttribute("Type") : TT.Name;
            object entry = P.Contains(name) ? P[name] : null;
            if (entry == null) return null;
            // The entry can be the factory itself or an object whose instance fields hold one,
            // such as a closure; the first matching field is used, and no match gives null.
            var factory = entry as Func<XmlElement, T>
                ?? entry.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
                    .Select(field => field.GetValue(entry)).OfType<Func<XmlElement, T>>().FirstOrDefault();
            return factory?.Invoke(TT);
        }

        // A stream for data named by an attribute of the element; the data is stored in the file when it is saved.
        public Stream DT(string P, CompressionLevel TT, bool GT, XmlElement element, string attribute, bool FT, bool HT)
        {
            var stream = new MemoryStream();
            streams[Tuple.Create(element, attribute)] = stream;
            // P is written as a placeholder until RD overwrites the attribute with the encoded
            // data.
            element.SetAttribute(attribute, P);
            return stream;
        }

        public static bool QD(XmlElement P, string TT, out Stream GT)
        {
            GT = null;
            if (P?.OwnerDocument == null || !P.HasAttribute(TT)) return false;
            if (For(P.OwnerDocument) is RQV document && document.streams.TryGetValue(Tuple.Create(P, TT), out MemoryStream stored))
            {
                // A copy of the bytes is returned, so the caller's reads neither move nor share
                // the stored stream.
                GT = new MemoryStream(stored.ToArray());
                return true;
            }
            try
            {
                // Saved data is base64 text of a raw Deflate stream, the form RD writes.
                using (var compressed = new MemoryStream(Convert.FromBase64String(P.GetAttribute(TT))))
                using (var inflater = new DeflateStream(compressed, CompressionMode.Decompress))
                {
                    var data = new MemoryStream();
                    inflater.CopyTo(data);
                    data.Position = 0;
                    GT = data;
                    return true;
                }
            }
            catch (FormatException)
            {
                // Attribute text that is not base64 yields false instead of an exception.
                return false;
            }
        }

        // Saves the document, with the data streams compressed into their attributes.
        public void RD(string P, TaskProgress TT)
        {
            foreach (var entry in streams)
            {
                using (var compressed = new MemoryStream())
                {
                    // leaveOpen keeps the compressed stream usable after the deflater is disposed,
                    // and that disposal must come first because it writes the final block before
                    // ToArray runs.
                    using (var deflater = new DeflateStream(compressed, CompressionLevel.Optimal, true))
                    {
                        byte[] data = entry.Value.ToArray();
                        deflater.Write(data, 0, data.Length);
                    }
                    // Streams stay registered after saving, so a later RD compresses their current
                    // contents again.
                    entry.Key.Item1.SetAttribute(entry.Key.Item2, Convert.ToBase64String(compressed.ToArray()));
                }
            }
            // An existing Version attribute is kept; only a missing one is set to CurrentVersion.
            if (UD.DocumentElement != null && !UD.DocumentElement.HasAttribute("Version"))
                UD.DocumentElement.SetAttribute("Version", CurrentVersion.ToString());
            UD.Save(P);
        }

        public void Dispose()
        {
            (JG as IDisposable)?.Dispose();
            // After this, QD can only decode from the attributes, since the in-memory copies are
            // gone.
            foreach (var stream in streams.Values) stream.Dispose();
            streams.Clear();
        }
    }
}
