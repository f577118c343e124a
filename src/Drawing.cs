using System;

namespace CALLEMEX
{
    // A cached drawing of a component; disposing it lets go of what it shows.
    public class Drawing : VYM, IDisposable
    {
        public void Dispose()
        {
            Children.Clear();
            TAIT.Elements.Clear();
        }
    }
}
