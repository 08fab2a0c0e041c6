/*
 * Lists the six columns of the import issues grid, with the available and default sets built from
 * the same arguments in the same order. Each entry carries a Columns key, a SQL-style type string,
 * a number, a localized caption and four flags; Reason, FieldName and Value use the wider
 * "nvarchar(300)" type string while the first three use "nvarchar(50)".
 */
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    public class ImportIssuesListColumnGenerator : Base.ColumnGeneratorBase
    {
        #region Methods
        /// <summary>
        /// Chains to the base constructor only.
        /// </summary>
        public ImportIssuesListColumnGenerator() : base()
        {
        }

        /// <summary>
        /// Element is the only entry passing true as its third flag; all six pass true, false for
        /// the first two flags and true for the last.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // The numeric third arguments differ per column, from 60 for Identity up to 110 for
            // FieldName.
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.ImportIssuesList_Element, "nvarchar(50)", 80, LanguageManager["ImportIssuesList_Element"], null, null, true, false, true, true),
                new ColumnsInformation(Columns.ImportIssuesList_Marking, "nvarchar(50)", 90, LanguageManager["ImportIssuesList_Marking"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.ImportIssuesList_Identity, "nvarchar(50)", 60, LanguageManager["ImportIssuesList_Identity"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.ImportIssuesList_Reason, "nvarchar(300)", 100, LanguageManager["ImportIssuesList_Reason"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.ImportIssuesList_FieldName, "nvarchar(300)", 110, LanguageManager["ImportIssuesList_FieldName"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.ImportIssuesList_Value, "nvarchar(300)", 80, LanguageManager["ImportIssuesList_Value"], null, null, true, false, false, true),
            };
        }
        /// <summary>
        /// Returns new objects equal to those of AvailableColumns; since nothing is shared between
        /// the two methods, a change to one column must be made in both places.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.ImportIssuesList_Element, "nvarchar(50)", 80, LanguageManager["ImportIssuesList_Element"], null, null, true, false, true, true),
                new ColumnsInformation(Columns.ImportIssuesList_Marking, "nvarchar(50)", 90, LanguageManager["ImportIssuesList_Marking"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.ImportIssuesList_Identity, "nvarchar(50)", 60, LanguageManager["ImportIssuesList_Identity"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.ImportIssuesList_Reason, "nvarchar(300)", 100, LanguageManager["ImportIssuesList_Reason"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.ImportIssuesList_FieldName, "nvarchar(300)", 110, LanguageManager["ImportIssuesList_FieldName"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.ImportIssuesList_Value, "nvarchar(300)", 80, LanguageManager["ImportIssuesList_Value"], null, null, true, false, false, true),
            };
        }
        #endregion
    }
}
