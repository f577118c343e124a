namespace CALLEMEX
{
    // The kind of load state a set of nodal results (AVO) belongs to.
    public enum DataType
    {
        Static,
    }
}
