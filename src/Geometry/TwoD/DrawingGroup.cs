namespace CALLEMEX.Geometry.TwoD
{
    /// <summary>
    /// A group of drawing elements (TBM) under the name that the readable drawing code uses.
    /// </summary>
    public class DrawingGroup : TBM
    {
        public void Add(WYM element) => EM(element);
    }
}
