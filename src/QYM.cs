namespace CALLEMEX
{
    // A drawing of several frames, one shown at a time, under a title.
    public interface QYM
    {
        int GT { get; }

        VYM DT(int index, params string[] options);

        string UT { get; }
    }
}
