namespace CALLEMEX
{
    public sealed partial class ZYG
    {
        /// <summary>
        /// The contact point is shown under the name of its point on the path of contact.
        /// </summary>
        public string Name => contactPoint.ToString();
    }
}
