namespace CALLEMEX
{
    // The design group of a planetary gear set, a cylindrical one; it also places the planets.
    public interface CUM : GQG
    {
        void MXL(KUM P);
    }
}
