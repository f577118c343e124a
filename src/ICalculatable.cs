namespace CALLEMEX
{
    // A result that is worked out on request, known by its name.
    public interface ICalculatable : OEV
    {
    }
}
