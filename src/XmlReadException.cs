using System;

namespace CALLEMEX
{
    /// <summary>
    /// XML that could not be read.
    /// </summary>
    public class XmlReadException : Exception
    {
        public XmlReadException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
