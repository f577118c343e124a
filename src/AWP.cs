namespace CALLEMEX
{
    /// <summary>
    /// A table of values by key: RT gives the value at a key, CT whether the table holds it.
    /// </summary>
    public interface AWP
    {
        double RT(double P);

        bool CT(double P);
    }
}
