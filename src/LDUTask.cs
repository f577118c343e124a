/*
 * Models a data sheet change log: FYU keeps an ordered list of XYU entries and offers commands
 * that add an entry at the front or let an entry remove itself. After XML loading, FYU points
 * every entry back to itself as owner. KYU is an immutable set of four doubles with derived sums,
 * a difference and a sine-based value. RYU adds nothing to LKU.
 */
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
        /// <summary>
        /// Adds P to the first and second stored values; JT computes the same kind of sum but uses
        /// TT in place of MT.
        /// </summary>
        public double ET(double P)
            => UT + P + MT;
        public double JT(double P, double TT)
            => UT + P + TT;
        public double QT(double P)
            => MT - P;
        public double RT => thirdValue;
        public double KT => angle;
        /// <summary>
        /// KT is passed to Math.Sin, so it is read in radians. With MT 10 and RT 2, a KT of 0 gives
        /// 10 - 2 = 8, and a KT of pi/2 gives 10.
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
            // The owner link is set here because the changeLog field carries no BJV attribute.
            // Items built by the parameterless XYU constructor would otherwise keep a null owner
            // and fail in Remove.
            ReadAdditionalXml(P, CALLEMEX.MastaAPIUtility.TaskProgress.NullTaskProgress);
        }
        public System.Collections.Generic.IReadOnlyList<XYU> AIFT
            => items;
        /// <summary>
        /// Removes a data sheet change log item.
        /// </summary>
        internal void IIFT(XYU P) {
            // The cast to object makes this a reference comparison, so only this exact instance is
            // removed, and an item not in the list leaves it unchanged.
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
            // Inserting at index 0 keeps the newest entry first; the new item starts with empty
            // strings and already holds its owner.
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
        /// Leaves all three strings and the owner null until they are assigned, for example by the
        /// owning log's ReadAdditionalXml.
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
        /// Returns the revision text, which stays null for an item built without an owner until it
        /// is filled.
        /// </summary>
        public override string ToString() => WIFT;
        public void AddExtraXmlTo(System.Xml.XmlElement newElement, CALLEMEX.MastaAPIUtility.TaskProgress progress, bool forComparison = false, bool isAutoSave = false) {
        }
        public void ReadAdditionalXml(System.Xml.XmlElement element, CALLEMEX.MastaAPIUtility.TaskProgress progress) {
        }
        private void Remove() {
            // Needs changeLog to be set, either by the owner-taking constructor or by the log's
            // ReadAdditionalXml.
            changeLog.IIFT(this);
        }
    }
}
