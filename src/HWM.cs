namespace CALLEMEX
{
    // A compiled OpenGL display list.
    public class HWM
    {
        public HWM(int id)
        {
            Id = id;
        }

        public int Id { get; }

        public static bool ET(HWM list) => list != null && list.Id > 0;
    }
}
