namespace CALLEMEX
{
    // Something that can be drawn: its drawing name and the drawing for the selected options.
    public interface UBM
    {
        string DrawingName { get; }
        VYM EOV(params string[] options);
    }
}
