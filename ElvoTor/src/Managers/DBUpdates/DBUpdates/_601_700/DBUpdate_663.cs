/*
 * Adds a nonclustered index on system, element type and element to the access-change events table,
 * the columns that the by-element procedures filter on; the by-system procedures filter on its
 * leading column alone.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    [DBUpdateInformation(663, "Create the main index for the table EventsAccessChange")]
    public class DBUpdate_663 : DBUpdateBase
    {
        private const string SQL_INDEX = @"CREATE NONCLUSTERED INDEX [IX_EventsAccessChange_Main] ON [events].[EventsAccessChange] ([IDSystem], [ElementType], [IDElement])";

        public DBUpdate_663() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int added = connection.CreateQuery(SQL_INDEX).Execute();
        }
    }
}
