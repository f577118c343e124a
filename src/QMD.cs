using CALLEMEX.Gears.GearDesigns.Conical;
using CALLEMEX.Utility.Property;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using CALLEMEX.Gears;
using System.Linq.Expressions;
using System.ComponentModel;

namespace CALLEMEX
{
    /// <summary>Conical Set Manufacturing Config</summary>
    [DescriptionAttribute("Conical Set Manufacturing Config")]
    public sealed class QMD : OTD
    {
        [BJV("ManufactureMethod")]
        private ConicalManufactureMethods manufactureMethod = ConicalManufactureMethods.GeneratingTilt;

        [BJV("MachineSettingCalculationMethod")]
        private ConicalMachineSettingCalculationMethods machineSettingCalculationMethod = ConicalMachineSettingCalculationMethods.CALLEMEX;

        public QMD(LNU P, int TT = 7, int GT = 7, int DT = 9)
            : base(P, TT, GT, DT)
        {
            // The method fields are set before VTET so the refreshed settings follow the set's
            // defaults, not the field initialisers.
            if (P is AGMAGleasonConicalGearSetDesign)
            {
                manufactureMethod = MFW.DAGT.QQL;
                machineSettingCalculationMethod = MFW.DAGT.RQL;

                MIMT.WWMT = MFW.DAGT.ORCT;
                VTET();
            }
        }        

        public QMD(XmlElement P, DCU TT)
                : base(P, TT)
        {
        }

        /// <summary>
        /// Apply a machine settings from a different gear set to this one.
        /// The other machine settings must be in 'specified' mode.
        /// </summary>
        public static QMD ITET(LNU P, YDD TT, TMD GT, TMD DT)
        {
            // Settings are copied as fixed values, so the source set and both gear configurations
            // must already hold specified settings.
            if (TT.QTGT.WTET != ConicalMachineSettingCalculationMethods.Specified ||
                DT.CAMT.WTET != ConicalMachineSettingCalculationMethods.Specified ||
                GT.CAMT.WTET != ConicalMachineSettingCalculationMethods.Specified)
                throw new NotImplementedException("Not implemented for case when machine setting calculation is not specified");

            if (P.IFCT.Length > 1)
                throw new NotImplementedException("Not implemented for sets with more than one pinion");

            // All inputs must belong to the one set P; the copy is built from TT's manufacturing
            // configuration and then patched with GT and DT.
            if (!ReferenceEquals(P, TT.QTGT.MFW) || !ReferenceEquals(P, DT.QTGT) || !ReferenceEquals(P, GT.QTGT))
                throw new InvalidOperationException("Inputs must be consistent");
            
            // Work on a copy so the source configuration keeps its own settings; the returned copy
            // is not added to the set's list.
            var man = (QMD)TT.QTGT.OTV(); // copy of other manufacturing

            // Index 0 is the only pinion, guaranteed by the one-pinion check above.
            var pir = man.PTET[0];

            pir.XIMT.XHET = GT.QZMT.SPMT;
            pir.AIMT.XHET = DT.QZMT.SPMT;
            
            // Start from GT's value, then merge in DT's value through VUCT.
            pir.ELMT = GT.RAMT.ELMT;
            pir.ELMT.VUCT(DT.RAMT.ELMT);

            return man;
        }

        /// <summary>
        /// Create a new <see cref="NRG"/> object that depends on parent <paramref name="P"/>.
        /// </summary>
        public override NRG HTV(JCU P)
        {
            // P must be an RNU; any other type throws an InvalidCastException. Pinions get an ODD,
            // other parts a YDD.
            var part = (RNU)P;
            if (part.NAGT)
                return new ODD(part, this);
            else
                return new YDD(part, this);
        }

        /// <summary>
        /// Create a new <see cref="ORG"/> object that depends on parent <paramref name="P"/>.
        /// </summary>
        public override ORG HTV(CCU P)
        {
            return new MMD((WIU)P, this);
        }

        /// <summary>
        /// Create a new <see cref="NRG"/> object that contains data in the supplied <paramref name="P"/>
        /// and depends on parent <paramref name="TT"/>.
        /// </summary>
        protected override NRG TTV(XmlElement P, JCU TT)
        {
            var part = (RNU)TT;
            if (part.NAGT)
                return new ODD(P, part, this);
            else
                return new YDD(P, part, this);
        }

        /// <summary>
        /// Create a new <see cref="ORG"/> object that contains data in the supplied
        /// <paramref name="P"/> and depends on parent <paramref name="TT"/>.
        /// </summary>
        protected override ORG GTV(XmlElement P, CCU TT)
        {
            return new MMD(P, (WIU)TT, this);
        }

        /// <summary>
        /// Creating an object from a string is not supported for this type and always throws.
        /// </summary>
        protected override KKG NTV(string P)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Find the list of pinion configurations
        /// </summary>
        public List<ODD> PTET { get { return NTGT.Where(s => s.MFW.NAGT).Cast<ODD>().ToList(); } }

        /// <summary>
        /// Find the wheel configuration (there is only one)
        /// </summary>
        public YDD MIMT { get { return (YDD)NTGT.FirstOrDefault(s => s.MFW.VRL); } }

        /// <summary>Gear Manufacturing Configurations</summary>
        [NamedObjectList("Gear Manufacturing Configurations", new UVL[] { })]
        public new IReadOnlyList<OUD> NTGT
        {
            get
            {
                // A new list is built on every read, so changes to the returned list do not reach
                // the base collection.
                return base.NTGT.Cast<OUD>().ToList<OUD>();
            }
        }

        public override CKG OTV()
        {
            using(RQV w = new RQV())
            {
                XmlDocument doc = w.UD;

                ZHV(doc);
                // Writing this object to XML and reading it back yields an independent copy
                // attached to the same parent set.
                return new QMD((XmlElement)doc["GearSetImplementationDetail"], (DCU)this.MFW);
            }
        }

        /// <summary>
        /// Duplicate the design and add it to the set's list of manufacturing configurations
        /// .</summary>
        public override CKG VTV()
        {
            var newman = (QMD)OTV();

            // change the name
            newman.Name = LJV.CU(newman.Name, MFW.FXCT, ' ', StringComparison.CurrentCulture);

            // GGGT runs on the copy before it is added to the set's list.
            newman.GGGT();

            MFW.FXCT.Add(newman);
            return newman;
        }

        /// <summary>Manufacture Method</summary>
        [SFL("Manufacture Method", new UVL[] { })]
        public EnumWithSelectedValue<ConicalManufactureMethods> NTET
        {
            get
            {
                return new EnumWithSelectedValue<ConicalManufactureMethods>(BKDT,
                    MFW.DAGT.JQL(WTET == ConicalMachineSettingCalculationMethods.Specified));
            }
            set { BKDT = value.SelectedItem; }
        }


        /// <summary>Manufacture Method</summary>
        [Browsable(false)]
        public ConicalManufactureMethods BKDT
        {
            get
            {
                // When the set reports IXCT, this value is forced and the stored field is ignored,
                // so a value set earlier has no effect until IXCT is false again.
                if (MFW.IXCT) return MFW.DAGT.QQL;
                // The stored choice is kept even when it is not allowed for the current state; it
                // takes effect again once it becomes allowed. Until then the first allowed entry
                // is reported, and an empty list would throw here.
                if (MFW.DAGT.JQL(true).Contains(manufactureMethod)) return manufactureMethod;
                return MFW.DAGT.JQL(true)[0];
            }
            set
            {
                // Only a real change triggers the refresh of machine settings and the pinion
                // updates below, so reassigning the same value costs nothing.
                if (manufactureMethod != value)
                {
                    manufactureMethod = value;
                    VTET();
                    LTV();
                    foreach (var round in PTET)
                        round.ELMT.OUCT();
                }
            }
        }

        /// <summary>True if the user specified the machine settings for both gears.</summary>
        public bool OTET
        {
            get { return WTET == ConicalMachineSettingCalculationMethods.Specified; }
        }

        public void VTET()
        {
            MIMT.VWMT();
            foreach (var row in PTET)
            {
                row.XIMT.SBMT();
                row.AIMT.SBMT();
            }
        }

        /// <summary>Machine Setting Calculation Method</summary>
        [SFL("Machine Setting Calculation Method", new UVL[] { })]
        public EnumWithSelectedValue<ConicalMachineSettingCalculationMethods> LTET
        {
            get
            {
                return new EnumWithSelectedValue<ConicalMachineSettingCalculationMethods>(WTET,
                    MFW.DAGT.KQL(BKDT, true));      
            }
            set { WTET = value.SelectedItem; }
        }


        /// <summary>Machine Setting Calculation Method</summary>
        [Browsable(false)]
        public ConicalMachineSettingCalculationMethods WTET
        {
            get
            {
                if (MFW.IXCT) return ConicalMachineSettingCalculationMethods.Specified;
                // Same rule as BKDT: the allowed list depends on the current manufacture method,
                // so changing the method can silently change the reported calculation method
                // without touching the field.
                if (MFW.DAGT.KQL(BKDT, true).Contains(machineSettingCalculationMethod)) return machineSettingCalculationMethod;
                return MFW.DAGT.KQL(BKDT, true)[0];
            }
            set
            {
                if (machineSettingCalculationMethod != value)
                {
                    // Choosing Specified goes through UYMT so the currently calculated settings
                    // are imported first; that call stores the field itself, which is why this
                    // branch returns before the assignment below.
                    if (value == ConicalMachineSettingCalculationMethods.Specified)
                    {
                        UYMT();
                        return;
                    }

                    machineSettingCalculationMethod = value;
                    VTET();
                    LTV();
                    foreach (var round in PTET)
                        round.ELMT.OUCT();
                }
            }
        }

        /// <summary>
        /// Switch the machine setting calculation process to 'specified'.
        /// Import all calculated machine settings as the specified machine settings, plus
        /// select an arbitrary machine.
        /// </summary>
        public void UYMT()
        {
            MIMT.UYMT();
            foreach (var pir in PTET)
            {
                pir.XIMT.UYMT();
                pir.AIMT.UYMT();
                // The machine is looked up by this exact name in the database, so the entry must
                // exist under that name.
                pir.BLMT = (DDD)pir.ZLMT.Database["Default Phoenix Style Machine"];
            }
            
            machineSettingCalculationMethod = ConicalMachineSettingCalculationMethods.Specified;
            LTV();
            foreach (var round in PTET)
                round.ELMT.OUCT();
        }

        /// <summary>
        /// TRUE if TERI appears in the manufacture method list.
        /// 
        /// Controls whether roll angle offsets are added when generating the GDI.
        /// </summary>
        public bool YTET
        {
            get
            {
                // The formate wheels: their readers take them as such (formate specified settings SJD,
                // the single indexing settings JUD, the wheel's own cone as the pinion's generating gear).
                return BKDT == ConicalManufactureMethods.FormateTilt || BKDT == ConicalManufactureMethods.FormateModifiedRoll;
            }
        }

        /// <summary>
        /// TRUE if HERU appears in the manufacture method list.
        /// 
        /// Controls whether crown height offsets are added when generating the GDI.
        /// </summary>
        public bool BTET
        {
            get
            {
                // The wheels that are not generated (YDD.BWMT: "only ... if the wheel is generated").
                return (BKDT == ConicalManufactureMethods.FormateTilt ||
                        BKDT == ConicalManufactureMethods.FormateModifiedRoll ||
                        BKDT == ConicalManufactureMethods.Helixform);
            }
        }

        /// <summary>Meshes</summary>
        [NamedObjectList("Meshes", new UVL[] { }, Interleave = false)]
        public new IReadOnlyList<MMD> JTGT
        {
            get { return base.JTGT.Cast<MMD>().ToList(); }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var e in base.invalidReportableProperties) yield return e;

                // NTET and LTET are only reported as invalid when the set has GTL set.
                if(MFW.GTL)
                {
                    yield return () => NTET;
                    yield return () => LTET;
                }
            }
        }
    }
}
