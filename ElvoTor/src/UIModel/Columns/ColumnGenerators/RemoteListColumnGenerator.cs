/*
 * Describes the columns of the remote list grid, returned identically as the available and default
 * sets. Status and LastHeartbeat name converter types for their values,
 * ConnectionStatusToStringConverter for the "bit" status and DateTimeToStringConverter for the
 * heartbeat time, while the other three pass null there. Every call builds new objects, so callers
 * never share entries.
 */
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.ValueConverters.Remote;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    public class RemoteListColumnGenerator : Base.ColumnGeneratorBase
    {
        #region Methods
        public RemoteListColumnGenerator() : base()
        {
        }

        /// <summary>
        /// Name and Marking pass false, true, true for the first three flags while the other three
        /// pass true, false, false; LastHeartbeat and IPAddress are the only entries whose last
        /// flag is false.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.RemoteList_Name, "nvarchar(50)", 150, LanguageManager["RemoteList_Name"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.RemoteList_Marking, "nvarchar(50)", 150, LanguageManager["RemoteList_Marking"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.RemoteList_Status, "bit", 100, LanguageManager["RemoteList_Status"], typeof(ConnectionStatusToStringConverter), null, true, false, false, true), // even if the value is boolean we add converter...
                new ColumnsInformation(Columns.RemoteList_LastHeartbeat, "datetime", 100, LanguageManager["RemoteList_LastHeartbeat"], typeof(DateTimeToStringConverter), null, true, false, false, false),
                new ColumnsInformation(Columns.RemoteList_IPAddress, "nvarchar(15)", 100, LanguageManager["RemoteList_IPAddress"], null, null, true, false, false, false),
            };
        }

        /// <summary>
        /// Kept in step with AvailableColumns only by copying each argument, including the
        /// converter types, so a change to either method must be repeated in the other.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.RemoteList_Name, "nvarchar(50)", 150, LanguageManager["RemoteList_Name"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.RemoteList_Marking, "nvarchar(50)", 150, LanguageManager["RemoteList_Marking"], null, null, false, true, true, true),
                new ColumnsInformation(Columns.RemoteList_Status, "bit", 100, LanguageManager["RemoteList_Status"], typeof(ConnectionStatusToStringConverter), null, true, false, false, true), // even if the value is boolean we add converter...
                new ColumnsInformation(Columns.RemoteList_LastHeartbeat, "datetime", 100, LanguageManager["RemoteList_LastHeartbeat"], typeof(DateTimeToStringConverter), null, true, false, false, false),
                new ColumnsInformation(Columns.RemoteList_IPAddress, "nvarchar(15)", 100, LanguageManager["RemoteList_IPAddress"], null, null, true, false, false, false),
            };
        }
        #endregion
    }
}
