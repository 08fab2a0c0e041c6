/*
 * Holds the problems found while importing a data file, as rows of display text, plus a count of
 * imported items. Each FileFormatsImportIssue turns its element-type and reason enums into strings
 * through value converters when it is constructed. It takes its issue-type text from the language
 * manager, which is fetched from the service locator on first use. The ILanguageManager service
 * therefore has to be registered before any issue is built. FileFormatsImportIssues keeps one
 * issue list for the whole import and a count that is set separately.
 */
using ElvoTor.FileFormats.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ValueConverters.MigrateImportRestore;
using System.Collections.ObjectModel;

namespace ElvoTor.FileFormats.DataModel
{
    /// <summary>
    /// One row of the import result. Every setter is private, so the values fixed by the chosen
    /// constructor never change, and text fields that are not used hold empty strings rather than
    /// null.
    /// </summary>
    public class FileFormatsImportIssue
    {
        #region private
        private ILanguageManager _languageManager;

        private string _issueType;
        private string _elementType;
        private string _reason;
        private string _elementIdentity;
        private string _fieldName;
        private string _value;
        private string _elementMarking;
        #endregion

        #region constructor
        /// <summary>
        /// Only this overload reports a warning: it names a field but has no reason or value, so
        /// Reason and Value stay empty.
        /// </summary>
        public FileFormatsImportIssue(FileFormatsImportIssueElementType elementType, string elementIdentity, string fieldName)
        {
            IssueType = LanguageManager["DataFileImportDataTableHeaderIssueTypeWarning"];
            ElementType = new ElementTypeToStringConverter()
                .Convert(elementType, null, null, null)
                .ToString();
            ElementIdentity = elementIdentity;
            FieldName = fieldName;
            Reason = "";
            Value = "";
            ElementMarking = "";
        }

        /// <summary>
        /// Records an error for a whole element, with no field or value; Convert is called with a
        /// null target type, parameter and culture.
        /// </summary>
        public FileFormatsImportIssue(FileFormatsImportIssueElementType elementType, string elementIdentity, FileFormatsImportIssueReason reason)
        {
            IssueType = LanguageManager["DataFileImportDataTableHeaderIssueTypeError"];
            ElementType = new ElementTypeToStringConverter()
                .Convert(elementType, null, null, null)
                .ToString();
            ElementIdentity = elementIdentity;
            Reason = new ReasonToStringConverter()
                .Convert(reason, null, null, null)
                .ToString();
            FieldName = "";
            Value = "";
            ElementMarking = "";
        }

        public FileFormatsImportIssue(FileFormatsImportIssueElementType elementType, string elementIdentity,
            FileFormatsImportIssueReason reason, string fieldName, string value)
        {
            IssueType = LanguageManager["DataFileImportDataTableHeaderIssueTypeError"];
            ElementType = new ElementTypeToStringConverter()
                .Convert(elementType, null, null, null)
                .ToString();
            ElementIdentity = elementIdentity;
            Reason = new ReasonToStringConverter()
                .Convert(reason, null, null, null)
                .ToString();
            FieldName = fieldName;
            Value = value;
            ElementMarking = "";
        }

        /// <summary>
        /// Works like the five-argument overload but also stores marking in ElementMarking; marking
        /// and elementIdentity are both strings, so a call with them swapped still compiles.
        /// </summary>
        public FileFormatsImportIssue(FileFormatsImportIssueElementType elementType, string marking, string elementIdentity,
           FileFormatsImportIssueReason reason, string fieldName, string value)
        {
            IssueType = LanguageManager["DataFileImportDataTableHeaderIssueTypeError"];
            ElementType = new ElementTypeToStringConverter()
                .Convert(elementType, null, null, null)
                .ToString();
            ElementIdentity = elementIdentity;
            Reason = new ReasonToStringConverter()
                .Convert(reason, null, null, null)
                .ToString();
            FieldName = fieldName;
            Value = value;
            ElementMarking = marking;
        }
        #endregion

        #region private
        /// <summary>
        /// Resolved lazily and cached in the field, so the locator is asked once per instance; the
        /// constructors trigger this when they set IssueType.
        /// </summary>
        private ILanguageManager LanguageManager => _languageManager
            ?? (_languageManager = ServiceLocator.Current.GetService<ILanguageManager>());
        #endregion

        #region public
        public string IssueType
        {
            get { return _issueType; }
            private set { _issueType = value; }
        }

        public string ElementType
        {
            get { return _elementType; }
            private set { _elementType = value; }
        }

        public string Reason
        {
            get { return _reason; }
            private set { _reason = value; }
        }

        public string ElementIdentity
        {
            get { return _elementIdentity; }
            private set { _elementIdentity = value; }
        }

        public string FieldName
        {
            get { return _fieldName; }
            private set { _fieldName = value; }
        }

        public string Value
        {
            get { return _value; }
            private set { _value = value; }
        }

        public string ElementMarking
        {
            get { return _elementMarking; }
            private set { _elementMarking = value; }
        }

        #endregion
    }

    /// <summary>
    /// Result of one import run; ImportedCount is set by the caller and is not computed from
    /// Issues.
    /// </summary>
    public class FileFormatsImportIssues
    {
        #region private
        private int _importedCount;

        /// <summary>
        /// Created once and has no setter, so bound views keep the same collection and receive its
        /// change notifications.
        /// </summary>
        private ObservableCollection<FileFormatsImportIssue> _issues = new ObservableCollection<FileFormatsImportIssue>();

        #endregion

        #region public
        public ObservableCollection<FileFormatsImportIssue> Issues
        {
            get { return _issues; }
        }

        public int ImportedCount
        {
            get { return _importedCount; }
            set { _importedCount = value; }
        }
        #endregion

    }
}
