/*
 * Holds a gear part's ID and tooth count, whether it is internal, the owning VUM model and the
 * meshes it takes part in. IUM appends to the mesh list, and NUM extends the class for planet
 * carriers.
 */
using System.Collections.Generic;

namespace CALLEMEX
{
    public class PUM
    {
        private readonly VUM _design;
        private readonly List<IUM> _meshes = new List<IUM>();
        private readonly bool _isInternal;
        private int _id;
        private int _teeth;

        public PUM(VUM design, DZU part, bool isInternal)
        {
            ID = part.HYTT;
            Teeth = part.SYO;
            _isInternal = isInternal;
            _design = design;
        }

        public VUM Design
        {
            get { return _design; }
        }

        public bool IsInternal
        {
            get { return _isInternal; }
        }


        public virtual bool IsPlanetCarrier
        {
            get { return false; }
        }

        public virtual bool IsExternal
        {
            // NUM overrides this to false while passing isInternal false, so a carrier matches
            // neither VUM's external nor its internal filter.
            get { return !IsInternal; }
        }

        public IEnumerable<IUM> Meshes
        {
            get { return _meshes; }
        }

        public void AddMesh(IUM mesh)
        {
            // Meshes are only appended; the same mesh added twice appears twice.
            _meshes.Add(mesh);
        }

        /// <summary> gets the unique identifier for this gear.
        /// </summary>
        public int ID
        {
            get { return _id; }
            set
            {
                _id = value;
            }
        }
        /// <summary> Gets the number of teeth on this part
        /// </summary>
        public int Teeth
        {
            get { return _teeth; }
            set
            {
                _teeth = value;
            }
        }

        public int XT => ID;

        public int AT { get => Teeth; set => Teeth = value; }


        internal virtual void CopyFrom(PUM design)
        {
            // Only the tooth count is copied; ID and the internal flag stay as constructed.
            Teeth = design.Teeth;
        }


        public override string ToString()
        {
            return "GearSet.Design: " + Design.MastaDesign.Name;
        }
    }
}
