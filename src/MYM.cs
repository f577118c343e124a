namespace CALLEMEX
{
    // A drawing that moves with the meshing: the drawing at a phase of the mesh cycle, t from 0
    // to 1 turning each gear on by one pitch.
    public interface MYM
    {
        string DrawingName { get; }

        // The drawing at phase P with the options TT selected.
        VYM DrawingAtPhase(double P, params string[] TT);

        // The drawn elements at phase P.
        WYM XAAT(double P);
    }
}
