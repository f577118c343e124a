using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Gear Design under the names of the mesh design.
    /// </summary>
    public abstract class GearDesign : JCU
    {
        protected GearDesign(DCU P) : base(P)
        {
        }

        protected GearDesign(DCU P, XmlElement TT) : base(P, TT)
        {
        }

        public int ID => HYTT;

        public GearSetDesign Set => (GearSetDesign)QTGT;

        public int TeethCount => SYO;

        public Geometry.TwoD.InternalExternalType InternalExternal => ZBV < 0 ? Geometry.TwoD.InternalExternalType.Internal : Geometry.TwoD.InternalExternalType.External;

        /// <summary>
        /// Lets the gear go: its watchers are dropped and its drawings released.
        /// </summary>
        internal virtual void Destroy()
        {
            DisposeEvents();
            Dispose();
        }

        public double NumberOfTeeth(CCU mesh) => SYO;

        public string GetCloneDescriptor(int cloneID) => CBRT(cloneID);

        public void UpdateMeshes(CCU mesh) => JGGT(mesh);

        public void RemoveMesh(CCU mesh) => QGGT(mesh);

        public virtual void WriteXml(XmlElement element)
        {
        }

        public override void NTL(XmlElement P) => WriteXml(P);
    }
}
