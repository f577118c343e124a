using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// The optimisation data of a cylindrical gear set (for gears optimisation and design
    /// exploration): its gears and clones with their places, and its meshes. A change of one
    /// mesh's centre distance is made by moving the gears that hang on one side of it along the
    /// line of centres.
    /// </summary>
    public sealed class RZM
    {
        private readonly List<GZM> parts = new List<GZM>();

        private readonly List<UZM> meshes = new List<UZM>();

        // The mesh whose centre distance is being changed.
        private UZM changed;

        // The gears that the change moves, and how far.
        private List<GZM> moving;

        private UZP shift;

        public IEnumerable<GZM> AT => parts;

        public IEnumerable<UZM> IT => meshes;

        // Adds a gear or clone: its name, gear ID, place and clone index.
        public GZM PT(string P, int TT, UZP GT, int DT)
        {
            GZM part = new GZM(P, TT, GT, DT);
            parts.Add(part);
            return part;
        }

        // The gear or clone of the name.
        public GZM FT(string P) => parts.FirstOrDefault(part => part.Name == P);

        // Adds a mesh between two gears.
        public UZM NT(GZM P, GZM TT)
        {
            UZM mesh = new UZM(P, TT);
            meshes.Add(mesh);
            return mesh;
        }

        // Takes the mesh whose centre distance is to change.
        public void OT(UZM P)
        {
            changed = P;
            moving = null;
        }

        /// <summary>
        /// Whether the changed mesh can be given the centre distance P by moving the gears on one
        /// side of it (the second gear's, or with TT the first gear's) and nothing else: those
        /// gears must not reach the other side through another mesh, and none of them may be
        /// held in place. When it can, the move is kept for FG.
        /// </summary>
        public bool QG(double P, bool TT)
        {
            moving = null;
            if (changed == null || double.IsNaN(P) || P <= 0.0)
            {
                return false;
            }
            GZM from = TT ? changed.QT : changed.JT;
            GZM to = TT ? changed.JT : changed.QT;
            List<GZM> side = new List<GZM> { to };
            for (int i = 0; i < side.Count; i++)
            {
                foreach (UZM mesh in meshes.Where(m => m != changed))
                {
                    GZM other = mesh.JT == side[i] ? mesh.QT : mesh.QT == side[i] ? mesh.JT : null;
                    if (other == null || side.Contains(other))
                    {
                        continue;
                    }
                    if (other == from)
                    {
                        return false;
                    }
                    side.Add(other);
                }
            }
            if (side.Any(part => part.WT))
            {
                return false;
            }
            UZP line = UZP.HVIT(to.Position, from.Position);
            double distance = line.XEY;
            if (distance <= 0.0)
            {
                return false;
            }
            shift = UZP.SOIT((P - distance) / distance, line);
            moving = side;
            return true;
        }

        // Makes the move that QG found; the moved gears are shown coloured.
        public void FG()
        {
            if (moving == null)
            {
                return;
            }
            foreach (GZM part in moving)
            {
                part.Position = UZP.FUCT(part.Position, shift);
                part.DG = true;
            }
            changed.OT = moving.ToList();
            moving = null;
        }
    }
}
