using System.Collections.Generic;
using CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry;

namespace CALLEMEX
{
    // Micro geometry of a flank from an LDP file: its kind, the profile traces with their face
    // width positions and the lead traces with their profile positions.
    public sealed class XEM
    {
        public LdpExternalMicroGeometryType KG { get; set; }

        public List<double> IG { get; } = new List<double>();

        public List<CEN> JG { get; } = new List<CEN>();

        public List<double> PG { get; } = new List<double>();

        public List<CEN> QG { get; } = new List<CEN>();

        public int FG => JG.Count;

        public int XG => QG.Count;
    }
}
