namespace CALLEMEX
{
    public class HGV : MGV<string, object>
    {
        public void set_CT(string key, object value)
        {
            this[key] = value;
        }
    }
}
