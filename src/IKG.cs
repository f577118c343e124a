namespace CALLEMEX
{
    // A gear set item that gives the micro geometry of one of its gears.
    public interface IKG
    {
        JQM PCW(JCU P, int TT);
    }
}
