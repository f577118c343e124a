namespace CALLEMEX
{
    /// <summary>
    /// The geometry of one gear of a conical set design imported from a KIMoS or GEMS XML file,
    /// as the gear reads it while its set takes imported data.
    /// </summary>
    public class ImportedConicalGearGeometry
    {
        // Face width, outer tip diameter, pitch apex to crown and pitch diameter.
        public double JT { get; set; }

        public double FG { get; set; }

        public double AG { get; set; }

        public double JG { get; set; }

        // Face angles (as the gear's REL and SEL read them), root angle and mean spiral angle.
        public double XG { get; set; }

        public double MT { get; set; }

        public double NG { get; set; }

        public double NT { get; set; }

        // Outer dedendum (as LEL reads it), outer and mean cone distance, crown and front crown to
        // crossing point, root and face apex to crossing point (as QJL and JJL read them).
        public double DG { get; set; }

        public double EG { get; set; }

        public double PT { get; set; }

        public double TG { get; set; }

        public double QT { get; set; }

        public double OG { get; set; }

        public double ET { get; set; }

        // Mean dedendum (as UQL reads it), mean addendum, mean dedendum (as ZEL reads it), outer
        // whole depth and outer working depth.
        public double HG { get; set; }

        public double KT { get; set; }

        public double XT { get; set; }

        public double RG { get; set; }

        public double KG { get; set; }
    }
}
