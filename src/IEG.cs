namespace CALLEMEX
{
    // The design group of a face gear set.
    public interface IEG : FQG
    {
    }
}
