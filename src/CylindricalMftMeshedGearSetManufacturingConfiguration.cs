using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Property;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
    /// <summary>
    /// Manufacturing settings for one mesh of a cylindrical gear set, owned by a
    /// CylindricalGearSetManufacturingConfiguration. It builds the as-made and virtual gear
    /// variants used for rating the mesh.
    /// </summary>
    [Description("Cylindrical Mesh Manufacturing Config")]
    public sealed class CylindricalMftMeshedGearSetManufacturingConfiguration : GearSetManufacturingConfigurationRating
    {
        public CylindricalMftMeshedGearSetManufacturingConfiguration(CylindricalGearMeshDesign mesh, CylindricalGearSetManufacturingConfiguration setConfiguration)
            : base(mesh, setConfiguration)
        {
        }

        /// <summary>
        /// The element is not read here. A mesh configuration loaded from file starts with the same
        /// state as a newly created one.
        /// </summary>
        public CylindricalMftMeshedGearSetManufacturingConfiguration(XmlElement element, CylindricalGearMeshDesign mesh, CylindricalGearSetManufacturingConfiguration setConfiguration)
            : base(mesh, setConfiguration)
        {
        }

        public new CylindricalGearSetManufacturingConfiguration Parent
        {
            get { return (CylindricalGearSetManufacturingConfiguration)base.Parent; }
        }

        public CylindricalGearMeshDesign Mesh { get { return (CylindricalGearMeshDesign)Design; } }

        public bool IsAvailable { get { return true; } }

        public bool IsRatable { get { return true; } }


        public new CylindricalManufacturedGear GearA { get { return (CylindricalManufacturedGear)base.GearA; } }

        public new CylindricalManufacturedGear GearB { get { return (CylindricalManufacturedGear)base.GearB; } }

        public new CylindricalManufacturedGear ConfigurationFor(GearManufacturingConfigurationDetail gear)
        {
            return (CylindricalManufacturedGear)base.ConfigurationFor(gear);
        }


        /// <summary>
        /// The pinion is the gear with fewer teeth. When the tooth counts are equal, GearA is the
        /// pinion and GearB is the wheel, so Pinion and Wheel never return the same gear.
        /// </summary>
        public CylindricalManufacturedGear Pinion
        {
            get
            {
                if (Design.GearA.NumberOfTeeth > Design.GearB.NumberOfTeeth)
                    return this.GearB;
                else
                    return this.GearA;
            }
        }

        public CylindricalManufacturedGear Wheel
        {
            get
            {
                if (Design.GearA.NumberOfTeeth > Design.GearB.NumberOfTeeth)
                    return this.GearA;
                else
                    return GearB;
            }
        }

        /// <summary>
        /// Margins are measured against the real mesh, which is built from each gear's nominal
        /// rating limits.
        /// </summary>
        public double GearAStartMargin { get { return Calc.DesignMargin(GearA.Gear, RealGearMesh.Start); } }

        public double GearAEndMargin { get { return Calc.DesignMargin(GearA.Gear, RealGearMesh.End); } }

        /// <summary>
        /// The real mesh is built from Gear A's side, so Gear B is measured against the partner
        /// side's start.
        /// </summary>
        public double GearBStartMargin { get { return Calc.DesignMargin(GearB.Gear, RealGearMesh.Partner.Start); } }


        /// <summary>
        /// For example, a mesh allowance of 0.05 plus a design offset of 0.01 gives a total of
        /// 0.06.
        /// </summary>
        public double TotalAllowance { get { return RealGearMesh.Allowance + ((CylindricalGearMeshDesign)Design).AllowanceOffset; } }

        private CylindricalMftMeshedGearSet RealGearMesh
        {
            // The mesh is built once by CreateRealGearMesh and then reused from Cache under this
            // key.
            get { return this.Cache.LazyLoad<CylindricalMftMeshedGearSet>("cylindricalManufacturedRealGearAInMeshForLtca", CreateRealGearMesh); }
        }

        [Description("As mated with Gear B manufactured for rating")]
        [NamedObjectListAttribute("Meshed Gear A as Manufactured", new NamedObjectHandlerAttribute[] { })]
        public IReadOnlyList<CylindricalGearAsManufactured> MeshedGearA
        {
            get
            {
                List<CylindricalGearAsManufactured> gears;
                if (!this.Cache.TryGetValue<List<CylindricalGearAsManufactured>>("Meshed Gear A", out gears))
                {
                    // The order follows MeshedGearAVirtual, so item i here is the calculated gear
                    // of virtual item i.
                    gears = MeshedGearAVirtual.Select(virtualGear => virtualGear.GearCalculated).ToList();
                    this.Cache["Meshed Gear A"] = gears;
                }

                return gears;
            }
        }

        [Description("As mated with Gear A manufactured for rating")]
        [NamedObjectListAttribute("Meshed Gear B as Manufactured", new NamedObjectHandlerAttribute[] { })]
        public IReadOnlyList<CylindricalGearAsManufactured> MeshedGearB
        {
            get
            {
                List<CylindricalGearAsManufactured> gears;
                if (!this.Cache.TryGetValue<List<CylindricalGearAsManufactured>>("Meshed Gear B", out gears))
                {
                    gears = MeshedGearBVirtual.Select(virtualGear => virtualGear.GearCalculated).ToList();
                    this.Cache["Meshed Gear B"] = gears;
                }

                return gears;
            }
        }

        [NamedObjectListAttribute("Meshed Gear A as Manufactured (Virtual)", new NamedObjectHandlerAttribute[] { })]
        [Description("As mated with Gear B manufactured for rating")]
        public IReadOnlyList<CylindricalGearAsManufacturedVirtual> MeshedGearAVirtual
        {
            get
            {
                List<CylindricalGearAsManufacturedVirtual> gears;
                if (!this.Cache.TryGetValue<List<CylindricalGearAsManufacturedVirtual>>("Meshed Gear A (Virtual)", out gears))
                {
                    // There is always one entry for each tolerance state of Gear A, in the order
                    // lower, nominal, upper. Each entry is paired with Gear B's geometry and
                    // reference. Code that reads these lists by index depends on this order.
                    gears = new List<CylindricalGearAsManufacturedVirtual>();
                    var limits = GearA.Limits;
                    var matingGeometry = GearB.Geometry;
                    var matingReference = GearB.Reference;
                    gears.Add(new CylindricalGearAsManufacturedVirtual(limits.LowerBasis, matingGeometry, Mesh, limits.Lower, matingReference));
                    gears.Add(new CylindricalGearAsManufacturedVirtual(limits.NominalBasis, matingGeometry, Mesh, limits.Nominal, matingReference));
                    gears.Add(new CylindricalGearAsManufacturedVirtual(limits.UpperBasis, matingGeometry, Mesh, limits.Upper, matingReference));
                    this.Cache["Meshed Gear A (Virtual)"] = gears;
                }

                return gears;
            }
        }

        [NamedObjectListAttribute("Meshed Gear B as Manufactured (Virtual)", new NamedObjectHandlerAttribute[] { })]
        [Description("As mated with Gear A manufactured for rating")]
        public IReadOnlyList<CylindricalGearAsManufacturedVirtual> MeshedGearBVirtual
        {
            get
            {
                List<CylindricalGearAsManufacturedVirtual> gears;
                if (!this.Cache.TryGetValue<List<CylindricalGearAsManufacturedVirtual>>("Meshed Gear B (Virtual)", out gears))
                {
                    // This mirrors MeshedGearAVirtual with the roles swapped: Gear B's limits are
                    // paired with Gear A's geometry and reference, in the same lower, nominal,
                    // upper order.
                    var limits = GearB.Limits;
                    var matingGeometry = GearA.Geometry;
                    var matingReference = GearA.Reference;
                    gears = new List<CylindricalGearAsManufacturedVirtual>();
                    gears.Add(new CylindricalGearAsManufacturedVirtual(limits.LowerBasis, matingGeometry, Mesh, limits.Lower, matingReference));
                    gears.Add(new CylindricalGearAsManufacturedVirtual(limits.NominalBasis, matingGeometry, Mesh, limits.Nominal, matingReference));
                    gears.Add(new CylindricalGearAsManufacturedVirtual(limits.UpperBasis, matingGeometry, Mesh, limits.Upper, matingReference));
                    this.Cache["Meshed Gear B (Virtual)"] = gears;
                }

                return gears;
            }
        }

        [NamedObjectListAttribute("Gear A as Manufactured", new NamedObjectHandlerAttribute[] { })]
        public IReadOnlyList<CylindricalGearTooth> GearAAsManufactured
        {
            get
            {
                List<CylindricalGearTooth> gears;
                if (!this.Cache.TryGetValue<List<CylindricalGearTooth>>("Gear A as Manufactured", out gears))
                {
                    // Unlike the meshed lists, this list is never written to Cache. Each call
                    // builds a new list from the current limits, in lower, nominal, upper order.
                    var limits = GearA.Limits;
                    gears = new List<CylindricalGearTooth>();
                    gears.Add(limits.Lower);
                    gears.Add(limits.Nominal);
                    gears.Add(limits.Upper);
                }
                return gears;
            }
        }

        [NamedObjectListAttribute("Gear B as Manufactured", new NamedObjectHandlerAttribute[] { })]
        public IReadOnlyList<CylindricalGearTooth> GearBAsManufactured
        {
            get
            {
                List<CylindricalGearTooth> gears;
                if (!this.Cache.TryGetValue<List<CylindricalGearTooth>>("Gear B as Manufactured", out gears))
                {
                    var limits = GearB.Limits;
                    gears = new List<CylindricalGearTooth>();
                    gears.Add(limits.Lower);
                    gears.Add(limits.Nominal);
                    gears.Add(limits.Upper);
                }
                return gears;
            }
        }

        private CylindricalMftMeshedGearSet CreateRealGearMesh()
        {
            // Each real gear uses the nominal rating limits, not the nominal entry of Limits that
            // the as-manufactured lists use.
            return new CylindricalMftMeshedGearSet(Mesh, new CylindricalRealGear(GearA.RatingLimits.Nominal), new CylindricalRealGear(GearB.RatingLimits.Nominal));
        }
    }

}
