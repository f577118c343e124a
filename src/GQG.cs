namespace CALLEMEX
{
    // The design group of a cylindrical gear set: the limits it holds the set's helix angle and
    // module to, and the changes of centre distance it makes for the set.
    public interface GQG : FQG
    {
        // Largest helix angle (rad), largest and smallest normal module (m) of the group.
        double XSO { get; }

        double PSO { get; }

        double ASO { get; }

        // Sets the centre distance of a mesh of the set, moving the gears that hang on it.
        void FSO(QYU P, double TT);

        // Places the gears as the optimisation data asks; 0 when it could.
        int FSO(RZM P);
    }
}
