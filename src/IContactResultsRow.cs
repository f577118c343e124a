namespace CALLEMEX
{
    // A row of results at one point of the contact along the path of contact.
    public interface IContactResultsRow
    {
    }
}
