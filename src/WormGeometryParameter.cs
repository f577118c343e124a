namespace CALLEMEX
{
    public class WormGeometryParameter
    {
        public WormGeometryIterationSet WormGeometryIterationSettings { get; set; }
    }
}
