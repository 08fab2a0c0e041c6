/*
 * Creates a non-unique nonclustered index on events.EventsImportCreation over IDSystem,
 * ElementType and IDElement. Duplicate triples stay allowed, and because IDSystem is the leading
 * column, the per-system delete of update 641 can seek on it.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(639, "Create the main index for the table EventsImportCreation")]
    public class DBUpdate_639 : DBUpdateBase
    {
        private const string SQL_INDEX = @"CREATE NONCLUSTERED INDEX [IX_EventsImportCreation_Main] ON [events].[EventsImportCreation] ([IDSystem], [ElementType], [IDElement])";

        public DBUpdate_639() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_INDEX).Execute();
        }
    }

    #endregion
}
