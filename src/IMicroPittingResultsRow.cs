namespace CALLEMEX
{
    // A row of micro-pitting results at one point of the path of contact.
    public interface IMicroPittingResultsRow
    {
    }
}
