namespace CALLEMEX
{
    // The file versions from which the layout of a saved design changed; a file older than one
    // of them is read the old way. The code names only their order (CT not after AT), not the
    // versions of the program that brought them in, so each stands at this program's own
    // version: the files it writes are read as new, a file from an older build as old.
    public static class ZGV
    {
        // Manufacturing configurations held by the set, no longer by each micro geometry.
        public static LBO IT => QTV.CurrentVersion;

        // Root gear and tooth thickness definitions kept with the set.
        public static LBO MT => QTV.CurrentVersion;

        // Thickness specifications re-solved once all gears are read; the start of the span in
        // which a finish stock may lack its average value.
        public static LBO CT => QTV.CurrentVersion;

        // The end of that span; tolerance input options carry the nominal input type.
        public static LBO AT => QTV.CurrentVersion;

        // The profile shift distribution rule saved with the set.
        public static LBO ST => QTV.CurrentVersion;

        // The layout of a saved FE model; one saved before it is to be made again.
        public static LBO FEModelVersion => QTV.CurrentVersion;
    }
}
