// Stand-in for WW.Cad.IO.DxfWriter of the WW.Cad DXF library: writes a model as a plain ASCII DXF file.
using System.IO;
using WW.Cad.Model;
using WW.Cad.Model.Entities;

namespace WW.Cad.IO
{
    public static class DxfWriter
    {
        public static void Write(string fileName, DxfModel model)
        {
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                Write(writer, model);
            }
        }

        public static void Write(TextWriter writer, DxfModel model)
        {
            DxfEntity.Pair(writer, 0, "SECTION");
            DxfEntity.Pair(writer, 2, "ENTITIES");
            foreach (DxfEntity entity in model.Entities)
            {
                entity.Write(writer);
            }
            DxfEntity.Pair(writer, 0, "ENDSEC");
            DxfEntity.Pair(writer, 0, "EOF");
        }
    }
}
