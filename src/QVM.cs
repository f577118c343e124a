namespace CALLEMEX
{
    using OpenTK.Graphics;
    using OpenTK.Graphics.OpenGL;
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    /// <summary>
    /// Immediate-mode OpenGL drawing helpers.
    /// </summary>
    public static class QVM
    {
        /// <summary>Keeps the model-view matrix from the start to the end of a using block.</summary>
        public sealed class GVM : IDisposable
        {
            public GVM() => GL.PushMatrix();

            public void Dispose() => GL.PopMatrix();
        }

        /// <summary>Brackets the vertices of one primitive.</summary>
        public sealed class HVM : IDisposable
        {
            public HVM(PrimitiveType P) => GL.Begin(P);

            public void Dispose() => GL.End();
        }

        private static bool outline;

        // Surfaces are drawn as outlines while set, else filled.
        public static bool QU
        {
            get => outline;
            set
            {
                outline = value;
                GL.PolygonMode(MaterialFace.FrontAndBack, value ? PolygonMode.Line : PolygonMode.Fill);
            }
        }

        public static void OG(Color P, bool TT = false)
        {
            GL.Color4(P);
            if (TT) GL.Material(MaterialFace.FrontAndBack, MaterialParameter.AmbientAndDiffuse, new Color4(P.R, P.G, P.B, P.A));
        }

        public static void ZT(Color P) => GL.Color4(P);

        public static void DG(QZP P) => GL.Vertex3(P.QOA, P.ROA, P.IOA);

        public static void DG(ref QZP P) => DG(P);

        public static void HG(QZP P) => GL.Translate(P.QOA, P.ROA, P.IOA);

        // Applies the rigid transform P to the model-view matrix.
        public static void HG(BBP P)
        {
            QZP origin = P.LJIT;
            QZP x = QZP.SOIT(P, new QZP(1, 0, 0)), y = QZP.SOIT(P, new QZP(0, 1, 0)), z = QZP.SOIT(P, new QZP(0, 0, 1));
            GL.MultMatrix(new[]
            {
                x.QOA - origin.QOA, x.ROA - origin.ROA, x.IOA - origin.IOA, 0,
                y.QOA - origin.QOA, y.ROA - origin.ROA, y.IOA - origin.IOA, 0,
                z.QOA - origin.QOA, z.ROA - origin.ROA, z.IOA - origin.IOA, 0,
                origin.QOA, origin.ROA, origin.IOA, 1,
            });
        }

        // Saves the drawing state; OD or PD restores it.
        public static void AD() => GL.PushAttrib(AttribMask.AllAttribBits);

        public static void OD() => GL.PopAttrib();

        public static void PD() => GL.PopAttrib();

        // Restores the defaults that drawings change.
        public static void NG()
        {
            GL.Enable(EnableCap.CullFace);
            GL.Enable(EnableCap.Lighting);
            GL.LineWidth(1f);
            GL.Color4(Color.White);
        }

        public static void KG(ref QZP P, double TT) => KG(P, TT);

        // A small octahedron of radius TT at P.
        public static void KG(QZP P, double TT)
        {
            var corners = new[] { new[] { 1.0, 0, 0 }, new[] { 0, 1.0, 0 }, new[] { -1.0, 0, 0 }, new[] { 0, -1.0, 0 } };
            using (new HVM(PrimitiveType.Triangles))
            {
                foreach (double pole in new[] { 1.0, -1.0 })
                {
                    for (int i = 0; i < 4; i++)
                    {
                        double[] a = corners[i], b = corners[(i + 1) % 4];
                        GL.Normal3(a[0] + b[0], a[1] + b[1], pole);
                        GL.Vertex3(P.QOA, P.ROA, P.IOA + pole * TT);
                        GL.Vertex3(P.QOA + a[0] * TT, P.ROA + a[1] * TT, P.IOA);
                        GL.Vertex3(P.QOA + b[0] * TT, P.ROA + b[1] * TT, P.IOA);
                    }
                }
            }
        }

        public static void LG(QZP[,] P) => Surface(P.GetLength(0), P.GetLength(1), (i, j) => P[i, j], null);

        // A surface coloured by the value at each point through the colour scale GT.
        public static void LG(List<List<QZP>> P, List<List<double>> TT, VVP GT) =>
            Surface(P.Count, P.Count == 0 ? 0 : P[0].Count, (i, j) => P[i][j], (i, j) => GL.Color4(GT.get_XT(TT[i][j])));

        private static void Surface(int rows, int columns, Func<int, int, QZP> point, Action<int, int> colour)
        {
            using (new HVM(PrimitiveType.Quads))
            {
                for (int i = 0; i + 1 < rows; i++)
                {
                    for (int j = 0; j + 1 < columns; j++)
                    {
                        QZP a = point(i, j), b = point(i + 1, j), c = point(i + 1, j + 1), d = point(i, j + 1);
                        double ux = c.QOA - a.QOA, uy = c.ROA - a.ROA, uz = c.IOA - a.IOA;
                        double vx = d.QOA - b.QOA, vy = d.ROA - b.ROA, vz = d.IOA - b.IOA;
                        GL.Normal3(uy * vz - uz * vy, uz * vx - ux * vz, ux * vy - uy * vx);
                        foreach (var (k, l, p) in new[] { (i, j, a), (i + 1, j, b), (i + 1, j + 1, c), (i, j + 1, d) })
                        {
                            colour?.Invoke(k, l);
                            DG(p);
                        }
                    }
                }
            }
        }

        // The cutter body, a cylinder of outer diameter P, inner diameter TT and length GT, for a drawing
        // limited to the angles from DT through ET; the cylinder object has no angular range, so it is whole.
        public static COM KU(double P, double TT, double GT, double DT, double ET) => new SNM(P, TT, GT, true);

        // Compiles what TT draws into the display list P, replacing the one it held.
        public static void MU(ref HWM P, Action TT)
        {
            HU(ref P);
            int id = GL.GenLists(1);
            GL.NewList(id, ListMode.Compile);
            TT();
            GL.EndList();
            P = new HWM(id);
        }

        public static void HU(ref HWM P)
        {
            if (HWM.ET(P)) GL.DeleteLists(P.Id, 1);
            P = null;
        }

        public static void BD(HWM P)
        {
            if (HWM.ET(P)) GL.CallList(P.Id);
        }
    }
}
