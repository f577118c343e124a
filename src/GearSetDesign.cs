using System.Xml;
using CALLEMEX.Gears;

namespace CALLEMEX
{
    /// <summary>
    /// Gear Set Design under the names of the mesh design; the set finds its meshes through its gears.
    /// </summary>
    public abstract class GearSetDesign : DCU
    {
        protected GearSetDesign()
        {
        }

        protected GearSetDesign(XmlElement e) : base(e)
        {
        }

        public GearDesign GetGearFromID(int ID) => (GearDesign)GetGearWithID(ID);

        public GearMeshDesign GetGearMesh(int pinionID, int wheelID, int pinionCloneID, int wheelCloneID) => (GearMeshDesign)getMesh(pinionID, wheelID, pinionCloneID, wheelCloneID);

        public WQU NewGearSetFEModel() => YSV();

        public WQU CreateGearSetFEModel(XmlElement element) => BSV(element);

        /// <summary>
        /// True when <paramref name="A"/> has more teeth than <paramref name="B"/>, so that
        /// <paramref name="B"/> is taken as the pinion of their mesh.
        /// </summary>
        public bool CompareGearPair(JCU A, JCU B) => A.SYO > B.SYO;

        /// <summary>
        /// Whether the set is free of errors.
        /// </summary>
        public bool IsValidated => SBRT();

        public void AddMesh(CCU mesh)
        {
            // Nothing to hold: each gear keeps its meshes and WheelPairs gathers them from the gears.
        }

        public void RemoveMesh(CCU mesh) => notifyDeletion(mesh);

        /// <summary>
        /// Reliability factor for bending, AGMA 2003-C10.
        /// </summary>
        public static double GetAGMABendingReliabilityFactor(SafetyRequirementsAGMA requirement)
        {
            switch (requirement)
            {
                case SafetyRequirementsAGMA.OneFailureIn10000:
                    return 1.5;
                case SafetyRequirementsAGMA.OneFailureIn1000:
                    return 1.2;
                case SafetyRequirementsAGMA.OneFailureIn100:
                    return 1.0;
                case SafetyRequirementsAGMA.OneFailureIn10:
                    return 0.85;
                case SafetyRequirementsAGMA.OneFailureIn2:
                    return 0.7;
                default:
                    throw EnumUtility.UnhandledEnumException(requirement);
            }
        }
    }
}
