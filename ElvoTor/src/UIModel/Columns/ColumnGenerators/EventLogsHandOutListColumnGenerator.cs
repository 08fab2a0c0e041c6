using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Column set for the hand-out event log. Like the other event logs, its language keys use the
    /// "EventsLogList_" prefix.
    /// </summary>
    public class EventLogsHandOutListColumnGenerator : ColumnGeneratorBase
    {
        public EventLogsHandOutListColumnGenerator() : base()
        {
        }

        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.EventLogsHandOutList_Name, "nvarchar(50)", 150, LanguageManager["EventsLogList_Name"], null, null, true, false, true, true),
                new ColumnsInformation(Columns.EventLogsHandOutList_Marking, "nvarchar(50)", 150, LanguageManager["EventsLogList_Marking"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsHandOutList_Type, "nvarchar(50)", 100, LanguageManager["EventsLogList_Type"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsHandOutList_HandOutDateTime, "datetime", 120, LanguageManager["EventsLogList_HandOutDateTime"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsHandOutList_HandInDateTime, "datetime", 120, LanguageManager["EventsLogList_HandInDateTime"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsHandOutList_AltMarking, "nvarchar(50)", 150, LanguageManager["EventsLogList_AltMarking"], null, null, true, false, false, true),
            };
        }

        /// <summary>
        /// The alternative marking is offered but not shown by default, as in the access-change
        /// event log.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            return new ObservableCollection<ColumnsInformation>()
            {
                new ColumnsInformation(Columns.EventLogsHandOutList_Name, "nvarchar(50)", 150, LanguageManager["EventsLogList_Name"], null, null, true, false, true, true),
                new ColumnsInformation(Columns.EventLogsHandOutList_Marking, "nvarchar(50)", 150, LanguageManager["EventsLogList_Marking"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsHandOutList_Type, "nvarchar(50)", 100, LanguageManager["EventsLogList_Type"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsHandOutList_HandOutDateTime, "datetime", 120, LanguageManager["EventsLogList_HandOutDateTime"], null, null, true, false, false, true),
                new ColumnsInformation(Columns.EventLogsHandOutList_HandInDateTime, "datetime", 120, LanguageManager["EventsLogList_HandInDateTime"], null, null, true, false, false, true),
            };
        }
    }
}
