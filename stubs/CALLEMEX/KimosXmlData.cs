using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// A conical set design imported from a KIMoS or GEMS XML file: the file, its header and the
    /// set's geometry, read from the file's elements by name wherever they stand in it.
    /// </summary>
    public class KimosXmlData
    {
        public KimosXmlData()
        {
        }

        public KimosXmlData(string fileName) : this(XDocument.Load(fileName))
        {
            MT = fileName;
        }

        public KimosXmlData(XDocument document)
        {
            Document = document;
            Offset = Value("Offset");
            GearData.MeanNormalModule = Value("MeanNormalModule");
            Cutter.NumberOfBladeGroups = (int)Value("NumberOfBladeGroups", 0.0);
            ThicknessData.ThicknessFactor = Value("ThicknessFactor");
            RT.QG = Value("OuterTransverseModule");
            RT.EG = Value("OuterConeDistance");
            RT.PT = Value("MeanConeDistance");
            // The file gives the pressure angle in degrees.
            RT.PressureAngle = Value("PressureAngle") * System.Math.PI / 180.0;
            QT.ZG = document.Descendants().FirstOrDefault(e => e.Name.LocalName == "HandOfSpiral")?.Value;
        }

        // The imported file's name.
        public string MT { get; set; }

        // The file as read.
        public XDocument Document { get; }

        public ImportedConicalDesignHeader QT { get; set; } = new ImportedConicalDesignHeader();

        public ImportedConicalSetGeometry RT { get; set; } = new ImportedConicalSetGeometry();

        // The hypoid offset; zero for a bevel set.
        public double Offset { get; }

        public KimosGearData GearData { get; } = new KimosGearData();

        public KimosCutterData Cutter { get; } = new KimosCutterData();

        public KimosThicknessData ThicknessData { get; } = new KimosThicknessData();

        /// <summary>
        /// Keeps the imported file with the saved design, where the design's constructor reads it
        /// back (its "KIMOSFileName" attribute).
        /// </summary>
        public void WriteTo(XmlElement element)
        {
            if (Document == null)
            {
                return;
            }
            using (var stream = new DocumentZipContainer(element.OwnerDocument).OpenWriteFile("Kimos xml file.xml", Utility.Zip.CompressionLevel.BestCompression, false, element, "KIMOSFileName", false, false))
            {
                Document.Save(stream);
            }
        }

        // The first element of the name in the file, as a number; the fallback where it has none.
        private double Value(string name, double fallback = double.NaN)
        {
            XElement found = Document.Descendants().FirstOrDefault(e => e.Name.LocalName == name);
            return found != null && double.TryParse(found.Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double value) ? value : fallback;
        }
    }
}
