
/*
 * A sealed ITM subclass that adds no members beyond its constructor.
 */
namespace CALLEMEX
{
    [System.ComponentModel.Description("Crossed Axis Cylindrical Gear Pair Line Contact")]
    public sealed class PTM : ITM
    {
        #region Constructors
        /// <summary>
        /// Both arguments go unchanged, in the same order, to the base constructor.
        /// </summary>
        public PTM(KGM P, KGM TT) : base(P, TT) { }
        #endregion
    }
}
