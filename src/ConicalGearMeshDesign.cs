namespace CALLEMEX
{
    public abstract class ConicalGearMeshDesign : WIU
    {
        protected ConicalGearMeshDesign(DCU P) : base(P)
        {
        }

        protected ConicalGearMeshDesign(JCU P, JCU TT, int GT, int DT) : base(P, TT, GT, DT)
        {
        }
    }
}
