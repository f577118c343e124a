/*
 * Holds one numbered note line of a data-sheet notes list, with a back-reference to the owning
 * DallatiaDataSheetNotes. A note is either plain text, optionally locked against editing, or a
 * finishing note whose text is rebuilt from a set of integers from 0 to 9. The Add and Remove
 * finish-process actions prompt the user, update the integer list, regenerate the text through
 * TextResetFinishProcessNote and raise a change. Removing a note goes through the owning list, so
 * the back-reference must be set first. invalidReportableProperties hides the integer actions on
 * plain notes, and also when there is nothing left to add or remove.
 */
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.UtilityGUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml;

namespace CALLEMEX
{
    [Description("Dallatia Data Sheet Note")]
    public sealed class DallatiaDataSheetCombinedNote : ReportableObject, IHaveNameAndDescription, IImplementsSpecificXml, IHaveReadOnlyAdditionalProperties, INameNameDesc
    {
        #region Data Members

        /// <summary>
        /// Back-reference to the owning list. It is excluded from XML, so after loading it stays
        /// null until the owner's ReadAdditionalXml assigns it.
        /// </summary>
        [NotXMLSerialize]
        private DallatiaDataSheetNotes _dallatiaDataSheetNotesObject;

        [XMLSerialize("Note")]
        private string _theNote;

        /// <summary>
        /// When true, readOnlyProperties reports TheNote as read-only. The finishing note is
        /// created this way, so its text changes only through the integer actions.
        /// </summary>
        [XMLSerialize("IsReadOnly")]
        private readonly bool _isReadOnlyNote;

        [XMLSerialize("IsFinishProcessNote")]
        private readonly bool _isFinishProcessNote;

        /// <summary>
        /// Each rebuild in TextResetFinishProcessNote sorts this list. The add path admits only new
        /// values from 0 to 9, so it holds at most ten entries.
        /// </summary>
        [XMLSerialize("FinishProcessIntegers")]
        private List<int> _finishProcessIntegers = new List<int>();

        #endregion Data Members

        #region Constructor

        /// <summary>
        /// Both flags are set once here. On a note made with the parameterless constructor they
        /// stay false.
        /// </summary>
        public DallatiaDataSheetCombinedNote(string text, DallatiaDataSheetNotes dallatiaDataSheetNotes, bool isReadOnly, bool isFinishProcessNote = false)
        {
            _isReadOnlyNote = isReadOnly;
            _isFinishProcessNote = isFinishProcessNote;
            DallatiaDataSheetNotesObject = dallatiaDataSheetNotes;
            TheNote = text;
        }

        public DallatiaDataSheetCombinedNote()
        {
        }

        #endregion Constructor

        #region Properties

        public DallatiaDataSheetNotes DallatiaDataSheetNotesObject
        {
            get
            {
                return _dallatiaDataSheetNotesObject;
            }
            set
            {
                _dallatiaDataSheetNotesObject = value;
            }
        }

        public string TheNote
        {
            get
            {
                return _theNote;
            }
            set
            {
                _theNote = value;
            }
        }

        public string TheNoteWithPrecedingNewline
        {
            get { return Environment.NewLine + _theNote; }
        }

        /// <summary>
        /// Hands this note to the owner's RemoveNote, which drops it and renumbers the rest, then
        /// raises this note's own change. DallatiaDataSheetNotesObject must be set before this
        /// runs.
        /// </summary>
        public FOV RemoveNote
        {
            get
            {
                return new FOV(
                    () =>
                        {
                            DallatiaDataSheetNotesObject.RemoveNote(this);
                            onPropertyChanged();
                        },
                    "...");
            }
        }

        private List<int> finishProcessIntegers
        {
            get
            {
                return _finishProcessIntegers;
            }

            set
            {
                _finishProcessIntegers = value;
            }
        }

        /// <summary>
        /// Rebuilds the whole text from the stub and the sorted integers. For example, {7,1,4}
        /// gives '...029-1, TES 029-4 OR TES 029-7.', {1,4} gives '...029-1 OR TES 029-4.', and {4}
        /// gives '...029-4.'. An empty list leaves the bare stub with no full stop. The text
        /// restarts with '3.', and the owning list's Renumber rewrites that number when it
        /// renumbers.
        /// </summary>
        private void TextResetFinishProcessNote()
        {         
            finishProcessIntegers.Sort();

            // Must match FinishProcessNoteStub in DallatiaDataSheetNotes. If it differs, that list
            // no longer recognises this note and offers to add another finishing note.
            TheNote = "3. POST HEAT TREAT FINISHING OF GEAR TOOTH FLANK IS REQUIRED PER TES 029-";

            if (!finishProcessIntegers.Any())
            {
                return;
            }

            TheNote += finishProcessIntegers.First();

            if (finishProcessIntegers.Count == 1)
            {
                TheNote += ".";
                return;
            }

            // Take drops the last value and Skip drops the first, so only the middle values are
            // joined with commas. With two values nothing is added here.
            foreach (var integer in finishProcessIntegers.Take(finishProcessIntegers.Count - 1).Skip(1))
            {
                TheNote += ", TES 029-" + integer;
            }

            TheNote += " OR TES 029-" + finishProcessIntegers.LastItem() + ".";
        }

        public FOV AddFinishProcessInteger
        {
            get
            {
                return new FunctionOperationWindow(
                    parent =>
                    {
                        // The default offered is the smallest integer not yet used, e.g. 2 when
                        // {0,1,3} is present.
                        int integerIndex = 0;
                        while (finishProcessIntegers.Contains(integerIndex))
                        {
                            integerIndex += 1;
                        }

                        var userInputText = InteractiveUser.Instance.GetString("Finish Process Integer to Add (0-9)...", integerIndex.ToString(), parent);

                        // A cancelled or blank entry ends the action with no change.
                        if (String.IsNullOrEmpty(userInputText))
                        {
                            return;
                        }

                        var tryParseResult = int.TryParse(userInputText, out var inputInteger);

                        // A failed parse leaves inputInteger at 0, so tryParseResult is what
                        // rejects it. After the message, the action is performed again on a fresh
                        // instance to re-prompt.
                        if (inputInteger < 0 || inputInteger > 9 || !tryParseResult)
                        {
                            MessageBox.Show("The finish process integer must be set between 0 and 9.");
                            AddFinishProcessInteger.Perform();
                            return;
                        }

                        // A value already in the list is ignored silently, so no duplicate is ever
                        // stored.
                        if (!finishProcessIntegers.Contains(inputInteger))
                        {
                            finishProcessIntegers.Add(inputInteger);
                            TextResetFinishProcessNote();
                            onPropertyChanged();
                        }
                    },
                    "Add");
            }
        }

        public FOV RemoveFinishProcessInteger
        {
            get
            {
                return new FunctionOperationWindow(
                    parent =>
                    {
                        // Builds the choice text, e.g. 'from 1/4/7', which is used in both the
                        // prompt and the error message. The last, largest value is offered as the
                        // default because each rebuild sorts the list.
                        var integerText = "from ";

                        foreach(var integer in finishProcessIntegers.Take(finishProcessIntegers.Count - 1))
                        {
                            integerText += integer + "/";
                        }

                        integerText += finishProcessIntegers.LastItem();

                        var userInputText = InteractiveUser.Instance.GetString("Finish Process Integer to Remove (" + integerText + ")...", finishProcessIntegers.LastItem().ToString(), parent);

                        if (String.IsNullOrEmpty(userInputText))
                        {
                            return;
                        }

                        var tryParseResult = int.TryParse(userInputText, out var inputInteger);

                        // Anything not in the list, including text that fails to parse, shows the
                        // choices and re-prompts.
                        if (!finishProcessIntegers.Contains(inputInteger) || !tryParseResult)
                        {
                            MessageBox.Show(parent, "This finish process integer has not been included. Please choose " + integerText + ".");
                            RemoveFinishProcessInteger.Perform();
                            return;
                        }

                        finishProcessIntegers.Remove(inputInteger);

                        TextResetFinishProcessNote();

                        onPropertyChanged();
                    },
                    "Remove");
            }
        }

        #endregion Properties

        /// <summary>
        /// The note text itself serves as the name.
        /// </summary>
        public override string Name
        {
            get { return TheNote; }
        }


        /// <summary>
        /// Both XML hooks are empty for a note. The owning list's ReadAdditionalXml restores the
        /// back-reference instead.
        /// </summary>
        public void AddExtraXmlTo(XmlElement newElement, TaskProgress progress, bool forComparison = false, bool isAutoSave = false)
        {
        }

        public void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
        }

        #region Override Methods

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (var property in base.readOnlyProperties)
                {
                    yield return property;
                }

                if (_isReadOnlyNote)
                {
                    yield return () => TheNote;
                }
            }
        }
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // Add is hidden on plain notes and once all ten integers are in use. That is also
                // the only state in which the default search in AddFinishProcessInteger would
                // reach 10.
                if (!_isFinishProcessNote || finishProcessIntegers.Count == 10)
                {
                    yield return () => AddFinishProcessInteger;
                }

                // Remove is hidden while the list is empty, so its prompt never builds a choice
                // list from nothing.
                if (!_isFinishProcessNote || finishProcessIntegers.Count == 0)
                {
                    yield return () => RemoveFinishProcessInteger;
                }
            }
        }

        #endregion Override Methods
    }
}
