/*
 * Reads a dotted property path by reflection: MT starts at Owner.VIY, follows each named instance
 * property, public or not, and casts the last value to T.
 */
using System;
using System.Reflection;

namespace CALLEMEX
{
    public sealed class DDL
    {
        public DDL(ATL owner, string path)
        {
            Owner = owner;
            // A null path becomes empty, so MT then returns Owner.VIY itself, cast to T.
            Path = path ?? string.Empty;
        }

        public ATL Owner { get; }

        public string Path { get; }

        public T MT<T>()
        {
            object current = Owner.VIY;
            foreach (string step in Path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
                current = current.GetType().GetProperty(step, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(current, null);
            return (T)current;
        }
    }
}
