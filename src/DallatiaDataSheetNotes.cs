/*
 * Keeps the ordered list of data-sheet notes and renumbers them after every change this list
 * raises. Notes are stored newest first: each add inserts at index 0, and Renumber works on the
 * reversed list so the oldest note gets 1. A new instance starts with two fixed read-only notes
 * plus the finishing note, while a loaded instance re-links each note to this list. The action
 * that adds a finishing note is hidden while any note already contains the stub text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.UtilityGUI;

namespace CALLEMEX
{
    [Description("Dallatia Data Sheet Notes")]
    public sealed class DallatiaDataSheetNotes : ReportableObject, IHaveNameAndDescription, IImplementsSpecificXml, IHaveReadOnlyAdditionalProperties, INameNameDesc
    {
        #region Public Static
        public const string FinishProcessNoteStub = "3. POST HEAT TREAT FINISHING OF GEAR TOOTH FLANK IS REQUIRED PER TES 029-";

        #endregion Public Static

        #region Data Members

        /// <summary>
        /// The newest note sits at index 0, and Renumber numbers from the end.
        /// </summary>
        [XMLSerialize("Notes")]
        private List<DallatiaDataSheetCombinedNote> _dallatiaDataSheetCombinedNotes;

        #endregion Data Members

        #region Constructor

        /// <summary>
        /// The fixed notes go in as 2 then 1, each appended, and the finishing note is then
        /// inserted at the front, giving [finishing, 2, 1]. The renumber raised by that insert
        /// numbers them 1, 2, 3 from the end, so the finishing note keeps its '3.'.
        /// </summary>
        public DallatiaDataSheetNotes() 
        {
            _dallatiaDataSheetCombinedNotes = new List<DallatiaDataSheetCombinedNote>();

            _dallatiaDataSheetCombinedNotes.Add(
                new DallatiaDataSheetCombinedNote(
                    @"2. PARTS TO CONFORM TO TES 024, TES 028, TES 229.",
                    this,
                    true));

            _dallatiaDataSheetCombinedNotes.Add(
                new DallatiaDataSheetCombinedNote(
                    @"1. DRAWING DIMENSIONS HAVE PRECEDENCE OVER THIS SPECIFICATION.",
                    this,
                    true));

            AddNoteUserClicked.Perform();
        }

        /// <summary>
        /// After KUL.JT, ReadAdditionalXml gives every loaded note its back-reference, which each
        /// note's RemoveNote action needs.
        /// </summary>
        public DallatiaDataSheetNotes(XmlElement node)
        {
            KUL.JT(this, node, null);
            ReadAdditionalXml(node, TaskProgress.NullTaskProgress);
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Returns the same list, not a copy, behind a read-only interface.
        /// </summary>
        public IReadOnlyList<DallatiaDataSheetCombinedNote> Notes
        {
            get
            {
                return _dallatiaDataSheetCombinedNotes;
            }
        }

        internal void RemoveNote(DallatiaDataSheetCombinedNote dallatiaDataSheetCombinedNote)
        {
            // Removes every entry equal to the note, then renumbers through onPropertyChanged.
            _dallatiaDataSheetCombinedNotes.RemoveAll(c => c == dallatiaDataSheetCombinedNote);
            onPropertyChanged();
        }

        private void Renumber()
        {
            _dallatiaDataSheetCombinedNotes.Reverse();

             for (int i = 0; i < _dallatiaDataSheetCombinedNotes.Count; i++)
            {
                var currentText = _dallatiaDataSheetCombinedNotes.ElementAt(i).TheNote;

                // Keeps the text from the first '.' onward and puts the new number in front. For
                // example, '7. FOO' in the first position after reversal becomes '1. FOO', and
                // text with no '.' gets '. ' added, so 'FOO' becomes '1. FOO'.
                var indexOfFirstDot = currentText.IndexOf(".");
                currentText = indexOfFirstDot < 0 ? ". " + currentText : currentText.Remove(0, indexOfFirstDot);

                _dallatiaDataSheetCombinedNotes.ElementAt(i).TheNote = (i + 1) + currentText;
            }

            // Restores newest-first order.
            _dallatiaDataSheetCombinedNotes.Reverse();
        }

        /// <summary>
        /// Every change raised by this list renumbers all notes after the base notification.
        /// </summary>
        protected override void onPropertyChanged()
        {
            base.onPropertyChanged();
            Renumber();
        }

        public FOV AddNoteUser
        {
            get
            {
                return new FunctionOperationWindow(
                    parent =>
                    {
                        // Prefills the next number, e.g. '4. ' when there are three notes.
                        // Renumber later replaces whatever number the user keeps.
                        var note = InteractiveUser.Instance.GetString("Note to Add...", _dallatiaDataSheetCombinedNotes.Count + 1 + ". ", parent);
                        
                        if (!String.IsNullOrEmpty(note))
                        {
                            _dallatiaDataSheetCombinedNotes.Insert(0, new DallatiaDataSheetCombinedNote(note, this, false));
                        }

                        // This is raised even when the entry is blank, in which case it only
                        // renumbers.
                        onPropertyChanged();
                    },
                    "Add");
            }
        }

        public FOV AddNoteUserClicked
        {
            get
            {
                return new FOV(
                    () =>
                    {
                        // The finishing note is read-only and flagged, so only its integer actions
                        // can change its text.
                        _dallatiaDataSheetCombinedNotes.Insert(0,
                            new DallatiaDataSheetCombinedNote(FinishProcessNoteStub, this, isReadOnly: true, isFinishProcessNote: true));
                        onPropertyChanged();
                    },
                    "Add");
            }
        }

        #endregion Properties

        #region Public Methods

        public override string Name
        {
            get { return "Dallatia Data Sheet Notes"; }
        }

        #endregion Public Methods

        #region Xml

        public void AddExtraXmlTo(XmlElement newElement, TaskProgress progress, bool forComparison = false, bool isAutoSave = false)
        {
        }

        public void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            foreach (var dallatiaDataSheetCombinedNote in Notes)
            {
                dallatiaDataSheetCombinedNote.DallatiaDataSheetNotesObject = this;
            }
        }

        #endregion Xml

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // Skip(3) drops the leading '3. ', so the match still holds after Renumber has
                // given the finishing note another number.
                if (_dallatiaDataSheetCombinedNotes.Any(c => c.TheNote.Contains(String.Concat(FinishProcessNoteStub.Skip(3)))))
                {
                    yield return () => AddNoteUserClicked;
                }
            }
        }
    }
}
