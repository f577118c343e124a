namespace CALLEMEX
{
    /// <summary>
    /// Rating output of a plastic gear rated without the temperature-dependent (complex) material
    /// data, which the single flank rating does not rate (its safety factors and reliabilities are
    /// NaN). No rating of the program produces one yet.
    /// </summary>
    public abstract class MachinedPlasticGear : BLG
    {
    }
}
