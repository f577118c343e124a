namespace CALLEMEX
{
    public class Drawable
    {
    }
}
