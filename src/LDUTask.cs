namespace CALLEMEX {
    public sealed class RYU : LKU {
    }
    public sealed class KYU {
        private readonly double firstValue;
        private readonly double secondValue;
        private readonly double thirdValue;
        private readonly double angle;
        public KYU(double P, double TT, double GT, double DT) {
            firstValue = P;
            secondValue = TT;
            thirdValue = GT;
            angle = DT;
        }
        public double UT => firstValue;
        public double MT => secondValue;
        public double ET(double P)
            => UT + P + MT;
        public double JT(double P, double TT)
            => UT + P + TT;
        public double QT(double P)
            => MT - P;
        public double RT => thirdValue;
        public double KT => angle;
        /// <summary>
        /// Math.Sin takes radians, so KT is read in radians. For example, with MT = 10 and RT = 2,
        /// KT = 0 gives 10 - 1 * 2 = 8, and KT = π/2 gives 10 - 0 * 2 = 10.
        /// </summary>
        public double CT => MT - (1 - System.Math.Sin(KT)) * RT;
    }
    /// <summary>
    /// A list of changes that have been made to the data sheet.
    /// </summary>
    [System.ComponentModel.Description("Dallatia Data Sheet Change Log")]
    public sealed class FYU : IUL, CUL, QUL, RUL {
        [BJV("DallatiaDataSheetChangeLogItems")]
        private System.Collections.Generic.List<XYU> items;
        public FYU()
            => items = new System.Collections.Generic.List<XYU>();
        public FYU(System.Xml.XmlElement P) {
            HRV.UG(P, this);
            // Items loaded from XML come through the parameterless XYU constructor with no owner.
            // This call sets their owner; without it, removing a loaded item would throw a
            // NullReferenceException.
            ReadAdditionalXml(P, CALLEMEX.MastaAPIUtility.TaskProgress.NullTaskProgress);
        }
        public System.Collections.Generic.IReadOnlyList<XYU> AIFT
            => items;
        /// <summary>
        /// Removes a data sheet change log item.
        /// </summary>
        internal void IIFT(XYU P) {
            // This matches by reference, so only this exact instance is removed, never an item
            // that merely compares equal. An item not in the list leaves it unchanged.
            items.RemoveAll((System.Predicate<XYU>)(item => (object)item == P));
        }
        /// <summary>
        /// A command that adds a new item to the data sheet change log.
        /// </summary>
        public FOV PIFT
            => new FOV(AddItem, "Add");
        public void AddExtraXmlTo(System.Xml.XmlElement newElement, CALLEMEX.MastaAPIUtility.TaskProgress progress, bool forComparison = false, bool isAutoSave = false) {
        }
        /// <summary>
        /// Sets the owning change log on the items.
        /// </summary>
        public void ReadAdditionalXml(System.Xml.XmlElement element, CALLEMEX.MastaAPIUtility.TaskProgress progress) {
            foreach (var item in AIFT) {
                item.OIFT = this;
            }
        }
        private void AddItem() {
            // Inserting at index 0 keeps the log newest-first. The new item gets this log as its
            // owner, so its remove command works straight away.
            items.Insert(0, new XYU(this));
        }
    }
    /// <summary>
    /// An item in the data sheet change log, printed on the data sheet.
    /// </summary>
    [System.ComponentModel.Description("Dallatia Data Sheet Change Log Item")]
    public sealed class XYU : OEV, IUL, CUL, QUL, RUL {
        private FYU changeLog;
        [BJV("EngRel")]
        private string engRel;
        [BJV("Change")]
        private string change;
        [BJV("Revision")]
        private string revision;
        public XYU(FYU P) {
            engRel = "";
            change = "";
            revision = "";
            changeLog = P;
        }
        /// <summary>
        /// This leaves every field null until the owning log's ReadAdditionalXml sets OIFT.
        /// </summary>
        public XYU() {
        }
        public FYU OIFT {
            get => changeLog;
            set => changeLog = value;
        }
        public string VIFT {
            get => engRel;
            set => engRel = value;
        }
        public string LIFT {
            get => change;
            set => change = value;
        }
        public string WIFT {
            get => revision;
            set => revision = value;
        }
        public FOV YIFT
            => new FOV(Remove, "...");
        public string Name
            => "Dallatia Data Sheet Change Log Item";
        /// <summary>
        /// This returns null for an item built by the parameterless constructor whose revision was
        /// never set.
        /// </summary>
        public override string ToString() => WIFT;
        public void AddExtraXmlTo(System.Xml.XmlElement newElement, CALLEMEX.MastaAPIUtility.TaskProgress progress, bool forComparison = false, bool isAutoSave = false) {
        }
        public void ReadAdditionalXml(System.Xml.XmlElement element, CALLEMEX.MastaAPIUtility.TaskProgress progress) {
        }
        private void Remove() {
            // This needs OIFT to be set, either by the constructor that takes the log or by the
            // log's ReadAdditionalXml.
            changeLog.IIFT(this);
        }
    }
    /// <summary>
    /// Contains default settings for the fca import tool.
    /// </summary>
    [SEL]
    [System.ComponentModel.Description("FCA Gear Import Setup")]
    public sealed class IYU : CALLEMEX.Utility.Property.DynamicReportableProperty, OEV, HHV {
        private readonly DZU gearDesign;
        private static readonly CALLEMEX.Utility.Translation.TranslatableString0Parameters selectFileMessage = (CALLEMEX.Utility.Translation.TranslatableString0Parameters)"Please select an FCA input file.";
        private VYD fcaInput;
        private CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods finishingMethod;
        /// <summary>
        /// The name of the file that FCA input was read from.
        /// </summary>
        private string fileName = "";
        public IYU(DZU P)
            => gearDesign = P;
        /// <summary>
        /// Contains a command that can be used to select the FCA input file to import.
        /// </summary>
        public FOV ZIFT
            => new FOV(ImportFcaInput, string.IsNullOrEmpty(fileName) ? "..." : fileName);
        /// <summary>
        /// Reads in an FCA file.
        /// </summary>
        public void SIFT(MCV P) {
            // EJET is stored before LYFT runs, so LYFT gets the newly read input.
            EJET = VYD.DPJT(P);
            gearDesign.LYFT(P, EJET);
        }
        public VYD EJET {
            get => fcaInput;
            set => fcaInput = value;
        }
        /// <summary>
        /// The finishing method that is assumed.
        /// </summary>
        [SFL("Finishing Method", new UVL[] { })]
        public CALLEMEX.Utility.Property.EnumWithSelectedValue<CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods> NEET {
            get {
                // The methods offered are those from YZU.JT, minus the ones JKD.ZEET excludes.
                var valuesToExclude = JKD.ZEET;
                return new CALLEMEX.Utility.Property.EnumWithSelectedValue<CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods>(this.LYHT, System.Linq.Enumerable.Except(YZU.JT(this.gearDesign), valuesToExclude));
            }
            set => LYHT = value.SelectedItem;
        }
        public CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods LYHT {
            get => finishingMethod;
            set => finishingMethod = value;
        }
        /// <summary>
        /// Transfers the fca input to the <paramref name="P"/> object.
        /// </summary>
        public void HPFT(KKD P) {
            // The cast throws if PCW returns anything other than a JKD.
            JKD config = (JKD)P.PCW(gearDesign, -1);
            config.DJET = ((MGW<YGW, VYD>)QKD.Instance).CRKG(EJET);
            // When this test on the WTXT mean against zero holds, the configuration gets None and
            // JQET is not called. Otherwise it takes the chosen method.
            if (XBP.UD(CALLEMEX.Utility.Property.OverridableBase<double>.TGUG(gearDesign.LJET.WTXT.MeanAverage), 0))
                config.LYHT = CALLEMEX.Gears.Manufacturing.Cylindrical.CylindricalMftFinishingMethods.None;
            else
            {
                config.LYHT = LYHT;
                config.JQET(false);
            }
        }
        protected override System.Collections.Generic.IEnumerable<System.Linq.Expressions.Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var property in base.readOnlyProperties)
                    yield return property;
                // The finishing method cannot be edited while RGXT is 0.
                if (gearDesign.LJET.RGXT == 0)
                    yield return () => NEET;
            }
        }
        public string Name
            => gearDesign.Name;
        public override string ToString()
            => Name + " FCA Import Setup";
        public HAL Status
        {
            get
            {
                var result = new HAL(Name);
                if (this.EJET == null)
                    PXL.ET(result, selectFileMessage).YBRG = GetStatusCommands;
                return result;
            }
        }
        public System.Collections.Generic.IEnumerable<HHV> RelatedStatusOwners
            => System.Linq.Enumerable.Empty<HHV>();
        /// <summary>
        /// Makes <paramref name="P"/> the manufacturing configuration that defines the geometry.
        /// </summary>
        public void TPFT(KKD P) {
            // The geometry source is switched to the manufacturing configuration before that
            // configuration is assigned.
            gearDesign.PYFT = CALLEMEX.Gears.GearDesigns.Cylindrical.GeometrySpecificationType.ManufacturingConfiguration;
            gearDesign.KSFT.FORT.LPFT = P;
        }
        /// <summary>
        /// Implementation of the command to import an FCA input file.
        /// </summary>
        private void ImportFcaInput() {
            try {
                var dialog = new Microsoft.Win32.OpenFileDialog();
                RYO.P(dialog, "FCA Input Files (*.txt)", "*.txt");
                if (dialog.ShowDialog() == true) {
                    SIFT(new MCV(dialog.FileName));
                    // The file name is recorded only after SIFT succeeds, so a failed read keeps
                    // the previous caption.
                    fileName = dialog.SafeFileName;
                }
            } catch (System.Exception e) {
                // Any failure, including a read error inside SIFT, surfaces as a
                // CommandFailedException that wraps the cause.
                throw new CommandFailedException("FCA import failed", e);
            }
        }
        private System.Collections.Generic.IEnumerable<SPV> GetStatusCommands()
            => new AOV[] { ZIFT };
    }
}
