namespace CALLEMEX
{
    // A named drawing whose elements sit in one root group.
    public class YBM : UBM
    {
        public YBM(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public string DrawingName => Name;
        public TBM FIIT { get; } = new TBM();

        public VYM EOV(params string[] options) => new VYM(FIIT, true);
    }
}
