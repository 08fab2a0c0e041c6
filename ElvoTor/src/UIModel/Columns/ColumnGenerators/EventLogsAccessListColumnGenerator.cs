/*
 * Describes the columns of the access-list event log grid as two freshly built collections of
 * ColumnsInformation: the full set a user may choose from and a smaller set shown by default. Each
 * entry pairs a Columns key with a SQL-style type string, a number, a caption looked up through
 * the LanguageManager indexer, two null arguments and four flags. The default set is a subset of
 * the available set, with identical arguments for the six columns they share.
 */
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    public class EventLogsAccessListColumnGenerator : Base.ColumnGeneratorBase
    {
        #region Methods
        /// <summary>
        /// Only chains to the base constructor; the LanguageManager used by both methods is not set
        /// in this class.
        /// </summary>
        public EventLogsAccessListColumnGenerator() : base()
        {
        }

        /// <summary>
        /// Returns eight entries, built as a new collection with new entries on every call, so a
        /// caller can add, remove or reorder items without touching another caller's list or the
        /// defaults.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // Only the Name entry passes true as its third flag; every other entry here passes
            // false there. Captions are fetched at call time, so each call picks up whatever text
            // LanguageManager returns then.
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.EventLogsAccessList_Name, "nvarchar(50)", 150, LanguageManager["EventsLogList_Name"], null, null, true, false, true, true),
                new ColumnsInformation(Columns.EventLogsAccessList_Marking, "nvarchar(50)", 150, LanguageManager["EventsLogList_Marking"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsAccessList_Side, "int", 80, LanguageManager["EventsLogList_Side"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsAccessList_ChangedAccess, "nvarchar(500)", 100, LanguageManager["EventsLogList_ChangedAccess"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsAccessList_DateTime, "datetime", 120, LanguageManager["EventsLogList_DateTime"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsAccessList_CKeyUserName, "nvarchar(50)", 100, LanguageManager["EventsLogList_CKeyUserName"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsAccessList_ElementChangedType, "nvarchar(50)", 100, LanguageManager["EventsLogList_ElementChangedType"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsAccessList_AltMarking, "nvarchar(50)", 150, LanguageManager["EventsLogList_AltMarking"], null, null, true, false, false, true),
            };
        }

        /// <summary>
        /// Same as AvailableColumns without CKeyUserName and AltMarking, giving six entries; the
        /// shared entries are written out again, so a change to one column's arguments has to be
        /// repeated in both methods to keep them matching.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.EventLogsAccessList_Name, "nvarchar(50)", 150, LanguageManager["EventsLogList_Name"], null, null, true, false, true, true),
                new ColumnsInformation(Columns.EventLogsAccessList_Marking, "nvarchar(50)", 150, LanguageManager["EventsLogList_Marking"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsAccessList_Side, "int", 80, LanguageManager["EventsLogList_Side"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsAccessList_ChangedAccess, "nvarchar(500)", 100, LanguageManager["EventsLogList_ChangedAccess"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsAccessList_DateTime, "datetime", 120, LanguageManager["EventsLogList_DateTime"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsAccessList_ElementChangedType, "nvarchar(50)", 100, LanguageManager["EventsLogList_ElementChangedType"], null, null, true, false, false, true),
            };
        }
        #endregion
    }
}
