/*
 * Wraps one gear together with the gear set it belongs to, adding a planet index and a clone index
 * so the same gear can appear several times, once per planet or clone. ZHV writes a GearShadow
 * record carrying the gear's ID and then calls the YGO hook, while WHV passes an element and this
 * object to a helper. The flags WCW and OKW come from the planet index, the gear's OTL flag and
 * the gear set's HGGT flag, and they choose how Name is built. Mesh lookup and the IGGT call are
 * delegated to the gear set.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    [Description("Abstract Gear Shadow")]
    public abstract class NRG : HDV, IDisposable, QUL
    {
        public void ZHV(System.Xml.XmlNode node)
        {
            // GearID goes first, then the AUL helper, and YGO runs last so subclasses can add
            // their content to the same element.
            var xml = HRV.WT(node, "GearShadow");

            // Supporting things
            HRV.NT(xml, "GearID", HYTT.ToString());
            AUL.ET(xml, this);
            YGO(xml);
        }
        private readonly JCU gear;
        private readonly YRG gearSet;
        /// <summary>
        /// Both references are set once here and never replaced, so every derived value follows the
        /// wrapped gear and gear set.
        /// </summary>
        protected NRG(JCU gear, YRG gearSet)
        {
            this.gearSet = gearSet;
            this.gear = gear;
        }
        public virtual void WHV(System.Xml.XmlElement element)
        {
            HRV.UG<NRG>(element, this);
        }
        /// <summary>
        /// Empty by default; subclasses override it to add their own data after the shared fields
        /// are written.
        /// </summary>
        protected virtual void YGO(System.Xml.XmlElement element) { }
        /// <summary>
        /// A value of -1 means no planet has been assigned; positive values mark the extra copies
        /// of a planetary gear.
        /// </summary>
        [SFL("Planet Index", MeasurementType.WithoutMeasurement)]
        [Browsable(false)]
        public int DTGT { get { return planetIndex; } set { this.planetIndex = value; } } [BJV("PlanetID")] private int planetIndex = -1;
        /// <summary>
        /// Number of planets in planetary gear set
        /// </summary>
        public int VTL { get { return gear.VTL; } }
        /// <summary>
        /// Indicates reporting for a planetary mesh
        /// </summary>
        public bool WCW { get { return DTGT > 0; } }
        /// <summary>
        /// Indicates reporting for multiple speeds
        /// </summary>
        public bool OTL { get { return gear.OTL; } }
        /// <summary>
        /// True for planet index 0 or -1 when the gear set's HGGT and the gear's OTL flags are both
        /// set, so the first planet copy is also given a planet label.
        /// </summary>
        public bool OKW { get { return QTGT.HGGT && OTL && !WCW; } }
        /// <summary>
        /// The default of -1 means no clone, which is the value MTGT checks.
        /// </summary>
        public int UTGT { get { return cloneId; } set { cloneId = value; } } [BJV("CloneID")] private int cloneId = -1;
        /// <summary>
        /// Indicates Clones
        /// </summary>
        public bool MTGT { get { return UTGT > -1; } }
        /// <summary>
        /// Indicate Fixed Axle
        /// </summary>
        public bool ETGT { get { return gear.ETGT; } }


        /// <summary>
        /// Getter for underlying gear
        /// </summary>
        public JCU MFW { get { return gear; } }

        /// <summary>
        /// Underlying Gear ID
        /// </summary>
        public int HYTT { get { return MFW.HYTT; } }

        /// <summary>
        /// Returns all the meshes with this gear in it
        /// </summary>
        public List<ORG> JTGT { get { return QTGT.KGGT(this); } }
        public YRG QTGT => this.gearSet;

        public virtual void Dispose() { }


        /// <summary>
        /// Forwards to the gear set, so changes are handled at gear-set level rather than per
        /// shadow.
        /// </summary>
        protected void RTGT()
        {
            QTGT.IGGT();
        }


        [SFL("Name")]
        public override string Name
        {
            get
            {
                // Planetary copies get the gear name plus a planet label, and all others use the
                // gear's CBRT with the clone index.
                if (WCW || OKW)
                {
                    var planet = MFW as KUM;
                    // The fallback label is one-based, for example planet index 2 gives " (Planet
                    // ID = 3)".
                    var plabel = planet != null ? " (" + ((GFV)SCV.TT).TEQG(planet.KNL.FBTT(this.DTGT), true) + ")" : " (Planet ID = " + (DTGT + 1) + ")";
                    return MFW.Name + plabel;
                }
                else return MFW.CBRT(this.UTGT);
            }
        }

        /// <summary>
        /// Joins the gear set name and Name with a slash, as in "SetName/GearName (label)".
        /// </summary>
        [SFL("Name with Gear Set Name", Shorthand = "Name")]
        public string FDO
        {
            get { return QTGT.Name + "/" + this.Name; }
        }

        public override string ToString() { return Name; }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties) yield return property;
                // When the gear has no OTL flag, the planet index is marked as not reportable, on
                // top of the base class's list.
                if (!this.OTL) yield return () => this.DTGT;
            }
        }

        /// <summary>
        /// Empty by default, so subclasses opt in by overriding it.
        /// </summary>
        internal virtual void YHV(NRG gear) { }
        public void KTGT(System.Xml.XmlElement element, CALLEMEX.MastaAPIUtility.TaskProgress progress) {  }
        public void CTGT(System.Xml.XmlElement element, CALLEMEX.MastaAPIUtility.TaskProgress progress, bool optionA = false, bool optionB = false) {  }
    }
}
