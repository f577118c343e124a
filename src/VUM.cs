/*
 * Builds an editable model of an SDM gear set: one PUM per design part (a NUM for carriers) and
 * one IUM per mesh pair, with parts linked by ID. Parts must exist before meshes because mesh
 * creation looks parts up by ID. The same ID lookup lets the copy constructor transfer per-part
 * state. ApplyRedesign hands the whole model back through the SDM's OAFT.
 */
using System.Collections.Generic;
using System.Linq;


namespace CALLEMEX
{
    public sealed class VUM
    {
        private double _normalModule;
        private readonly SDM _mastaDesign;

        public VUM(VUM d)
            : this(d.MastaDesign)
        {
            // The chained constructor has already rebuilt parts from the same SDM, so each new
            // part finds its source by ID; a missing ID throws from First.
            foreach (PUM gear in Parts)
            {
                gear.CopyFrom(d.FindPUMForId(gear.ID));
            }
            NormalModule = d.NormalModule;
        }

        private readonly List<PUM> _gears = new List<PUM>();
        private readonly List<IUM> _meshes = new List<IUM>();

        public VUM(SDM mastaDesign)
        {
            _mastaDesign = mastaDesign;

            foreach (DZU part in mastaDesign.NTGT)
            {
                PUM gear;
                KUM carrier = part as KUM;
                // KUM parts become carriers; every other part uses its AGY flag as the internal
                // flag.
                if (carrier != null)
                {
                    gear = new NUM(this, carrier);
                }
                else
                {
                    gear = new PUM(this, part, part.AGY);
                }
                _gears.Add(gear);
            }

            foreach (QYU meshPair in mastaDesign.JTGT)
            {
                PUM gearA = FindPUMForId(meshPair.ITGT.HYTT);
                PUM gearB = FindPUMForId(meshPair.PTGT.HYTT);
                IUM mesh = new IUM(gearA, gearB);
                // This is set after IUM has registered with both gears, so it overrides whatever a
                // carrier wrote into its meshes during its own construction.
                mesh.CentreDistance = meshPair.HDUT;
                _meshes.Add(mesh);
            }
            NormalModule = mastaDesign.UBO;
        }

        public double NormalModule
        {
            get { return _normalModule; }
            set
            {
                _normalModule = value;
            }
        }
        /// <summary>
        /// get the mastadesign compatable with this design
        /// </summary>
        public SDM MastaDesign
        {
            get { return _mastaDesign; }
        }

        public PUM FindPUMForId(int id)
        {
            // Returns the first part with the ID; no match throws InvalidOperationException.
            return Parts.First(gear => gear.ID == id);
        }

        public IEnumerable<PUM> Parts
        {
            get { return _gears; }
        }

        public IEnumerable<NUM> PlanetCarriers
        {
            // The cast relies on only carriers reporting IsPlanetCarrier; in these files only NUM
            // overrides it to true.
            get { return Parts.Where(gear => gear.IsPlanetCarrier == true).Cast<NUM>(); }
        }

        public IEnumerable<PUM> ExternalGears
        {
            get
            {
                return Parts.Where(gear => gear.IsExternal == true);
            }
        }

        public IEnumerable<PUM> InternalGears
        {
            get
            {
                return Parts.Where(gear => gear.IsInternal == true);
            }
        }
        public IEnumerable<IUM> Meshes
        {
            get { return _meshes; }
        }

        public double UT { get => NormalModule; set => NormalModule = value; }
        public PUM ET(int P) => FindPUMForId(P);
        public PUM AT(DZU P) => FindPUMForId(P.HYTT);
        public IEnumerable<PUM> JT => Parts;
        public IEnumerable<IUM> CT => Meshes;
        public IEnumerable<PUM> KT => InternalGears;
        public IEnumerable<PUM> RT => ExternalGears;
        public IEnumerable<NUM> QT => PlanetCarriers;
        public YQE FT() => ReDesign();
        public void XT() => ApplyRedesign();

        public YQE ReDesign()
        {
            var redesignAction = new FOV(ApplyRedesign, "Redesign");
            // The action wraps ApplyRedesign, so running it writes this model back to the SDM.
            return new YQE(new object[] { new LQE(redesignAction) });
        }

        public void ApplyRedesign()
        {
            _mastaDesign.OAFT(this);
        }
        /// <summary> converts a design part to a PUM part
        /// </summary>
        public PUM FindPUMForId(DZU part)
        {
            return FindPUMForId(part.HYTT);
        }
        public override string ToString()
        {
            return "Design.Name: " + MastaDesign.Name;
        }
    }
}
