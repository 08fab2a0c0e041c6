namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Column set for the status-change event log in portrait layout: the same columns as the
    /// status-change event log.
    /// </summary>
    public class EventLogsStatusListPortraitColumnGenerator : EventLogsStatusListColumnGenerator
    {
    }
}
