/*
 * Creates a non-unique nonclustered index on events.EventsStatusChange over IDSystem, ElementType
 * and IDElement. Repeated triples stay allowed, and because IDSystem leads, the per-system delete
 * of update 646 can seek on it.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(650, "Create the main index for the table EventsStatusChange")]
    public class DBUpdate_650 : DBUpdateBase
    {
        private const string SQL_INDEX = @"CREATE NONCLUSTERED INDEX [IX_EventsStatusChange_Main] ON [events].[EventsStatusChange] ([IDSystem], [ElementType], [IDElement])";

        public DBUpdate_650() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_INDEX).Execute();
        }
    }

    #endregion
}
