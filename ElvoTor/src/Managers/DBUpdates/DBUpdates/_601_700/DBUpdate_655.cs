/*
 * Creates a stored procedure that deletes status-change events by IDEvent alone; unlike update
 * 646, it has no IDSystem filter. An ID matching no row deletes nothing, and the plain CREATE
 * PROCEDURE fails if the procedure already exists.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(655, "Create the stored procedure [events].[DeleteStatusChangeEventsByID]")]
    public class DBUpdate_655 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[DeleteStatusChangeEventsByID]
    @n_id_event INT
AS
    DELETE FROM [events].[EventsStatusChange] WHERE [IDEvent] = @n_id_event;";

        public DBUpdate_655() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
