using System;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using CALLEMEX.NodalAnalysis;
using OpenTK.Graphics.OpenGL;

namespace CALLEMEX
{
    /// <summary>
    /// The root fillet stresses of one tooth of a gear at one rotation of a load distribution: a
    /// stress tensor at each node of the gear model's fillet grid (PQU.NXRT), by face width row
    /// and position along the fillet.
    /// </summary>
    public sealed class LGU
    {
        private readonly QZP[,] positions;

        public LGU(int P, PQU TT, PHU GT, RTU DT)
        {
            AT = P;
            KT = TT;
            PT = GT;
            RT = DT;
            CT = new Vector6D[TT.RART, TT.WXRT];
            positions = new QZP[TT.RART, TT.WXRT];
        }

        /// <summary>The index of the tooth along the contact path.</summary>
        public int AT { get; }

        /// <summary>The gear model whose fillet grid the results are on.</summary>
        public PQU KT { get; }

        /// <summary>The gear the results are of.</summary>
        public PHU PT { get; }

        /// <summary>The load distribution the results belong to.</summary>
        public RTU RT { get; }

        /// <summary>The stress tensor at each fillet node (xx, yy, zz, xy, yz, zx); null where
        /// there is none.</summary>
        public Vector6D[,] CT { get; }

        /// <summary>Sets the stress DT at the fillet node of row P and column TT, at position GT.</summary>
        public void XT(int P, int TT, ref QZP GT, Vector6D DT)
        {
            positions[P, TT] = GT;
            CT[P, TT] = DT;
        }

        /// <summary>The value of the result type TT of a stress tensor.</summary>
        public static double FT(Vector6D P, StressResultsType TT)
        {
            switch (TT)
            {
                case StressResultsType.VonMisesStress:
                case StressResultsType.Stress_von_Mises:
                case StressResultsType.VMS:
                    return P.VonMisesStress;
                case StressResultsType.MaxPrincipalStress:
                case StressResultsType.Principal_Stress_1:
                case StressResultsType.RootStress:
                    return P.PrincipalStresses()[0];
                case StressResultsType.MidPrincipalStress:
                    return P.PrincipalStresses()[1];
                case StressResultsType.MinPrincipalStress:
                    return P.PrincipalStresses()[2];
                case StressResultsType.X:
                    return P.X;
                case StressResultsType.Y:
                    return P.Y;
                case StressResultsType.Z:
                    return P.Z;
                case StressResultsType.ThetaX:
                    return P.ThetaX;
                case StressResultsType.ThetaY:
                    return P.ThetaY;
                case StressResultsType.ThetaZ:
                    return P.ThetaZ;
                default:
                    throw JMV.EG(TT);
            }
        }

        /// <summary>
        /// The values of the result type TT over the fillet grid, by row and column. With GT the
        /// columns of flank B are read from the other end, so that on both flanks column 0 is
        /// the same end of the fillet; nodes without a result give NaN.
        /// </summary>
        public double[,] VT(GearFlanks P, StressResultsType TT, bool GT)
        {
            int rows = CT.GetLength(0), columns = CT.GetLength(1);
            var values = new double[rows, columns];
            bool reversed = GT && P == GearFlanks.FlankB;
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    Vector6D stress = CT[row, reversed ? columns - 1 - column : column];
                    values[row, column] = stress == null ? double.NaN : FT(stress, TT);
                }
            }
            return values;
        }

        /// <summary>
        /// Draws the fillet as quadrilaterals between neighbouring nodes, each corner coloured by
        /// the value of the result type TT on the colour scale P.
        /// </summary>
        public void WT(VVP P, StressResultsType TT)
        {
            int rows = CT.GetLength(0), columns = CT.GetLength(1);
            for (int row = 0; row + 1 < rows; row++)
            {
                for (int column = 0; column + 1 < columns; column++)
                {
                    int[,] corners = { { row, column }, { row + 1, column }, { row + 1, column + 1 }, { row, column + 1 } };
                    bool complete = true;
                    for (int i = 0; i < 4; i++)
                        complete &= CT[corners[i, 0], corners[i, 1]] != null;
                    if (!complete)
                        continue;
                    using (new QVM.HVM(PrimitiveType.Quads))
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            GL.Color3(P.get_XT(FT(CT[corners[i, 0], corners[i, 1]], TT)));
                            QVM.DG(ref positions[corners[i, 0], corners[i, 1]]);
                        }
                    }
                }
            }
        }
    }
}
