namespace CALLEMEX
{
    // Marks the profile shift coefficient among the ways of giving a tooth thickness (JGM<MPV>).
    public sealed class MPV
    {
    }
}
