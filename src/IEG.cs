namespace CALLEMEX
{
    // The design group of a face gear set; it also places each gear of the set.
    public interface IEG : FQG
    {
        QLP RZO(EIU P);
    }
}
