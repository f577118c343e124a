namespace CALLEMEX
{
    /// <summary>
    /// A gear (or clone) in the optimisation data of a cylindrical gear set: where it stands and
    /// how it is shown.
    /// </summary>
    public sealed class GZM
    {
        public GZM(string P, int TT, UZP GT, int DT)
        {
            Name = P;
            PT = TT;
            Position = GT;
            XT = DT;
        }

        // The gear's or clone's name.
        public string Name { get; }

        // The gear's ID in its set.
        public int PT { get; }

        // The clone index, -1 for the gear itself.
        public int XT { get; }

        // The centre of the gear in the plane of the set.
        public UZP Position { get; set; }

        // The gear stays where it is: the optimisation may not move it.
        public bool WT { get; set; }

        // The drawing of the gear in place.
        public VYM AT { get; set; }

        // The gear is shown coloured: it moved with the last change.
        public bool DG { get; set; }
    }
}
