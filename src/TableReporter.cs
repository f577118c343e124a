namespace CALLEMEX
{
    // Writes the tables of a report; the designs a table reports on are picked through it.
    public class TableReporter
    {
    }
}
