using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    /// <summary>
    /// The manufactured tooth geometry of a conical gear from its two machined flanks (the first
    /// and the second flank as the mesh analysis gives them), drawn as the flank surfaces of every
    /// tooth.
    /// </summary>
    public sealed class JPU : IPU
    {
        private readonly HRU firstFlank;
        private readonly HRU secondFlank;

        public JPU(HRU P, HRU TT) : base(P.LT)
        {
            firstFlank = P;
            secondFlank = TT;
            DXM = ((SOU)GXM.JIGT[0]).FUL;
            MUCT();
        }

        public JPU(JPU P) : base(P)
        {
            firstFlank = P.firstFlank;
            secondFlank = P.secondFlank;
            DXM = P.DXM;
            MUCT();
        }

        public override COM HKL() => new JPU(this);

        protected override QZP[,] UKL => firstFlank.IT;

        protected override QZP[,] MKL => secondFlank.IT;

        // Both flank surfaces of one tooth, turned to each of the GXM.SYO tooth positions.
        protected override PGE TKL(TaskProgress P)
        {
            P.IncrementProgress(1);
            FGE tooth = new FGE();
            tooth.IT(new NGE(new CDE(UKL).SBTT));
            tooth.IT(new NGE(new CDE(MKL).SBTT));

            FGE result = new FGE();
            for (int index = 0; index < GXM.SYO; ++index)
            {
                result.IT(CGE.GT(tooth, EUCT(index)));
            }
            result.PT();
            return new OGE(result);
        }
    }
}
