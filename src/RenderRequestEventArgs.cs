/*
 * Event data carrying the GearDesignComponent a render request concerns, fixed at construction.
 */
using System;

namespace CALLEMEX
{
    public class RenderRequestEventArgs : EventArgs
    {
        public RenderRequestEventArgs(GearDesignComponent component)
        {
            Component = component;
        }

        public GearDesignComponent Component { get; }
    }
}
