// Stand-in for WW.Cad.Model.Entities.DxfEntity of the WW.Cad DXF library: an entity on a named layer.
using System.Globalization;
using System.IO;

namespace WW.Cad.Model.Entities
{
    public abstract class DxfEntity
    {
        public string Layer { get; set; } = "0";

        internal abstract void Write(TextWriter writer);

        internal static void Pair(TextWriter writer, int code, object value)
        {
            writer.WriteLine(code);
            writer.WriteLine(value is double d ? d.ToString("R", CultureInfo.InvariantCulture) : value.ToString());
        }
    }
}
