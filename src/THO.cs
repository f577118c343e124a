using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// The FE model of a gear: its 3D mesh and the stiffness assembled from it.
    /// </summary>
    public sealed class THO
    {
        private readonly BIN mesh;
        private BOO stiffness;

        public THO(BIN P)
        {
            mesh = P;
        }

        private readonly HPN section;
        private readonly GIP material;

        /// <summary>
        /// The plane strain model of a gear section: the mesh P (numbered in its order) of the
        /// material TT.
        /// </summary>
        public THO(HPN P, GIP TT)
        {
            section = P;
            material = TT;
        }

        /// <summary>The stiffness of the model over the translations of its nodes, assembled once.</summary>
        public BOO LTYT => stiffness ?? (stiffness = section != null ? PlaneStiffness() : mesh.UT());

        /// <summary>The number of nodes of the model.</summary>
        public int WOW => section != null ? section.AT.Count : mesh.AT.Count;

        /// <summary>
        /// The plane strain stiffness of the section over x and y of each node (node by node), with
        /// the mesh it comes from, its material and its node order kept on it.
        /// </summary>
        private BOO PlaneStiffness()
        {
            section.AT.OT();
            var nodes = section.AT.Select(node => new LNO(node)).ToList();
            var properties = new LLO<POO> { new POO(material) };
            var elements = new System.Collections.Generic.List<ONO>();
            var matrix = new BOO(2 * nodes.Count);
            foreach (OIN element in section.KT)
            {
                var corners = element.AT.Count >= 8 ? element.AT.Take(8).ToList() : element.AT.Take(4).ToList();
                elements.Add(new ONO(corners.Select(node => nodes[node.CQWT]).ToList(), 1));
                double[,] k = QON.KT(corners.Select(node => node.FAUG.QOA).ToList(), corners.Select(node => node.FAUG.ROA).ToList(), material.ELO, material.DWHT);
                for (int i = 0; i < corners.Count; i++)
                    for (int j = 0; j < corners.Count; j++)
                        for (int r = 0; r < 2; r++)
                            for (int s = 0; s < 2; s++)
                            {
                                int row = 2 * corners[i].CQWT + r, column = 2 * corners[j].CQWT + s;
                                // Each pair off the diagonal is added once, as it stands for its mirror.
                                if (row <= column)
                                    matrix.ET(row, column, k[2 * i + r, 2 * j + s]);
                            }
            }
            matrix.TC = new XON(elements, nodes);
            matrix.FGT = properties;
            matrix.PM = Enumerable.Range(0, nodes.Count).ToArray();
            return matrix;
        }

        /// <summary>The box that holds the model's nodes.</summary>
        public PNM VQEG()
        {
            var points = (section != null ? (YIN)section : mesh).AT.Where(node => node != null).Select(node => node.FAUG).ToList();
            if (points.Count == 0)
                return new PNM(QZP.KOA, new EZP(0, 0, 0));
            var origin = new QZP(points.Min(p => p.QOA), points.Min(p => p.ROA), points.Min(p => p.IOA));
            var size = new EZP(points.Max(p => p.QOA) - origin.QOA, points.Max(p => p.ROA) - origin.ROA, points.Max(p => p.IOA) - origin.IOA);
            return new PNM(origin, size);
        }
    }
}
