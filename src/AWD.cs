namespace CALLEMEX
{
    /// <summary>
    /// A cutter definition that gives its drawing and the tool path it cuts a gear with.
    /// </summary>
    public interface AWD
    {
        VYM EOV(params string[] options);

        HSD QPV(ZZU input, SBD settings);
    }
}
