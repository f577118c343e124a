using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX.Gears.LTCA
{
    /// <summary>
    /// The output of a rating calculation that rests on a gear set's load distribution analysis
    /// (loaded tooth contact), as a 3D view of its contact and root stresses shows it.
    /// </summary>
    public abstract class RatingCalculationOutputBase
    {
        private readonly ITU analysis;

        protected RatingCalculationOutputBase(ITU analysis)
        {
            this.analysis = analysis;
        }

        private IEnumerable<GTU> meshes => analysis.Meshes.Cast<GTU>();

        public RYM GearSetDesign => analysis.MFW;

        public bool IsCalculated => analysis.JDGT;

        /// <summary>
        /// The licences the FE root stresses rest on (GTU.QXQT) that are missing, over the meshes
        /// analysed on an FE model; true when none is.
        /// </summary>
        public bool HasLicences(out IReadOnlyList<UVL> missingLicences)
        {
            var missing = new List<UVL>();
            foreach (GTU mesh in meshes.Where(mesh => mesh.AXQT && mesh.UUGT != null))
            {
                mesh.QXQT(out IReadOnlyList<UVL> meshMissing);
                missing.AddRange(meshMissing.Except(missing));
            }
            missingLicences = missing;
            return missing.Count == 0;
        }

        /// <summary>
        /// Finite element when every mesh is an advanced LTCA (on the set's FE model), whose
        /// rotations hold the fillet stresses of the gear models; else the ISO 6336 root stress.
        /// </summary>
        public RootStressCalculationMethod RootStressMethod =>
            meshes.Any() && meshes.All(mesh => mesh.AXQT) ? RootStressCalculationMethod.FiniteElement : RootStressCalculationMethod.ISO6336;

        /// <summary>Root stresses of either gear at a mesh's first rotation (GTU.RAQT, KAQT).</summary>
        public bool HasRootStressResults => meshes.Any(mesh => mesh.RAQT || mesh.KAQT);

        /// <summary>Stresses over the fillet zone (LGU) of either gear at any rotation of a mesh.</summary>
        public bool HasRootZoneResults =>
            meshes.Any(mesh => mesh.VXQT != null && mesh.VXQT.Any(rotation => rotation != null && (rotation.OPQT != null || rotation.VPQT != null)));
    }
}
