/*
 * Creates a stored procedure that removes every status-change event whose IDSystem equals
 * @s_id_system. A system without events deletes nothing. The filter uses the leading column of the
 * index that update 650 builds on the same table.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(646, "Create the stored procedure [events].[DeleteStatusChangeEventsBySystem]")]
    public class DBUpdate_646 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[DeleteStatusChangeEventsBySystem]
    @s_id_system INT
AS
    DELETE FROM [events].[EventsStatusChange] WHERE [IDSystem] = @s_id_system;";

        public DBUpdate_646() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
