using System;

namespace CALLEMEX
{
    // The shared notice that the gear has changed; watchers combine their handlers into Changed.
    public sealed class GearStatus
    {
        public static GearStatus DirtyGearInstance { get; } = new GearStatus();

        public EventHandler Changed { get; set; }
    }
}
