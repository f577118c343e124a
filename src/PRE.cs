/*
 * A named LRE; the parameterless constructor leaves Name null.
 */
namespace CALLEMEX
{
    public class PRE : LRE
    {
        public PRE()
        {
        }

        public PRE(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
