/*
 * Wraps one gear mesh with its gear set and resolves the two gear shadows it joins through the
 * gear set, using the mesh's gear IDs, the planet index and the clone ID of each side. ZHV writes
 * a MeshShadow record with both gear IDs and both clone IDs before calling the YGO hook. The XML
 * constructor runs the plain constructor first, so the fields are set before the helper reads the
 * element into this object. For planetary meshes, ATGT and ACW find sibling meshes in the gear set
 * that have the same gear pair but a different planet index, and names come either from a planet
 * label or from the two gear names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    [Description("Abstract Gear Mesh Shadow")]
    public abstract class ORG : HDV, IDisposable
    {
        public void ZHV(System.Xml.XmlNode node)
        {
            var xml = HRV.WT(node, "MeshShadow");

            // Ids
            HRV.NT(xml, "GearAID", ITGT.HYTT.ToString());
            HRV.NT(xml, "GearBID", PTGT.HYTT.ToString());

            // Clone IDs are read from the wrapped mesh, not from the resolved gear shadows.
            HRV.NT(xml, "CloneIDA", FTGT);
            HRV.NT(xml, "CloneIDB", XTGT);

            // Supporting things
            AUL.ET(xml, this);
            YGO(xml);
        }
        private readonly YRG gearSet;
        private readonly CCU gearMesh;
        protected ORG(CCU mesh, YRG gearSet) : base() {
            this.gearSet = gearSet;
            this.gearMesh = mesh;
        }
        /// <summary>
        /// Chaining to the other constructor sets gearSet and the mesh first, because the helper
        /// call that follows may need them.
        /// </summary>
        protected ORG(System.Xml.XmlElement element, CCU mesh, YRG gearSet) : this(mesh, gearSet) {
            HRV.UG<ORG>(element, this);
        }
        protected virtual void YGO(System.Xml.XmlElement element) { }
        public int FTGT { get { return MFW.FTGT; } }
        public int XTGT { get { return MFW.XTGT; } }
        /// <summary>
        /// Scans the gear set's meshes linearly for the same gear A and gear B IDs and the
        /// requested planet index; if no mesh matches, it throws ArgumentException instead of
        /// returning null.
        /// </summary>
        public ORG ATGT(int planetIndex) {
            foreach (ORG mesh in QTGT.Meshes) if (mesh.ITGT.HYTT == ITGT.HYTT && mesh.PTGT.HYTT == PTGT.HYTT && mesh.DTGT == planetIndex) return mesh;
            throw new ArgumentException("Could not find planetary duplicate");
        }
        public YRG QTGT => this.gearSet;
        public CCU MFW
        {
            get { return this.gearMesh; }
        }

        public int DTGT { get { return planetIndex; } set { planetIndex = value; } } [BJV("PlanetID")] private int planetIndex = -1;
        public bool WCW { get { return DTGT > 0; } }
        public bool OTL { get { return MFW.OTL; } }
        public bool OKW { get { return QTGT.HGGT && OTL && !WCW; } }

        public List<ORG> ACW
        {
            get
            {
                List<ORG> meshes = new List<ORG>();
                // Collects planet indices 1 through VTL-1, skipping index 0; for example, a VTL of
                // 4 yields the meshes for planets 1, 2 and 3, and it throws if any of them is
                // missing.
                for (int i = 0; i < MFW.VTL - 1; i++) meshes.Add(ATGT(i + 1));
                return meshes;
            }
        }

        /// <summary>
        /// This is looked up again through the gear set on every access, using this mesh's planet
        /// index and the clone ID for that side.
        /// </summary>
        [YUL]
        public NRG ITGT { get { return QTGT.RGGT(MFW.ITGT.HYTT, DTGT, FTGT); } }
        [YUL]
        public NRG PTGT { get { return QTGT.RGGT(MFW.PTGT.HYTT, DTGT, XTGT); } }

        public List<NRG> NTGT
        {
            get
            {
                var gears = QTGT.Gears;
                var gearA = ITGT;
                var gearB = PTGT;

                // Orders the pair by where each gear sits in the gear set's Gears list, so the
                // result follows gear-set order instead of A/B order.
                if (gears.IndexOf(gearA) < gears.IndexOf(gearB)) return new List<NRG>() { gearA, gearB };
                return new List<NRG>() { gearB, gearA };
            }
        }

        /// <summary>
        /// Each comparison resolves ITGT and PTGT again, and a gear that belongs to neither side
        /// throws InvalidOperationException.
        /// </summary>
        public NRG OTGT(NRG gear)
        {
            if (ITGT == gear) return PTGT;
            else if (PTGT == gear) return ITGT;
            else throw new InvalidOperationException("Cannot find the other gear, specified gear does not exist in mesh shadow");
        }

        /// <summary>
        /// Returns the index of mesh in the gear set
        /// </summary>
        public int VTGT { get { return QTGT.VTGT(this); } }

        public virtual void Dispose() { }


        protected void LTGT()
        {
            QTGT.IGGT();
        }


        [SFL("Mesh Name")]
        public override string Name
        {
            get
            {
                if (WCW || OKW)
                {
                    // The planet label comes from whichever side's gear is a KUM, checking gear A
                    // first.
                    var planet = ITGT.MFW as KUM ?? (PTGT.MFW as KUM);
                    var plabel = planet != null ? " (" + ((GFV)SCV.TT).TEQG(planet.KNL.FBTT(this.DTGT), true) + ")" : " (Planet ID = " + (DTGT + 1) + ")";
                    return MFW.Name + plabel;
                }
                else return this.YTGT + " to " + this.BTGT;
            }
        }

        /// <summary>
        /// Returns the name of the specified gear
        /// </summary>
        public string AGW(JCU gear)
        {
            // Passing gear A's underlying gear returns gear A's name, and any other gear,
            // including null, returns gear B's name.
            if (gear != ITGT.MFW) return this.BTGT;
            else return this.YTGT;
        }

        public string WTGT(JCU gear)
        {
            // This is the reverse of AGW: passing gear A returns gear B's name, and anything else
            // returns gear A's name.
            if (gear == ITGT.MFW) return this.BTGT;
            else return YTGT;
        }

        /// <summary>
        /// Name of Gear A
        /// </summary>
        public string YTGT { get { return MFW.ITGT.CBRT(FTGT); } }

        /// <summary>
        /// Name of Gear B
        /// </summary>
        public string BTGT { get { return MFW.PTGT.CBRT(XTGT); } }

        [SFL("Name")]
        public string GCW
        {
            get
            {
                // Adds the gear set name, as in "A to B in SetName".
                return Name + " in " + QTGT.Name;
            }
        }

        public override string ToString() { return Name; }


        protected override string statusTitle
        {
            get { return Name; }
        }

        public BEG ZTGT
        {
            get
            {
                // A new BEG is built from both gear IDs and clone IDs on every access, so separate
                // calls return separate instances.
                return new BEG(ITGT.HYTT, PTGT.HYTT, FTGT, XTGT);
            }
        }
    }
}
