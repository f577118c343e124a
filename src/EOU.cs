using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Concept Gear Mesh Design")]
    public sealed class EOU : CCU
    {
        public EOU()
        {
        }

        public EOU(JCU P, JCU TT, int GT, int DT) : base(P, TT, GT, DT)
        {
        }

        // Ratio of the numbers of teeth of the gear and of the gear it meshes with.
        public override double WGL(JCU P) => (double)P.SYO / OTGT(P).SYO;
    }
}
