using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// A modification of one flank's micro geometry (ICG), under the names the readable
    /// modifications use.
    /// </summary>
    public abstract class FlankModification : ICG
    {
        protected FlankModification(FlankMicroGeometry owner) : base(owner)
        {
        }

        protected FlankModification(XmlElement element, FlankMicroGeometry owner) : base(element, owner)
        {
        }

        public FlankMicroGeometry Owner => (FlankMicroGeometry)REGT;

        // Whether there is anything to report.
        public abstract bool HasReport { get; }

        // Refreshes the modification and its flank after a change of its data.
        protected void FlagDataAsDirty() => PGV();
    }
}
