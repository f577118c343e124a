using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.Gears;
using System.ComponentModel;
using CALLEMEX.Utility.Property;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Design Controller for the worm gear type of <see cref="LCU"/>
    /// </summary>
    [Description("Worm Gear Set Design")]
    public sealed class LCU : DCU
    {
        #region Default Worm Data
        /// <summary>
        /// Hand of the worm
        /// </summary>
        [BJV("Hand")]
        Hand hand;

        /// <summary>
        /// Type of the worm, as a property with default <see cref="WormType.ZA"/>
        /// </summary>
        [BJV("WormType")]
        WormType wormType;

        /// <summary>
        /// Axial module of the worm, as a property with default 0.008
        /// </summary>
        [BJV("AxialModule")]
        private double axialModule = 0.008;

        /// <summary>
        /// Pressure angle of the worm, with default 20°
        /// </summary>
        [BJV("PressureAngle")]
        private double pressureAngle = CALLEMEX.Utility.UnitsAndMeasurements.UnitConversions.ToRadians(20);
        #endregion

        /// <summary>
        /// Create a new <see cref="LCU"/>.
        /// </summary>
        public LCU()
            : base()
        {
            // Builds the worm, the wheel and their single mesh, so GSRT, DSRT and JTGT have a mesh
            // to read from as soon as construction ends.
            USRT();
        }

        /// <summary>
        /// Create a <see cref="LCU"/> based on the current contents
        /// of <paramref name="xmlElement"/>.
        /// </summary>
        /// <param name="xmlElement">XML element containing this object's data</param>
        public LCU(System.Xml.XmlElement xmlElement) : base(xmlElement)
        { }

        #region Public Property
        /// <summary>
        /// Worm gears that make up this set
        /// </summary>
        [NamedObjectList("Worm Gears", Interleave = true)]
        public IReadOnlyList<HFU> NTGT
        {
            get
            {
                // Cast throws if the base list holds any gear that is not an HFU, and the returned
                // list is a new copy on every call.
                return base.NTGT.Cast<HFU>().ToList();
            }
        }

        /// <summary>
        /// The meshes in this geared unit list
        /// </summary>
        [NamedObjectList("Worm Meshes", Interleave = true)]
        public IReadOnlyList<WCU> MWRT
        {
            get
            {
                // Only meshes of type WCU are returned by EWRT here, so meshes of any other type
                // are left out.
                return this.EWRT<WCU>();
            }
        }
        #endregion

        /// <summary>
        /// Serialize the flavour of this whole entire
        /// </summary>
        /// <param name="xmlElement">XML element to write to</param>
        protected override void PHL(System.Xml.XmlElement xmlElement)
        {
        }

        /// <summary>
        /// Load object by overwritten parameter
        /// </summary>
        public override WQU YSV()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Load object from XML element
        /// </summary>
        /// <param name="xmlElement">XML element containing the object's data</param>
        public override WQU BSV(System.Xml.XmlElement xmlElement)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get Gear parameters from design
        /// </summary>
        /// <param name="mode">Gear set mode</param>
        public override List<CKG> ZSV(CALLEMEX.Gears.GearSetModes mode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get a guided mode of gear parameters of the type specified
        /// </summary>
        /// <param name="type">Type of the gear parameters</param>
        public override List<CKG> SSV(Type type)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get a specified gearset mode of gear parameters
        /// </summary>
        /// <param name="mode">Gear set mode</param>
        public override CKG HHL(GearSetModes mode)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Set a specified gearset mode of gear parameters
        /// </summary>
        /// <param name="mode">Gear set mode</param>
        /// <param name="parameters">Gear parameters</param>
        public override void THL(GearSetModes mode, CKG parameters)
        {
            throw new NotImplementedException();
        }

        public override LDU GHL()
        {
            // Each call returns a new RUU tied to this set, and no cached instance is kept.
            return new RUU(this);
        }
        public override LDU DHL(System.Xml.XmlElement xmlElement)
        {
            return new RUU(xmlElement, this);
        }
        public override CXG MHL(LDU design)
        {
            return new IIG(this, design);
        }
        public override UXG EHL(string name)
        {
            UXG design = new FIG(this, name);
            // The new design takes its name from OYY rather than from the name that was passed in.
            design.Name = OYY;
            return design;
        }
        protected override void CHL(CKG parameters, GearSetModes mode)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// Not used for worm gears
        /// </summary>
        public override bool QHL
        {
            get { return false; }
            // The getter always returns false for a worm set, so any value written here changes
            // only the base field.
            set { base.QHL = value; }
        }

        public override CXG UHL(System.Xml.XmlElement xmlElement)
        {
            return new IIG(xmlElement, this);
        }

        public override JCU AHL(System.Xml.XmlElement xmlElement)
        {
            // Gear elements that lack the WormGearType attribute, or carry an unknown value, are
            // read back as the worm.
            string gearType = HRV.ReadAttribute<string>(xmlElement, "WormGearType");
            if (gearType != null)
            {

                switch (gearType)
                {
                    case ("Worm"):
                        // The strings compared here must match the attribute values written for
                        // the worm and the wheel, "Worm" and "Wheel", or those elements load as
                        // the worm.
                        return new ZCU(this, xmlElement);
                    case ("Wheel"):
                        return new TFU(this, xmlElement);
                }
            }
            // Return Worm by default
            return new ZCU(this, xmlElement);
        }

        protected override CCU IHL()
        {
            // This is the factory for a default mesh, and it links to the set only, without a worm
            // or wheel attached.
            return new WCU(this);
        }

        #region Public properties
        /// <summary>
        /// This getter is calculated by <code>HSRT * cos(GSRT.XSRT)</code>
        /// </summary>
        public double UBO
        {
            get
            {
                // The product is HSRT times cos of the worm's XSRT angle, so HSRT 0.008 with XSRT
                // 0 gives 0.008. The value is read-only, because the setter throws.
                return HSRT * Math.Cos(GSRT.XSRT);
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Axial module of the worm.
        /// </summary>
        [SFL("Axial Module", "m", MeasurementType.Length)]
        public double HSRT
        {
            get { return axialModule; }
            set
            {
                axialModule = value;
                // Every setter in this region calls AWRT after storing the new value, so dependent
                // results get refreshed.
                AWRT();
            }
        }

        /// <summary>
        /// Hand of the worm teeth - left or right
        /// </summary>
        public Hand VKJT
        {
            get { return hand; }
            set
            {
                hand = value;
                AWRT();
            }
        }

        /// <summary>
        /// Whether the worm is made from an Archimedean
        /// spiral, or a Hindley screw
        /// </summary>
        [SFL("Worm Type")]
        public WormType GCJT
        {
            get { return wormType; }
            set
            {
                wormType = value;
                AWRT();
            }
        }

        /// <summary>
        /// Axial pressure angle.  Standard value is 20° (or 0.349 radians), which is
        /// also the default value.
        /// Use <see cref="JBO"/> to access the normal pressure angle.
        /// </summary>
        [SFL("Axial Pressure Angle", "&alpha;<sub>x</sub>", MeasurementType.Angle)]
        public double TSRT
        {
            get { return pressureAngle; }
            set
            {
                pressureAngle = value;
                AWRT();
            }
        }

        /// <summary>
        /// The rarely-calculated normal pressure angle. Returns the value of the
        /// axial pressure angle
        /// </summary>
        [SFL("Normal Pressure Angle", "&alpha;<sub>n</sub>", MeasurementType.Angle)]
        public double JBO
        {
            get { return pressureAngle; }
            // JBO and TSRT share the pressureAngle field, so setting either one also changes the
            // other.
            set { pressureAngle = value; AWRT(); }
        }
        #endregion

        public override HRG ZHL(UXG design)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Worm instance in the <see cref="LCU"/>
        /// </summary>
        public ZCU GSRT
        {
            // DG<WCU>() takes one mesh from JTGT, and USRT sets up exactly one mesh, so GSRT and
            // DSRT always read that mesh.
            get { return JTGT.DG<WCU>().GSRT; }
        }

        /// <summary>
        /// Wheel instance in the <see cref="LCU"/>
        /// </summary>
        public TFU DSRT
        {
            get { return JTGT.DG<WCU>().DAGT; }
        }

        /// <summary>
        /// Set-up specific to worm gears. To remove potential confusion, we will
        /// create a worm first, then a wheel, and mesh them.
        /// This will be called when instance of this class is created
        /// </summary>
        public void USRT()
        {
            // The worm is added before the wheel, so the mesh is made with the worm as g1 and the
            // wheel as g2, which is the order the mesh factory casts to.
            ZCU w1 = new ZCU(this);
            QDW(w1);

            TFU w2 = new TFU(this);
            QDW(w2);

            // The two -1 values are the grade qualities for the management teeth and the active
            // teeth.
            DYRT(w1, w2, -1, -1);
        }

        /// <summary>
        /// Add a new mesh  within this set
        /// </summary>
        /// <param name="g1">First gear to be meshed</param>
        /// <param name="g2">Second gear to be meshed</param>
        /// <param name="managementGT">Grade quality for management teeth</param>
        /// <param name="activeDT">Active teeth grade quality</param>
        protected override void IHL(JCU g1, JCU g2, int managementGT, int activeDT)
        {
            // The casts throw InvalidCastException unless g1 is a ZCU and g2 is a TFU.
            new WCU((ZCU)g1, (TFU)g2, managementGT, activeDT);
        }

        /// <summary>
        /// Yields the expressions described by <see cref="DCU.invalidReportableProperties"/> as well
        /// as those described by this property.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // The base set of expressions comes first, and this class only adds to it.
                foreach (var exp in base.invalidReportableProperties)
                    yield return exp;

                // Archimedean worms report the normal pressure angle, others the axial one
                if (GCJT == WormType.ZA)
                    yield return () => JBO;
                else
                    yield return () => TSRT;

                // These are always yielded, whatever the worm type.
                yield return () => PWRT;
                yield return () => JHV;
                yield return () => EHV;
                yield return () => RHV;
                yield return () => QHV;
            }
        }

        #region ISMTSingleDrawing Members

        /// <summary>
        /// Return a collection containing all the drawing options available for this design which are instances of <see cref="LYM"/>
        /// </summary>
        /// <returns>Collection containing all the drawing options available for this design</returns>
        public override List<LYM> OptionsForDrawing(string drawing)
        {
            return new List<LYM>();
        }

        /// <summary>
        /// Create a drawing for <paramref name="drawingName"/>.
        /// </summary>
        /// <param name="drawingName">Name of the drawing to create</param>
        /// <param name="selectedDrawingOptions">The options selected in a render dialogue that will be used to specify how the drawing will appear.</param>
        /// <returns>A drawing object for <paramref name="drawingName"/> if this format can be handled by this drawing type; otherwise an empty <see cref="VYM"/>
        /// instance.</returns>
        public override VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            // The only drawing that gets built is the one named by the wheel's MHKT.YIY. Any other
            // name returns an empty VYM.
            if (drawingName == DSRT.MHKT.YIY)
                return DSRT.MHKT.EOV(selectedDrawingOptions);
            return new VYM();
        }

        /// <summary>
        /// Gets a collection of names of the drawings available for this design.
        /// </summary>
        /// <value>A collection of names of the drawings available for this design.</value>
        public override List<string> AvailableDrawings
        {
            // This must list the same name that CreateDrawable accepts.
            get { return new List<string>() { DSRT.MHKT.YIY }; }
        }

        /// <summary>
        /// Return a collection containing all the animated continuous gif drawings available for this design which are instances of <see cref="LYM"/>
        /// </summary>
        /// <returns>Collection containing all the animated continuous gif drawings available for this design</returns>
        public override List<LYM> OptionsForContinuousAnimatableDrawing(string drawing)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Create an animated continuous gif drawing for <paramref name="drawingName"/>.
        /// </summary>
        /// <param name="drawingName">Name of the drawing to create</param>
        /// <param name="selectedDrawingOptions">The options selected in a render dialogue that will be used to specify how the drawing will appear.</param>
        /// <param name="t">Parameter that defines the time or place of the drawing in the sequence of drawings.</param>
        public override VYM CreateContinuousAnimatableDrawing(string drawingName, double t, params string[] selectedDrawingOptions)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets a collection of names of the animated continuous gif drawings available for this design.
        /// </summary>
        /// <value>A collection of names of the drawings available for this design.</value>
        public override List<string> AvailableContinuousAnimatableDrawings
        {
            get { return new List<string>(); }
        }

        #endregion

        /// <summary>
        /// Meshes of this set
        /// </summary>
        public List<WCU> JTGT
        {
            // Each get casts every mesh to WCU and returns a new list, so adding to that list does
            // not change the set.
            get { return base.JTGT.Cast<WCU>().ToList(); }
        }

        protected override JCU CTL()
        {
            // The wheel is what gets returned here, never the worm.
            return DSRT;
        }
    }
}
