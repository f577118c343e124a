using System.IO;
using CALLEMEX.Utility.Reflection;

namespace CALLEMEX
{
    public static class EmbeddedResources
    {
        /// <summary>
        /// The text of the resource <paramref name="fileName"/> embedded under <paramref name="resourceNamespace"/>.
        /// Every Callemex assembly is built into this one.
        /// </summary>
        public static string ReadText(CallemexAssembly assembly, string resourceNamespace, string fileName)
        {
            string name = resourceNamespace + "." + fileName;
            using (Stream stream = typeof(EmbeddedResources).Assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException("The embedded resource " + name + " was not found.", name);
                }

                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
