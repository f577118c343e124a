namespace CALLEMEX
{
    // One section of a hob: the profile swept to its place, its flanks and fillets, and its surface.
    public sealed class PCD
    {
        // The number of the section along the hob; sections are sorted by it first.
        public int NT { get; set; }

        // The number of the hob tooth the section belongs to.
        public int PT { get; set; }

        // The sweep that places the profile.
        public KGE IT { get; set; }

        // The whole profile, the leading and trailing flanks and the first and second fillets.
        public GSM AT { get; set; }
        public GSM KT { get; set; }
        public GSM CT { get; set; }
        public GSM FT { get; set; }
        public GSM XT { get; set; }

        public UNM RT { get; set; }
    }
}
