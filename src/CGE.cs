namespace CALLEMEX
{
    // Rigid moves of curves, wires and shells: turns about the z axis and shifts.
    public static class CGE
    {
        public static LGE GT(LGE P, double TT) => P.Transformed(CQN.Rotation(TT));

        public static FGE GT(FGE P, double TT) => P.Transformed(CQN.Rotation(TT));

        public static LGE TT(LGE P, ref QZP TT) => P.Transformed(CQN.Translation(TT));

        public static XGE TT(XGE P, ref QZP TT) => P.Transformed(CQN.Translation(TT));
    }
}
