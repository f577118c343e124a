/*
 * Configures the manufacturing of one mesh of a cylindrical gear set. It is tied to a set
 * configuration of type KKD and to the two gear configurations, ITGT and PTGT, that it reads
 * through its base. From each gear's limit data (BJET) it builds three virtual meshed gears, each
 * pairing one of that gear's limits with the mating gear's CKQT geometry and KKQT reference, and
 * derives the calculated meshed gears from those. These lists, and a real gear mesh built from
 * both gears' UKQT limits, are created on first read and kept in the object's Cache under fixed
 * keys, so later reads return the same list while the entry stays there. Pinion and wheel are
 * chosen by comparing the two gears' RBO values.
 */
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Utility.Property;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace CALLEMEX
{
    [Description("Cylindrical Mesh Manufacturing Config")]
    public sealed class RKD : MKG
    {
        public RKD(QYU mesh, KKD setConfiguration)
            : base(mesh, setConfiguration)
        {
        }

        public RKD(XmlElement element, QYU mesh, KKD setConfiguration)
            : base(mesh, setConfiguration)
        {
        }

        public new KKD QTGT
        {
            get { return (KKD)base.QTGT; }
        }

        public QYU BNL { get { return (QYU)MFW; } }

        public bool IsAvailable { get { return true; } }

        public bool IsRatable { get { return true; } }


        public new JKD ITGT { get { return (JKD)base.ITGT; } }

        public new JKD PTGT { get { return (JKD)base.PTGT; } }

        // The configuration of the other gear of the mesh.
        public JKD OTGT(JKD gear)
        {
            // Comparison is by reference, so any argument that is not ITGT itself, null included,
            // gives ITGT.
            return ReferenceEquals(gear, ITGT) ? PTGT : ITGT;
        }


        public JKD Pinion
        {
            get
            {
                // The gear with the smaller RBO is the pinion: with ITGT at 20 and PTGT at 40 the
                // test is false and ITGT is returned. On a tie ITGT is the pinion, and the same
                // test in Wheel then gives PTGT, so the two never name the same gear.
                if (ITGT.BNL.RBO > PTGT.BNL.RBO)
                    return this.PTGT;
                else
                    return this.ITGT;
            }
        }

        public JKD Wheel
        {
            get
            {
                // Same test as Pinion with the results swapped: with ITGT at 40 and PTGT at 20 the
                // test is true and ITGT is the wheel.
                if (ITGT.BNL.RBO > PTGT.BNL.RBO)
                    return this.ITGT;
                else
                    return PTGT;
            }
        }

        private UZD RealGearMesh
        {
            // CreateRealGearMesh runs only when the key is absent from the Cache; later reads
            // reuse the stored mesh.
            get { return this.Cache.LT<UZD>("cylindricalManufacturedRealGearAInMeshForLtca", CreateRealGearMesh); }
        }

        [Description("As mated with Gear B manufactured for rating")]
        [NamedObjectListAttribute("Meshed Gear A as Manufactured", new NamedObjectHandlerAttribute[] { })]
        public IReadOnlyList<XZD> MeshedGearA
        {
            get
            {
                List<XZD> gears;
                // Built from MKET, which is itself cached, so both lists refer to the same virtual
                // gears.
                if (!this.Cache.TryGetValue<List<XZD>>("Meshed Gear A", out gears))
                {
                    // The order follows MKET, so item i here is the calculated gear
                    // of virtual item i.
                    gears = MKET.Select(virtualGear => virtualGear.VDQT).ToList();
                    this.Cache["Meshed Gear A"] = gears;
                }

                return gears;
            }
        }

        [Description("As mated with Gear A manufactured for rating")]
        [NamedObjectListAttribute("Meshed Gear B as Manufactured", new NamedObjectHandlerAttribute[] { })]
        public IReadOnlyList<XZD> MeshedGearB
        {
            get
            {
                List<XZD> gears;
                if (!this.Cache.TryGetValue<List<XZD>>("Meshed Gear B", out gears))
                {
                    // Same as MeshedGearA but over EKET, so item i is the calculated gear of
                    // EKET's item i.
                    gears = EKET.Select(virtualGear => virtualGear.VDQT).ToList();
                    this.Cache["Meshed Gear B"] = gears;
                }

                return gears;
            }
        }

        [NamedObjectListAttribute("Meshed Gear A as Manufactured (Virtual)", new NamedObjectHandlerAttribute[] { })]
        [Description("As mated with Gear B manufactured for rating")]
        public IReadOnlyList<IZD> MKET
        {
            get
            {
                List<IZD> gears;
                if (!this.Cache.TryGetValue<List<IZD>>("Meshed Gear A (Virtual)", out gears))
                {
                    gears = new List<IZD>();
                    // Each entry pairs two of this gear's limits, JKQT with DKQT, QKQT with UKQT
                    // and RKQT with MKQT, and all three share this mesh and the mating gear's CKQT
                    // and KKQT. Item 1 is therefore built from the same UKQT limit that the real
                    // gear mesh uses.
                    var limits = ITGT.BJET;
                    var matingGeometry = PTGT.BJET.CKQT;
                    var matingReference = PTGT.BJET.KKQT;
                    gears.Add(new IZD(limits.JKQT, matingGeometry, BNL, limits.DKQT, matingReference));
                    gears.Add(new IZD(limits.QKQT, matingGeometry, BNL, limits.UKQT, matingReference));
                    gears.Add(new IZD(limits.RKQT, matingGeometry, BNL, limits.MKQT, matingReference));
                    this.Cache["Meshed Gear A (Virtual)"] = gears;
                }

                return gears;
            }
        }

        [NamedObjectListAttribute("Meshed Gear B as Manufactured (Virtual)", new NamedObjectHandlerAttribute[] { })]
        [Description("As mated with Gear A manufactured for rating")]
        public IReadOnlyList<IZD> EKET
        {
            get
            {
                List<IZD> gears;
                if (!this.Cache.TryGetValue<List<IZD>>("Meshed Gear B (Virtual)", out gears))
                {
                    // This mirrors MKET with the roles swapped: Gear B's limits are
                    // paired with Gear A's geometry and reference, in the same lower, nominal,
                    // upper order.
                    var limits = PTGT.BJET;
                    var matingGeometry = ITGT.BJET.CKQT;
                    var matingReference = ITGT.BJET.KKQT;
                    gears = new List<IZD>();
                    gears.Add(new IZD(limits.JKQT, matingGeometry, BNL, limits.DKQT, matingReference));
                    gears.Add(new IZD(limits.QKQT, matingGeometry, BNL, limits.UKQT, matingReference));
                    gears.Add(new IZD(limits.RKQT, matingGeometry, BNL, limits.MKQT, matingReference));
                    this.Cache["Meshed Gear B (Virtual)"] = gears;
                }

                return gears;
            }
        }

        [NamedObjectListAttribute("Gear A as Manufactured", new NamedObjectHandlerAttribute[] { })]
        public IReadOnlyList<RSD> GearAAsManufactured
        {
            get
            {
                List<RSD> gears;
                if (!this.Cache.TryGetValue<List<RSD>>("Gear A as Manufactured", out gears))
                {
                    // Lists the three limits that MKET passes as its fourth argument, in the same
                    // order, so item i here matches virtual item i.
                    var limits = ITGT.BJET;
                    gears = new List<RSD>();
                    gears.Add(limits.DKQT);
                    gears.Add(limits.UKQT);
                    gears.Add(limits.MKQT);
                }
                return gears;
            }
        }

        [NamedObjectListAttribute("Gear B as Manufactured", new NamedObjectHandlerAttribute[] { })]
        public IReadOnlyList<RSD> GearBAsManufactured
        {
            get
            {
                List<RSD> gears;
                if (!this.Cache.TryGetValue<List<RSD>>("Gear B as Manufactured", out gears))
                {
                    // Gear B's limits in the order EKET uses, so item i matches EKET's item i.
                    var limits = PTGT.BJET;
                    gears = new List<RSD>();
                    gears.Add(limits.DKQT);
                    gears.Add(limits.UKQT);
                    gears.Add(limits.MKQT);
                }
                return gears;
            }
        }

        private UZD CreateRealGearMesh()
        {
            // Both gears enter at their UKQT limit, the middle entry of MKET and EKET, with Gear
            // A's first.
            return new UZD(BNL, new JZD(ITGT.BJET.UKQT), new JZD(PTGT.BJET.UKQT));
        }

        // The face width in mesh: where it starts and ends on the first gear, where it starts on the second.
        public double SRET => ITGT.BNL.WBFT(BNL);
        public double TKET => PTGT.BNL.WBFT(BNL);
        public double HKET => ITGT.BNL.BBFT(BNL);

        /// <summary>
        /// Passed through unchanged from the mesh.
        /// </summary>
        public double JDDT => BNL.JDDT;
    }

}
