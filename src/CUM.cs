namespace CALLEMEX
{
    // The design group of a planetary gear set; it also places the planets.
    public interface CUM : FQG
    {
        void MXL(KUM P);
    }
}
