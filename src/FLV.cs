using System;

namespace CALLEMEX
{
    // A named chart of a report, drawn when it is asked for.
    public sealed class FLV
    {
        private readonly Func<FZV> render;

        public FLV(string name, Func<FZV> render)
        {
            Name = name;
            this.render = render;
        }

        public string Name { get; }

        public FZV Render() => render();

        public override string ToString() => Name;
    }
}
