namespace CALLEMEX.Geometry.TwoD
{
    /// <summary>
    /// The style of a drawn element (BBM): whether it is stroked, filled or both, and its fill.
    /// </summary>
    public class DrawingStyle : BBM
    {
        public DrawAction Action
        {
            get => MT;
            set => MT = value;
        }

        public DYM Fill
        {
            get => UT;
            set => UT = value;
        }
    }
}
