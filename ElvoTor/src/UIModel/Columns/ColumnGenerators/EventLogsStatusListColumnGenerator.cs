/*
 * Builds the column definitions for the event log status list. The two methods return separately
 * built collections of the same five entries in the same order. No entry names a converter. The
 * numeric argument varies from 100 to 200 across entries.
 */
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    // ==================================================
    // CLASS EventLogsStatusListColumnGenerator
    // ==================================================
    public class EventLogsStatusListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Only runs the base constructor, so the LanguageManager used for headers is whatever the
        /// base class hierarchy provides.
        /// </summary>
        public EventLogsStatusListColumnGenerator() : base()
        {

        }

        /// <summary>
        /// ChangedStatus and DateTime are the only entries whose third boolean is true; the key
        /// holder, user and comments entries pass false.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // The identifier EventLogsStatusList_CKeyUserName is paired with the name string
            // "UserName", so in this list the string and the identifier suffix do not match and
            // neither can be derived from the other.
            return new ObservableCollection<ColumnsInformation>()
            {
               new ColumnsInformation(Columns.EventLogsStatusList_ChangedStatus,     "ChangedStatus",    100, LanguageManager["lng_changedStatus"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.EventLogsStatusList_DateTime,          "DateTime",         120, LanguageManager["lng_dateTime"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.EventLogsStatusList_KeyHolderName,     "KeyHolderName",    150, LanguageManager["lng_keyholder"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.EventLogsStatusList_CKeyUserName,      "UserName",         120, LanguageManager["lng_user"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.EventLogsStatusList_Comments,          "Comments",         200, LanguageManager["lng_comments"], null, null, true, false, false, true)
            };
        }

        /// <summary>
        /// Returns the same entries as AvailableColumns, but as a separately constructed collection
        /// with its own ColumnsInformation objects and freshly looked-up headers.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Any entry changed in AvailableColumns has to be changed identically here to keep the
            // two sets equal.
            return new ObservableCollection<ColumnsInformation>()
            {
               new ColumnsInformation(Columns.EventLogsStatusList_ChangedStatus,     "ChangedStatus",    100, LanguageManager["lng_changedStatus"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.EventLogsStatusList_DateTime,          "DateTime",         120, LanguageManager["lng_dateTime"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.EventLogsStatusList_KeyHolderName,     "KeyHolderName",    150, LanguageManager["lng_keyholder"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.EventLogsStatusList_CKeyUserName,      "UserName",         120, LanguageManager["lng_user"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.EventLogsStatusList_Comments,          "Comments",         200, LanguageManager["lng_comments"], null, null, true, false, false, true)
            };
        }
    }
}
