/*
 * Reads streams to text or bytes, and files to and from byte arrays.
 */
using System.IO;

namespace CALLEMEX
{
    public static class StreamUtility
    {
        public static string ReadToString(Stream stream)
        {
            // Reads from the current position, honouring a byte order mark and otherwise using
            // UTF-8; leaveOpen keeps the caller's stream open.
            using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8, true, 4096, true))
            {
                return reader.ReadToEnd();
            }
        }

        public static byte[] ReadToByteArray(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        public static byte[] ReadFileBytes(string fileName) => File.ReadAllBytes(fileName);

        /// <summary>
        /// Null data writes an empty file.
        /// </summary>
        public static void WriteFileBytes(byte[] data, string fileName) => File.WriteAllBytes(fileName, data ?? new byte[0]);
    }
}
