namespace CALLEMEX
{
    // A value with a name.
    public class JAL<T>
    {
        public JAL(string name, T value)
        {
            Name = name;
            TVY = value;
        }

        public string Name { get; }

        public T TVY { get; }
    }
}
