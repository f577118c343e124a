/*
 * Holds an owner, a translatable category and a name, all fixed at construction; its text form is
 * only the name.
 */
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    public sealed class ILV
    {
        public ILV(object owner, TranslatableString0Parameters category, string name)
        {
            Owner = owner;
            Category = category;
            Name = name;
        }

        public object Owner { get; }

        public TranslatableString0Parameters Category { get; }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
