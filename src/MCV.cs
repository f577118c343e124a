namespace CALLEMEX
{
    // An FCA input file, by its name.
    public sealed class MCV
    {
        public MCV(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; }
    }
}
