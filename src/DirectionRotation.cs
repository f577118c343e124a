namespace CALLEMEX
{
    /// <summary>
    /// The sense in which a spiral tooth curves, seen by an observer looking at the face of the
    /// gear: the outer half of a right-hand tooth is inclined clockwise from the axial plane
    /// through its mid point (AGMA 1012), so clockwise (CK) is the right hand.
    /// </summary>
    public static class DirectionRotation
    {
        public const CALLEMEX.Gears.Hand CK = CALLEMEX.Gears.Hand.Right;
    }
}
