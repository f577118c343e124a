namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Xml;
    using System.Xml.Linq;
    using CALLEMEX.Gears;
    using CALLEMEX.Gears.GearDesigns.Bevel;
    using CALLEMEX.Gears.GearDesigns.Conical;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
    using CALLEMEX.Materials;
    using CALLEMEX.MathUtility;
    using CALLEMEX.Utility.Property;
    using CALLEMEX.Utility;
    using CALLEMEX.Gears.GearDesigns;

    /// <summary>
    /// Conical gear set data.
    /// </summary>
    [Description("Conical Gear Set Design")]
    public abstract partial class LNU : DCU, MGL
    {
        /// <summary>
        /// True hand of the pinion.
        /// </summary>
        [BJV("PinionHand")]
        private CALLEMEX.Gears.Hand pinionHand;

        /// <summary>
        /// Machine settings to be used for advanced calculations.
        /// </summary>
        private OTD advancedCalculationConfig;

        /// <summary>
        /// ID of the dominant pinion.
        /// </summary>
        [BJV("DominantPinionID")]
        private int dominantPinionId;

        /// <summary>
        /// Manufacturing config used in advanced calculations
        /// </summary>
        private QMD advancedManufacturingConfig;

        /// <summary>
        /// Whether to use CAGE machine settings for advanced and manufacturing configurations.
        /// </summary>
        private bool useCageMachineSettings;

        /// <summary>
        /// Whether to use the CAGE calculation for 3D flanks.
        /// </summary>
        private bool useCageFlanks;

        /// <summary>
        /// Whether this object has a cage mapping configured.
        /// </summary>
        private bool useCageMapping;

        /// <summary>
        /// Sets the numbers of teeth of the wheel and the pinions.
        /// </summary>
        /// <param name="numberOfWheelTeeth">Number of teeth on the wheel.</param>
        /// <param name="numberOfPinionTeeth">Numbers of teeth on the pinions.</param>
        protected abstract void DDL(int numberOfWheelTeeth, params int[] numberOfPinionTeeth);

        /// <summary>
        /// Gets a gear of this gear set.
        /// </summary>
        /// <returns>The gear.</returns>
        public abstract RNU GDL();

        /// <summary>
        /// Gets a flag of this gear set type.
        /// </summary>
        public abstract bool LQL { get; }

        /// <summary>
        /// Gets a flag of this gear set type.
        /// </summary>
        public abstract bool WQL { get; }

        /// <summary>
        /// Gets a flag of this gear set type.
        /// </summary>
        public abstract bool ZQL { get; }

        /// <summary>
        /// Gets a flag of this gear set type.
        /// </summary>
        public abstract bool BQL { get; }

        /// <summary>
        /// Gets a length of this gear set used in the cutter calculations.
        /// </summary>
        public abstract double OQL { get; }

        /// <summary>
        /// Gets or sets a value of this gear set.
        /// </summary>
        public abstract double SQL { get; set; }

        /// <summary>
        /// Gets the wheel finish cutter point width.
        /// </summary>
        /// <returns>The wheel finish cutter point width.</returns>
        public abstract double DML();

        /// <summary>
        /// Gets a value for the supplied manufacture method.
        /// </summary>
        /// <param name="method">The manufacture method.</param>
        /// <returns>The value for the method.</returns>
        public abstract double HEL(ConicalManufactureMethods method);

        /// <summary>
        /// Gets a value for the supplied manufacture method.
        /// </summary>
        /// <param name="method">The manufacture method.</param>
        /// <returns>The value for the method.</returns>
        public abstract double TEL(ConicalManufactureMethods method);

        /// <summary>
        /// Gets a value of this gear set.
        /// </summary>
        public abstract double DEL { get; }

        /// <summary>
        /// Gets or sets the mean normal module.
        /// </summary>
        [SFL("Mean Normal Module", "m<sub>n</sub>", MeasurementType.LengthMacro)]
        [Category("Main")]
        public abstract double MML { get; set; }

        /// <summary>
        /// Gets a flag of this gear set type.
        /// </summary>
        public abstract bool RDL { get; }

        /// <summary>
        /// Backing field for <see cref="GBO"/>.
        /// </summary>
        [BJV("Module")]
        private double outerModule = 2.5E-3;

        /// <summary>
        /// List of flank manufacturing configs used in either geometry calculations
        /// or in manufacturing simulations.
        /// Backing field for <see cref="FXCT"/>.
        /// </summary>
        private readonly List<OTD> manufacturingConfigs = new List<OTD>();

        /// <summary>
        /// Initializes a new instance of the <see cref="LNU"/> class.
        /// </summary>
        /// <param name="xElement">Conical gear data specified in Wellaria Designer XML format.</param>
        /// <param name="geometryMethod">The geometry method to be used on gear set calculation.</param>
        protected LNU(XElement xElement, AGMAGleasonConicalGearGeometryMethods geometryMethod)
        {
            // use this sorting algo so for coupled pairs if they only have one dominant option for the pinion
            // that will be pinion rather than gear.
            var smallerGear = FFCT(false, xElement);
            var largerGear = FFCT(true, xElement);

            if (largerGear.Element("NumberOfTeeth") != null)
            {
                this.DDL((int)largerGear.Element("NumberOfTeeth"), (int)smallerGear.Element("NumberOfTeeth"));
            }
            else
            {
                var largediameter = (double)largerGear.Element("MeanPitchDiameter");
                var smalldiameter = (double)smallerGear.Element("MeanPitchDiameter");
                var largeHelix = (double)largerGear.Element("HelixAngle");
                var smallHelix = (double)smallerGear.Element("HelixAngle");
                var diffHelix = smallHelix - largeHelix;
                // Δ is the small gear's helix angle minus the large gear's, and the factor is
                // tan(small)·sin Δ + cos Δ. For equal helix angles Δ is 0 and the factor is 1, so
                // tanTrans reduces to the diameter ratio, e.g. 120 / 40 = 3. Math.Tan, Math.Sin
                // and Math.Cos take the XML angles as radians.
                var tanTanPlusCos = Math.Tan(smallHelix) * Math.Sin(diffHelix) + Math.Cos(diffHelix);
                double tanTrans = tanTanPlusCos * largediameter / smalldiameter;

                // Max and Min throw InvalidOperationException if options comes back empty. The
                // larger entry becomes the wheel tooth count and the smaller the pinion's, so a
                // single entry gives both gears the same count.
                List<int> options = XBP.LE(tanTrans, 5, 1000);
                int bigger = options.Max();
                this.DDL(bigger, options.Min());
            }

            // Called after DDL in both constructors. XFCT reads the wheel through DAGT, which
            // indexes NTGT[0], once for every gear in IFCT.
            this.XFCT();

            // FKL and WUL are virtual calls made from a constructor. A derived override therefore
            // runs before the derived class's own constructor body, and sees only field
            // initialisers, not values that body assigns.
            this.FKL(geometryMethod);

            this.WUL(xElement);

            // The larger element's data goes to the wheel and the smaller's through IFCT, in the
            // same order used for the DDL call above.
            this.DAGT.ALO(largerGear);
            this.IFCT.DG().ALO(smallerGear);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LNU"/> class.
        /// </summary>
        /// <param name="numberOfWheelTeeth">Number of teeth on the wheel.</param>
        /// <param name="numberOfPinionTeeth">Numbers of teeth on the pinions.</param>
        protected LNU(int numberOfWheelTeeth, params int[] numberOfPinionTeeth)
        {
            // Same DDL-then-XFCT order as the XML constructor.
            this.DDL(numberOfWheelTeeth, numberOfPinionTeeth);
            this.XFCT();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LNU"/> class.
        /// </summary>
        /// <param name="xmlElement">Base xml element from which to instatiate new object.</param>
        protected LNU(XmlElement xmlElement)
            : base(xmlElement)
        {
        }

        /// <summary>
        /// Sets up options available for the geometry method.
        /// </summary>
        /// <param name="geometryMethod">Geometry method used to calculate gear metrics.</param>
        protected virtual void FKL(AGMAGleasonConicalGearGeometryMethods geometryMethod)
        {
        }

        /// <summary>
        /// Retrieves a single <see cref="XElement"/> that defines the planet or wheel gear data from the <see cref="XElement.Elements"/> of the supplied <paramref name="xElement"/>.
        /// </summary>
        /// <param name="findWheel">True to find wheel.</param>
        /// <param name="xElement">The <see cref="XElement"/> from which to retrieve the individual gear data.</param>
        /// <returns>An <see cref="XElement"/> that defines the individual gear data.</returns>
        public static XElement FFCT(bool findWheel, XElement xElement)
        {
            // Expects a Components child holding Element children. Without Components, Element
            // returns null and the call throws NullReferenceException.
            return FFCT(findWheel, xElement.Element("Components").Elements("Element"));
        }

        /// <summary>
        /// Retrieves a single <see cref="XElement"/> that defines the planet or wheel gear data from the supplied <paramref name="xElements"/>.
        /// </summary>
        /// <param name="findWheel">True to find wheel.</param>
        /// <param name="xElements">The <see cref="XElement"/> from which to retrieve the individual gear data.</param>
        /// <returns>An <see cref="XElement"/> that defines the individual gear data.</returns>
        public static XElement FFCT(bool findWheel, IEnumerable<XElement> xElements)
        {
            // The first element alone picks the key for every element. If it has NumberOfTeeth and
            // a later one lacks it, converting the null XElement to double throws
            // ArgumentNullException. An empty sequence throws at First.
            var diameterAttributeName = xElements.First().Element("NumberOfTeeth") != null ? "NumberOfTeeth" : "MeanPitchDiameter";
            // GroupBy keeps groups in order of first appearance, so the first and last groups
            // below follow the input order, and gears of equal size fall into one group.
            var allByDiameter = xElements.GroupBy(x => (double)x.Element(diameterAttributeName));

            if (allByDiameter.GT(1) && xElements.GT(2))
            {
                // both gears are the same size, so take the first as pinion and the last as wheel
                return findWheel ? xElements.PT() : xElements.First();
            }

            if (!allByDiameter.GT(2))
            {
                IEnumerable<XElement> wheelElements;
                IEnumerable<XElement> pinionElements;
                // Every element needs a Name attribute; a missing one throws
                // NullReferenceException at Value.
                var isSunNotPlanet = xElements.GroupBy(x => x.Attribute("Name").Value.KD("sun"));

                if (isSunNotPlanet.GT(2))
                {
                    // Elements whose names pass the "sun" test are the wheel side, and the rest
                    // are the pinion side.
                    wheelElements = isSunNotPlanet.FirstOrDefault(x => x.Key);
                    pinionElements = isSunNotPlanet.FirstOrDefault(x => !x.Key);
                }
                else
                {
                    var isPlanet = xElements.GroupBy(x => x.Attribute("Name").Value.KD("planet"));
                    // Here the test is reversed: names that pass the "planet" test are the pinion
                    // side, and the others are the wheel side.
                    wheelElements = isPlanet.FirstOrDefault(x => !x.Key);
                    pinionElements = isPlanet.FirstOrDefault(x => x.Key);
                }

                // FirstOrDefault gives null when no group carries the wanted key, and the method
                // then returns null for either gear.
                if (wheelElements != null)
                {
                    return findWheel ? wheelElements.First() : pinionElements.First();
                }

                return null;
            }

            var xElement0 = allByDiameter.First().First();
            var xElement1 = allByDiameter.PT().First();
            var wheel = xElement0;
            var pinion = xElement1;
            var swap = (double)xElement0.Element(diameterAttributeName) >= (double)xElement1.Element(diameterAttributeName);

            if (swap)
            {
                wheel = xElement1;
                pinion = xElement0;
            }

            // Whichever way the swap goes, findWheel true returns the element with the larger
            // NumberOfTeeth or MeanPitchDiameter, and false returns the smaller. With values 40
            // and 120, the wheel call gets the 120 element. Equal values share one group, so this
            // point only ever compares two different groups.
            return findWheel ? pinion : wheel;
        }

        /// <summary>
        /// Performs and additional logocal checks for the import from the xml file.
        /// </summary>
        /// <param name="xElement">The <see cref="XElement"/> from which to retrieve the individual gear data.</param>
        public virtual void WUL(XElement xElement)
        {
            // base does nothing
        }

        /// <summary>
        /// Reads the data from the specified <see cref="XmlNode"/>.
        /// </summary>
        /// <param name="xmlElement">The <see cref="XmlNode"/> to read.</param>
        protected override void PHL(XmlElement xmlElement)
        {
        }

        /// <summary>
        /// Reads the data from the <see cref="XmlNode.ChildNodes"/> of the specified element.
        /// </summary>
        /// <param name="xmlElement">The <see cref="XmlNode"/> to read.</param>
        protected override void VSV(XmlElement xmlElement)
        {
            // Configs are read before base.VSV runs, and each one is appended in file order to
            // manufacturingConfigs without clearing it first.
            if (xmlElement.LT("ConicalManufacturingConfigs", out XmlElement configsElement))
            {
                foreach (XmlElement child in configsElement.Cast<XmlElement>())
                {
                    // add the config after it is read from file
                    manufacturingConfigs.Add((OTD)this.WSV(child));
                }

                // The active name is resolved only after every child config has been added.
                // Without the attribute, KXCT keeps its current value.
                if (configsElement.HasAttribute("Active"))
                {
                    string pinionName = configsElement.ReadAttribute<string>("Active");
                    this.KXCT = (OTD)this.GetMicroGeometryByNameAndMode(pinionName, CALLEMEX.Gears.GearSetModes.BevelManufacturing);
                }
            }

            base.VSV(xmlElement);
        }

        /// <summary>
        /// Writes the data to the specified <see cref="XmlNode"/>.
        /// </summary>
        /// <param name="gearSetNode">The <see cref="XmlNode"/> to write to.</param>
        /// <param name="forCache">Flag indicating whether the data is being written for the result cache.</param>
        protected override void YGO(XmlElement gearSetNode, bool forCache)
        {
            base.YGO(gearSetNode, forCache);

            XmlElement configNode = gearSetNode.WT("ConicalManufacturingConfigs");

            // Reads the field rather than FXCT, so writing never creates the default config.
            if (this.manufacturingConfigs.Count != 0)
            {
                // The KXCT getter may adopt the only config here, so a single config is written as
                // Active even if none was chosen.
                if (this.KXCT != null)
                {
                    configNode.NT("Active", this.KXCT.Name);
                }

                foreach (var item in this.manufacturingConfigs)
                {
                    item.ZHV(configNode);
                }
            }
        }

        /// <inheritdoc/>
        public override CKG WSV(XmlElement configNode)
        {
            // Every config read through here is created as a QMD bound to this set.
            return new QMD(configNode, this);
        }

        /// <summary>
        /// Builds the tree structure of this design.
        /// </summary>
        /// <remarks>
        /// Don't want this to be public, derived classes seem to need to make public to actually be useful.
        /// </remarks>
        protected void XFCT()
        {
            foreach (var item in this.IFCT)
            {
                this.DYRT(item, this.DAGT);
            }
        }

        /// <inheritdoc/>
        public override LDU GHL()
        {
            return new UUU(this);
        }

        /// <inheritdoc/>
        public override LDU DHL(XmlElement xmlElement)
        {
            return new UUU(xmlElement, this);
        }

        /// <summary>
        /// Gets the wheel of this gear set.
        /// </summary>
        public RNU DAGT
        {
            get
            {
                // The wheel is always the first entry of NTGT, whatever its NAGT value.
                return (RNU)this.NTGT[0];
            }
        }

        /// <summary>
        /// Gets the mean wheel pitch diameter.
        /// </summary>
        public double AFCT
        {
            get
            {
                double meanPitchDiameter = 0;
                foreach (var item in this.IFCT)
                {
                    meanPitchDiameter += item.SYO;
                }

                // A plain average of SYO over IFCT: 10 and 30 give 20. With no gears this is 0/0,
                // which is NaN.
                return meanPitchDiameter / this.IFCT.Length;
            }
        }

        /// <summary>
        /// Gets the gears that aren't the planet wheel.
        /// Derived classes must use this so they don't pick up the planet
        /// carrier wheel.
        /// </summary>
        public RNU[] IFCT
        {
            get
            {
                // Builds a new array on every read, so callers in loops pay for the filter each
                // time.
                var result = this.NTGT.OfType<RNU>().Where(x => x.NAGT).ToArray();
                return result;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the matching pinion name needs to be shown on the CAGE link UI.
        /// </summary>
        public virtual bool YQL
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Checks if any gear matches the supplied ID.
        /// </summary>
        /// <param name="id">Gear ID to check for.</param>
        /// <returns>A boolean indicating if any gear with the correct ID exists.</returns>
        protected bool PFCT(int id)
        {
            foreach (var gear in this.IFCT)
            {
                if (gear.HYTT == id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the dominant pinion.
        /// </summary>
        public RNU NFCT
        {
            get
            {
                if (!this.Cache.FT("DominantPinion", out RNU dominantPinion))
                {
                    // The lookup is cached under "DominantPinion". A result that is not an RNU
                    // becomes null through the as cast, and is cached as null.
                    this.Cache["DominantPinion"] = dominantPinion = this.GWRT(this.LFCT) as RNU;
                }

                return dominantPinion;
            }
        }

        /// <summary>
        /// Gets or sets the selected dominant gear in the UI.
        /// </summary>
        [SFL("Dominant Pinion")]
        public ListWithSelectedItem<string> OFCT
        {
            get
            {
                var planetNames = new List<string>(this.IFCT.Select(x => x.Name));
                return new ListWithSelectedItem<string>(this.DominantPinionName, planetNames);
            }

            set
            {
                // Only a changed selection is written, so picking the current pinion again does
                // not trigger AWRT.
                if (value.SelectedItem != this.DominantPinionName)
                {
                    this.DominantPinionName = value.SelectedItem;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the dominant pinion.
        /// </summary>
        private string DominantPinionName
        {
            get
            {
                return this.NFCT.Name;
            }

            set
            {
                // we have selected a new dominant, find the new dominant pinion and change
                // the default setting
                foreach (var pinion in this.IFCT)
                {
                    // Names are matched exactly and the first match wins, so duplicate names
                    // always select the earlier gear.
                    if (pinion.Name == value)
                    {
                        this.LFCT = pinion.HYTT;
                        return;
                    }
                }

                // An unknown name throws and leaves the dominant pinion as it was.
                throw new InvalidOperationException("Cannot find the gear with the specified name \"" + value + "\"");
            }
        }

        /// <summary>
        /// Gets or sets the ID of the dominant pinion.
        /// </summary>
        public int LFCT
        {
            get
            {
                // An id matching no gear falls back to the first gear of IFCT and is stored
                // without calling AWRT. With IFCT empty this throws IndexOutOfRangeException.
                if (!this.PFCT(dominantPinionId))
                {
                    // previous pinion not seen, pick first pinion, 
                    // set new dominant
                    this.dominantPinionId = this.IFCT[0].HYTT;
                }

                return dominantPinionId;
            }

            set
            {
                this.dominantPinionId = value;
                this.AWRT();
            }
        }

        /// <summary>
        /// Gets the mesh of the dominant pinion.
        /// </summary>
        public WIU XGKT
        {
            get
            {
                return this.NFCT.CMUT;
            }
        }

        /// <inheritdoc/>
        public override WQU YSV()
        {
            return new CRU(this);
        }

        /// <inheritdoc/>
        public override WQU BSV(XmlElement xmlElement)
        {
            return new CRU(xmlElement, this);
        }

        /// <summary>
        /// Gets a value indicating whether the gears are straight bevel gears.
        /// </summary>
        public bool WFCT
        {
            get
            {
                return this is WFU || this is DXU;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the gears are spiral bevel gears.
        /// </summary>
        public bool YFCT
        {
            get
            {
                return this is UAU || this is KXU;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the gears are zero spiral bevel gears.
        /// </summary>
        public bool BFCT
        {
            get
            {
                return this is StraightBevelDiffGearSet;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the gears are hypoid gears.
        /// </summary>
        public bool ZFCT
        {
            get
            {
                return this is ACU;
            }
        }

        /// <summary>
        /// Gets the pinion's imported XML file path.
        /// </summary>
        [SFL("Imported XML File Name")]
        public string SFCT
        {
            get
            {
                // Without DTL the name is empty text, and the property is also reported invalid.
                if (this.DTL)
                {
                    if (this.HTL != null)
                    {
                        return this.HTL.MT;
                    }

                    return "No XML data has been imported";
                }

                return "";
            }
        }

        /// <summary>
        /// Gets or sets the hand of the pinion.
        /// </summary>
        public CALLEMEX.Gears.Hand HandOfSpiral
        {
            get
            {
                // The hand is taken from GTL data first, then DTL data, then the stored field. The
                // setter always writes the field, so a value set while GTL or DTL holds only shows
                // once both are false.
                if (this.GTL)
                {
                    if (this.SHL.EHGT)
                    {
                        return CALLEMEX.Gears.Hand.Left;
                    }

                    // An exact, case-sensitive match on "LH"; any other text counts as Right.
                    return ((LUE)this.SHL.PBIT.VZIT).EG == "LH" ? CALLEMEX.Gears.Hand.Left : CALLEMEX.Gears.Hand.Right;
                }

                if (this.DTL)
                {
                    if ((this.HTL == null))
                    {
                        // Without imported data the hand falls back to Left.
                        return CALLEMEX.Gears.Hand.Left;
                    }

                    // "left" in any letter case counts as Left; anything else counts as Right.
                    return this.HTL.QT.ZG.Equals("left", System.StringComparison.InvariantCultureIgnoreCase) ? CALLEMEX.Gears.Hand.Left : CALLEMEX.Gears.Hand.Right;
                }

                return this.pinionHand;
            }

            set
            {
                this.pinionHand = value;
                this.AWRT();
            }
        }

        /// <summary>
        /// Gets the deepest cutter point width across all contact points.
        /// </summary>
        public double TXCT
        {
            get
            {
                // Starting from 0 means the result is never negative, and it is 0 when there are
                // no meshes.
                double maxCutterPoint = 0;
                foreach (var contactPoint in this.MWRT)
                {
                    maxCutterPoint = Math.Max(maxCutterPoint, contactPoint.TQL);
                }

                return maxCutterPoint;
            }
        }

        /// <summary>
        /// Gets the offset value of this gear set type; zero unless overridden.
        /// </summary>
        public virtual double YJL => 0;

        /// <summary>
        /// Gets or sets the (mean) module.
        /// </summary>
        [Description("Outer transverse module")]
        [SFL("Module", "M", MeasurementType.LengthMacro)]
        [Category("Main")]
        public virtual double GBO
        {
            get
            {
                // Same order as the hand: GTL data, then DTL data, then outerModule.
                if (this.GTL)
                {
                    if (this.SHL.EHGT)
                    {
                        return double.NaN;
                    }

                    // convert to metric mm/teeth divided by pi for metric module
                    return SCV.SD.TIQG.RXY((1 / this.SHL.PBIT.IZIT.FT));
                }
                else if (this.DTL)
                {
                    if (this.HTL == null)
                    {
                        return double.NaN;
                    }

                    return this.HTL.RT.QG;
                }

                return this.outerModule;
            }

            set
            {
                if (this.GTL)
                {
                    // With GTL the value goes to SHL without the range check below and without
                    // AWRT.
                    this.SHL.GBO = value;
                    return;
                }

                var moduleRange = LQG.LYY.FZTT;
                var ui = SCV.SD;

                // Outside the module range the setter throws before touching outerModule. With DTL
                // set the field is stored, but the getter still returns the imported value.
                if (!moduleRange.ContainsDistance(value))
                {
                    throw new GearDesignException("Module must be between " + ui.TEQG(moduleRange.Min, true) + " and " + ui.TEQG(moduleRange.Max, true));
                }

                this.outerModule = value;
                this.AWRT();
            }
        }

        /// <summary>
        /// Gets the circular pitch.
        /// </summary>
        [SFL("Circular Pitch", "p", MeasurementType.LengthMacro)]
        public virtual double ZML
        {
            get
            {
                // The stored value is used only for an AGMAGleasonConicalGearSetDesign with GTL set; every other set scales GBO
                // by Math.PI.
                return this is AGMAGleasonConicalGearSetDesign && this.GTL ? this.SHL.EHGT ? double.NaN : this.SHL.PBIT.NZIT.DT : Math.PI * this.GBO;
            }
        }

        /// <summary>
        /// Gets or sets the pitch diameter of wheel.
        /// </summary>
        [Description("Outer pitch diameter of wheel")]
        [SFL("Wheel Pitch Diameter", "D", MeasurementType.LengthMacro)]
        [Category("Main")]
        public virtual double NQL
        {
            get
            {
                // The pitch diameter is the module times the wheel's SYO: 0.0025 × 40 = 0.1. The
                // setter divides back through the GBO setter, so the module range check applies.
                return this.GBO * this.DAGT.SYO;
            }

            set
            {
                this.GBO = value / this.DAGT.SYO;
            }
        }

        /// <summary>
        /// Gets the outer cone dsitance of the wheel.
        /// </summary>
        [SFL("Wheel Outer Cone Distance", "A<sub>o</sub>", MeasurementType.LengthMacro)]
        public double GXCT
        {
            get
            {
                return this.RML();
            }
        }

        /// <summary>
        /// Gets the wheel outer cone distance.
        /// </summary>
        /// <remarks>
        /// Keep in method as derived classes will need to override.
        /// </remarks>
        /// <returns>The wheel outer cone distance.</returns>
        protected virtual double RML()
        {
            if (this.GTL)
            {
                if (this.SHL.EHGT)
                {
                    return double.NaN;
                }

                return this.SHL.PBIT.LZIT.JG;
            }
            else if (this.DTL)
            {
                if (this.HTL == null)
                {
                    return double.NaN;
                }

                return this.HTL.RT.EG;
            }

            // Ao = D / (2·sin GQL), with the angle in radians. D = 0.1 and GQL = π/6 give 0.1 / (2
            // × 0.5) = 0.1.
            return this.NQL / (2 * Math.Sin(this.DAGT.GQL));
        }

        /// <summary>
        /// Gets Le is effective face width
        /// Don't apply profile offset to cone distances: see here https://geartechnology.com/gt_docs/issue1/china.pdf
        /// Page 10.
        /// </summary>
        public virtual double CRL
        {
            get
            {
                return this.GXCT - this.DAGT.JRV;
            }
        }

        /// <summary>
        /// Gets the specified radius.
        /// </summary>
        public double DXCT
        {
            get
            {
                return this.MXCT(-this.DAGT.JRV);
            }
        }

        /// <summary>
        /// Gets the mean wheel cone distance.
        /// </summary>
        [SFL("Wheel Mean Cone Distance", "A", MeasurementType.LengthMacro)]
        public double UXCT
        {
            get
            {
                return this.HRL();
            }
        }

        /// <summary>
        /// Gets the wheel mean cone distance.
        /// </summary>
        /// <remarks>
        /// Keep in method as derived classes will need to override.
        /// </remarks>
        /// <returns>The wheel mean cone distance.</returns>
        protected virtual double HRL()
        {
            if (this.GTL)
            {
                if (this.SHL.EHGT)
                {
                    return double.NaN;
                }

                return this.SHL.PBIT.LZIT.QG;
            }
            else if (this.DTL)
            {
                if (this.HTL == null)
                {
                    return double.NaN;
                }

                return this.HTL.RT.PT;
            }

            // The mean cone distance sits half of JRV inside the outer one: Ao = 0.1 and JRV =
            // 0.02 give 0.09.
            return this.GXCT - this.DAGT.JRV / 2d;
        }

        /// <summary>
        /// Gets Lme, is effective face width at mean contact point.
        /// </summary>
        public virtual double QRL
        {
            get
            {
                return this.MXCT(-this.DAGT.JRV / 2d);
            }
        }

        /// <summary>
        /// Calculates the mean cone vertex distance of a cone; i.e. the perpendicular
        /// distance from the cone vertex to the cone element passing through a supplied radius position.
        /// </summary>
        /// <param name="radius">Radial position from which to work out distance.</param>
        /// <returns>The perpendicular distance from the cone vertex to the cone element passing through a supplied radius position.</returns>
        public double MXCT(double radius)
        {
            // A negative radius moves inward: NQL = 0.1, radius = −0.02 and sin GQL = 0.5 give 0.1
            // − 0.02 = 0.08.
            return this.NQL + (2 * radius * Math.Sin(this.DAGT.GQL));
        }

        /// <summary>
        /// Gets or sets the offset.
        /// In the case of a hypoid gear set this is the hypoid offset (Masta GHAR)
        /// </summary>
        public virtual double LJL
        {
            get
            {
                return 0;
            }

            set
            {
                // Setting always throws here; only overrides accept an offset.
                throw new InvalidOperationException("Trying to set an offset for non hypoid gear set");
            }
        }

        /// <summary>
        /// Gets additional invalid properties for designs with imported data; none by default.
        /// </summary>
        protected virtual IEnumerable<Expression<GXL>> MDL
        {
            get
            {
                yield break;
            }
        }

        /// <summary>
        /// Gets additional read-only properties for designs with imported data; none by default.
        /// </summary>
        protected virtual IEnumerable<Expression<GXL>> FRL
        {
            get
            {
                yield break;
            }
        }

        /// <summary>
        /// Gets a the sequence of read-only properties for this class' XML serialisation context.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                // These properties are iterators, so the flags are read each time the sequence is
                // enumerated, not when it is created.
                if (!this.EML)
                {
                    yield return () => this.MML;
                }

                foreach (var item in base.readOnlyProperties)
                {
                    yield return item;
                }

                if (this.GTL || this.DTL)
                {
                    foreach (var item in FRL)
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a the sequence of hidden reportable properties for this class' XML serialisation context.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> hiddenReportableProperties
        {
            get
            {
                if (!this.EML)
                {
                    yield return () => this.MML;
                }

                foreach (var item in base.hiddenReportableProperties)
                {
                    yield return item;
                }

                if (this.GTL || this.DTL)
                {
                    foreach (var item in FRL)
                    {
                        yield return item;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a the sequence of the read-only properties that are invalid for this class instance.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var item in base.invalidReportableProperties)
                {
                    yield return item;
                }

                if (this.GTL || this.DTL)
                {
                    foreach (var item in MDL)
                    {
                        yield return item;
                    }
                }

                // PXCT and IXCT are reported invalid unless GTL holds, matching their getters,
                // which return false in that case.
                if (!this.GTL)
                {
                    yield return () => this.PXCT;
                    yield return () => this.IXCT;
                }

                // PWRT is invalid with cage mapping, with DTL data, for GTL sets lacking
                // WOL.CT(UVL.GleasonCAGELink), or without ConicalManufacturingConfigs.
                if (this.BXCT || this.DTL || (this.GTL && !WOL.CT(UVL.GleasonCAGELink)) || !WOL.CT(UVL.ConicalManufacturingConfigs))
                {
                    yield return () => this.PWRT;
                }

                // With fewer than two gears there is no dominant pinion to choose.
                if (this.IFCT.Length < 2)
                {
                    yield return () => this.OFCT;
                }

                if (!this.DTL)
                {
                    yield return () => this.SFCT;
                }
            }
        }

        /// <summary>
        /// Gets the wheel finish cutter point width.
        /// </summary>
        [Browsable(false)]
        [SFL("Wheel Finish Cutter Point Width", "W<sub>g</sub>", MeasurementType.LengthMacro)]
        public virtual double GRL
        {
            get
            {
                return this.DML();
            }

            set
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Gets the user specified cycloidal radius.
        /// </summary>
        public double EXCT
        {
            get
            {
                return this.DAGT.MQL.OXV;
            }
        }

        /// <summary>
        /// Gets the wheel's mean cone distance, the cone distance of the pinion's rough settings' reference point (DED).
        /// CXR().
        /// </summary>
        public double JXCT
        {
            get
            {
                // Computed once and cached under "Dl" until the cache is cleared.
                if (!this.Cache.FT("Dl", out double effectiveCutterpointWidth))
                {
                    this.Cache["Dl"] = effectiveCutterpointWidth = this.DAGT.SKCT;
                }

                return effectiveCutterpointWidth;
            }
        }

        /// <summary>
        /// Gets a cutter distance for the supplied flank.
        /// </summary>
        /// <param name="flank">The active flank.</param>
        /// <param name="cutter">The cutter data.</param>
        /// <returns>The cutter distance.</returns>
        public double QXCT(ActiveConicalFlank flank, HNU cutter)
        {
            // Drive uses FEL and every other flank uses CEL; Math.Abs makes the sign of the stored
            // angle irrelevant.
            double pressureAngle = flank == ActiveConicalFlank.Drive ? Math.Abs(this.DAGT.FEL) : Math.Abs(this.DAGT.CEL);
            // The distance is (OQL − w·(1 − sin α)) / sin ARL. OQL 0.01, w 0.002, α 20° (sin ≈
            // 0.342) and ARL 30° give (0.01 − 0.001316) / 0.5 ≈ 0.01737. An ARL of zero divides by
            // zero.
            double result = (this.OQL - cutter.SUCT(flank) * (1 - Math.Sin(pressureAngle))) / Math.Sin(this.DAGT.ARL);
            return result;
        }

        /// <summary>
        /// Gets a flag of this gear set type; false unless overridden.
        /// </summary>
        public virtual bool SUL
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the pressure corrector coefficient.
        /// </summary>
        public double VXCT
        {
            get
            {
                var intermediateAngle = this.DAGT.ARL - this.DAGT.CRCT;
                // Always uses the Drive flank. For θ = ARL − CRCT = 0 the first term vanishes and
                // the result is just the ZQCT angle.
                var sinB = -Math.Cos(this.DAGT.ZQCT(ActiveConicalFlank.Drive)) * Math.Sin(this.DAGT.KEL) * Math.Sin(intermediateAngle) + Math.Sin(this.DAGT.ZQCT(ActiveConicalFlank.Drive)) * Math.Cos(intermediateAngle);

                // Asin of a value outside [−1, 1] returns NaN; otherwise the result lies in [−π/2,
                // π/2].
                sinB = Math.Asin(sinB);

                return sinB;
            }
        }

        /// <summary>
        /// Gets the spiral angle for a given flank.
        /// </summary>
        /// <param name="flank">Gear flank for which to determine spiral angle for.</param>
        /// <returns>The spiral angle.</returns>
        public double LXCT(ActiveConicalFlank flank)
        {
            var intermediateAngle = this.DAGT.ARL - this.DAGT.CRCT;
            var sinB = Math.Cos(this.DAGT.ZQCT(flank)) * Math.Sin(this.DAGT.KEL) * Math.Cos(intermediateAngle) + Math.Sin(this.DAGT.ZQCT(flank)) * Math.Sin(intermediateAngle);

            // tan β = (cos φ·sin K·cos θ + sin φ·sin θ) / (cos φ·cos K), with φ = ZQCT(flank), K =
            // KEL and θ = ARL − CRCT. For φ = 0 and θ = 0 this is tan K, so β equals KEL.
            sinB = sinB / (Math.Cos(this.DAGT.ZQCT(flank)) * Math.Cos(this.DAGT.KEL));

            // Atan keeps the angle within (−π/2, π/2). A zero denominator gives ±infinity and so
            // ±π/2.
            sinB = Math.Atan(sinB);

            return sinB;
        }

        /// <summary>
        ///  Gets the spiral angle for the wheel's convex face.
        /// </summary>
        [SFL("Wheel Convex Face Spiral Angle", MeasurementType.Angular, UVL.GleasonCAGELink)]
        public double WXCT
        {
            get
            {
                return this.LXCT(ActiveConicalFlank.Drive);
            }
        }

        /// <summary>
        ///  Gets the spiral angle for the wheel's concave face.
        /// </summary>
        [SFL("Wheel Concave Face Spiral Angle", MeasurementType.Angular, UVL.GleasonCAGELink)]
        public double YXCT
        {
            get
            {
                return this.LXCT(ActiveConicalFlank.Coast);
            }
        }

        /// <inheritdoc/>
        public override UXG EHL(string name)
        {
            UXG data = new ROG(this, name);

            // this is the name that shows in the UI
            data.Name = this.OYY;
            return data;
        }

        /// <summary>
        /// Gets the gleason symbol for this gear set.
        /// </summary>
        /// <param name="designFieldDescriptionAttribute">Design field description attribute.</param>
        /// <returns>Gleason symbol for this gear set.</returns>
        public virtual string MUO(SFL designFieldDescriptionAttribute)
        {
            // need to override the symbol sometimes. No harm in always doing
            return designFieldDescriptionAttribute.Symbol;
        }

        /// <summary>
        /// Gets or sets a value indicating whether use a cage mapping.
        /// </summary>
        public bool BXCT
        {
            get
            {
                return this.useCageMapping;
            }

            set
            {
                this.useCageMapping = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user needs to be forced to select a spiral half angle.
        /// </summary>
        public bool ZXCT
        {
            get
            {
                // Zero spiral sets (BFCT) are not in this list, so they never force the choice.
                return !this.BXCT && (this.WFCT || this.YFCT || this.ZFCT);
            }
        }

        /// <summary>
        /// Gets an ordered list of the conical meshes in this gear set.
        /// </summary>
        [NamedObjectList("Conical Meshes", DoNotInspectDerivedPropertyReturnTypes = true, Interleave = true)]
        public IReadOnlyList<WIU> MWRT
        {
            get
            {
                return this.EWRT<WIU>();
            }
        }

        /// <summary>
        /// Determines whether the heaviest cut flank is really heaviest.
        /// </summary>
        /// <param name="allowExitPressureAsNegative">Whether exit pressure is permitted to be negative.</param>
        /// <returns>True true if the heaviest cut flank is really heavy, false if not.</returns>
        public virtual bool LDL(bool allowExitPressureAsNegative)
        {
            return false;
        }

        /// <inheritdoc/>
        protected override JCU CTL()
        {
            return this.DAGT;
        }

        /// <inheritdoc/>
        public override bool ITL(JCU gear, JCU senderGear)
        {
            // Equal SYO values count as true.
            return gear.SYO >= senderGear.SYO;
        }

        /// <summary>
        /// Gets a value indicating whether the imported XML values are used in place on user defined values
        /// eg hand, module, mounting distances etc.
        /// </summary>
        [Category("Gleason CAGE Link")]
        [SFL("Use CAGE Machine Settings For Advanced and Manufacturing Configurations?", UVL.GleasonCAGELink)]
        public bool IXCT
        {
            get
            {
                // Without GTL the getter reports false, but the stored flag is kept and returns
                // once GTL holds.
                if (!this.GTL)
                {
                    return false;
                }

                return this.useCageMachineSettings;
            }

            set
            {
                this.useCageMachineSettings = value;
                this.AWRT();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the imported in XML values are used in place
        /// of user-set values for 3D flanks.
        /// </summary>
        [Category("Gleason CAGE Link")]
        [SFL("Use CAGE Calculation to Get Flanks for 3D View?", UVL.GleasonCAGELink)]
        public bool PXCT
        {
            get
            {
                if (!this.GTL)
                {
                    return false;
                }

                return this.useCageFlanks;
            }

            set
            {
                this.useCageFlanks = value;
                this.AWRT();
            }
        }

        /// <summary>
        /// Gets the Cutter Radius (RC).
        /// </summary>
        [SFL("Cutter Radius", "R<sub>c</sub>", MeasurementType.LengthMacro)]
        public virtual double VQL
        {
            get
            {
                return this.DAGT.MQL.OXV;
            }
        }

        /// <summary>
        /// Gets or sets the miniumum tangential backlash.
        /// </summary>
        [Browsable(false)]
        public virtual double SML
        {
            get
            {
                throw new InvalidOperationException("Not implemented. ");
            }

            set
            {
                throw new InvalidOperationException("Not implemented. ");
            }
        }

        /// <summary>
        /// Gets a value indicating whether user is able to know whether a more
        /// accurate calculation result is availalble.
        /// </summary>
        public bool NXCT
        {
            get
            {
                return this.JTGT.GT(1);
            }
        }

        /// <summary>
        /// Scale the gear by set factor both axially and radially
        /// </summary>
        /// <param name="radialScale">Scale along the radius.</param>
        /// <param name="axialScale">Scale along the axis.</param>
        public override void RKO(double radialScale, double axialScale)
        {
            base.RKO(radialScale, axialScale);

            // Runs after the base scaling. Math.Abs keeps the module positive for a negative
            // scale, and going through the GBO setter applies the range check or the GTL forward.
            this.GBO = Math.Abs(this.GBO * radialScale);
        }

        /// <summary>
        /// Finds the gear with the highest margin of failure for the supplied
        /// <paramref name="failureMode"/> type for a multi mesh, hybrid, hexapod bevel gear set. 
        /// </summary>
        /// <param name="analysisResults">
        /// The results of the load format calculation. Getters of this class will retrieve all the
        /// analysises that have been calculated up to this point.
        /// </param>
        /// <param name="failureMode">The failure mode to find the most heavily loaded gear for.</param>
        /// <param name="loadedFlank">The loaded flank under which the calculations should be performed for the gears.</param>
        /// <returns>The gear with the highest margin of failure for the supplied failure type.</returns>
        public static GXG OXCT(UXG analysisResults, FailureModes failureMode, ConicalFlanks loadedFlank)
        {
            if (!DCU.KLRT.Contains(failureMode))
            {
                throw new ArgumentException("Invalid failure mode for metal gears.");
            }

            // Starting at 0 with a strict < means ties keep the earlier gear. When no result
            // exceeds 0, the first gear is returned.
            double highestFail = 0;
            GXG gear = analysisResults.Gears[0];

            foreach (var anlaysis in analysisResults.Gears)
            {
                // Each MFW must be an RNU, or the cast throws InvalidCastException.
                RNU bevelGear = (RNU)anlaysis.MFW;
                var selectedConditions = bevelGear.URCT(loadedFlank);

                if (highestFail < anlaysis.ESO(failureMode, selectedConditions, true))
                {
                    gear = anlaysis;
                    highestFail = anlaysis.ESO(failureMode, selectedConditions, true);
                }
            }

            return gear;
        }

        /// <summary>
        /// Gets a value indicating whether any manufacturing configurations exist.
        /// </summary>
        public bool CXCT
        {
            get
            {
                return this.manufacturingConfigs.TG();
            }
        }

        /// <summary>
        /// Gets the known manufacturing configurations.
        /// </summary>
        public List<OTD> FXCT
        {
            get
            {
                // Reading FXCT can add to the list. When the list is empty and WOL.CT(UVL.Gleason)
                // holds, a default QMD is added and made active. Removing the last config and
                // reading again therefore brings a default back.
                if (this.manufacturingConfigs.Count == 0 && WOL.CT(UVL.Gleason))
                {
                    QMD newConfig = new QMD(this, 7, 7, 9);
                    this.manufacturingConfigs.Add(newConfig);
                    newConfig.Name = "Manufacturing Configuration";
                    this.KXCT = this.manufacturingConfigs[0];
                }

                return this.manufacturingConfigs;
            }
        }

        /// <inheritdoc/>
        public override List<CKG> ZSV(CALLEMEX.Gears.GearSetModes gearType)
        {
            switch (gearType)
            {
                case CALLEMEX.Gears.GearSetModes.BevelBlank:
                case CALLEMEX.Gears.GearSetModes.BevelManufacturing:
                case CALLEMEX.Gears.GearSetModes.BevelLTCA:
                    // BevelBlank, BevelManufacturing and BevelLTCA (the ease-off TCA of a
                    // manufacturing configuration's analysis) share one list. The result is a new list
                    // on each call, so changing it does not change the stored configs.
                    return this.FXCT.Cast<CKG>().ToList();
                default:
                    return new List<CKG>();
            }
        }

        /// <inheritdoc/>
        public override List<CKG> SSV(Type type)
        {
            // Matches the exact type through GetType, so a config of a derived type is not
            // returned for its base type.
            return this.FXCT.Where(x => x.GetType() == type).Cast<CKG>().ToList();
        }

        /// <inheritdoc/>
        public override CKG HHL(GearSetModes gearType)
        {
            if (gearType == GearSetModes.BevelManufacturing || gearType == GearSetModes.BevelLTCA)
            {
                return this.KXCT;
            }

            return null;
        }

        /// <inheritdoc/>
        public override void THL(GearSetModes gearType, CKG config)
        {
            if (gearType == GearSetModes.BevelManufacturing || gearType == GearSetModes.BevelLTCA)
            {
                // config must be an OTD, or the cast throws InvalidCastException.
                this.KXCT = (OTD)config;
                return;
            }

            throw new Exception("Invalid implementation type");
        }

        /// <summary>
        /// Checks whether two meshes of a multi-mesh set have matching pinions.
        /// </summary>
        /// <param name="mesh">The first mesh.</param>
        /// <param name="otherMesh">The second mesh.</param>
        /// <returns>True if the meshes match.</returns>
        public bool XXCT(WIU mesh, WIU otherMesh)
        {
            // Meshes on different wheels throw instead of returning false.
            if (mesh.DAGT != otherMesh.DAGT)
            {
                throw new InvalidOperationException("Multi-mesh bevel can only have one single wheel. ");
            }

            RNU pinion = mesh.GAGT;
            RNU otherPinion = otherMesh.GAGT;

            if (mesh.DWET != otherMesh.DWET)
            {
                return false;
            }

            if (pinion.SYO != otherPinion.SYO)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets a value indicating whether the design is a CAGE design not using the CAGE machine settings.
        /// </summary>
        public bool AXCT
        {
            get
            {
                return this.GTL && !this.IXCT;
            }
        }

        /// <inheritdoc/>
        protected override CKG KHL(GearSetModes gearType)
        {
            if (gearType != GearSetModes.BevelManufacturing && gearType != GearSetModes.BevelLTCA)
            {
                throw new Exception("Invalid implementation type");
            }

            QMD qmd = new QMD(this, 7, 7, 9);

            // Sort out a unique name
            qmd.Name = qmd.Name.CU(this.manufacturingConfigs, ' ', StringComparison.CurrentCulture);

            // Unlike RXCT, adding here leaves the active config unchanged. It uses the field, so
            // no default config is created first.
            this.manufacturingConfigs.Add(qmd);

            return qmd;
        }

        /// <summary>
        /// Adds a new CAGE manufacturing configuration.
        /// </summary>
        /// <param name="gearType">The gear set mode.</param>
        /// <returns>The new configuration.</returns>
        public CKG RXCT(Gears.GearSetModes gearType)
        {
            if (gearType != CALLEMEX.Gears.GearSetModes.BevelManufacturing)
            {
                throw new Exception("Invalid implementation type");
            }

            // Only sets with GTL accept a VTD config.
            if (!this.GTL)
            {
                throw new Exception("Only currently implemented for CAGE gear sets");
            }

            VTD item = new VTD(this, 7, 7, 9);

            // Sort out a unique name
            item.Name = item.Name.CU(this.manufacturingConfigs, ' ', StringComparison.CurrentCulture);

            this.manufacturingConfigs.Add(item);

            // The new VTD becomes active only if nothing is active or the active config is a QMD;
            // an active VTD stays selected.
            if (this.HHL(gearType) == null || this.HHL(gearType) is QMD)
            {
                this.THL(gearType, item);
            }

            return item;
        }

        /// <summary>
        /// Gets a value indicating whether the mean normal module is left out of the reported properties.
        /// </summary>
        protected virtual bool EML
        {
            get
            {
                return false;
            }
        }

        /// <inheritdoc/>
        protected override void CHL(CKG config, GearSetModes gearType)
        {
            if (gearType == CALLEMEX.Gears.GearSetModes.BevelManufacturing)
            {
                // Removal goes through FXCT, so an empty list may first receive its default
                // config. Removing a config that is not in the list does nothing.
                this.FXCT.Remove((OTD)config);
            }
            else
            {
                throw new Exception("Invalid implementation type");
            }
        }

        /// <inheritdoc/>
        public override void OHL()
        {
            base.OHL();

            // After base.OHL the reference is dropped, and GSKT builds a new config when its cache
            // entry is missing.
            this.advancedManufacturingConfig = null;
        }

        /// <summary>
        /// Gets the Manufacturing configuraiton used in advanced calcs.
        /// </summary>
        public QMD GSKT
        {
            get
            {
                string key = "ManufacturingConfigForAdvanced";

                if (!Cache.FT<QMD>(key, out QMD result))
                {
                    // A missing cache entry disposes the previous config before building a new
                    // one, so the old instance must not be used after the cache is cleared.
                    this.advancedManufacturingConfig?.Dispose();
                    this.advancedManufacturingConfig = new QMD(this, 5, 5, 9);
                    Cache[key] = result = this.advancedManufacturingConfig;
                }

                // Returns the field, which is the same object stored under the key.
                return this.advancedManufacturingConfig;
            }
        }

        /// <summary>
        /// Gets or sets the machine settings of the advanced calcs.
        /// </summary>
        public OTD KXCT
        {
            get
            {
                // Default to the only configuration when there is just one
                if (this.advancedCalculationConfig == null && this.FXCT.Count == 1)
                {
                    this.advancedCalculationConfig = this.FXCT[0];
                }

                return this.advancedCalculationConfig;
            }

            set
            {
                this.advancedCalculationConfig = value;
            }
        }
    }
}
