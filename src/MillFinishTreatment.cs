namespace CALLEMEX
{
    /// <summary>
    /// A mill finish treatment of a bevel gear's teeth, handed to the gear design (YOU.RUL) for
    /// the kinds of gear that apply one.
    /// </summary>
    public sealed class MillFinishTreatment
    {
    }
}
