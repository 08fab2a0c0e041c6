namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Column set for the access-change event log in portrait layout: the same columns as the
    /// access-change event log.
    /// </summary>
    public class EventLogsAccessListPortraitColumnGenerator : EventLogsAccessListColumnGenerator
    {
    }
}
