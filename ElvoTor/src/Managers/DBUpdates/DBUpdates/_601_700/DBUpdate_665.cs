/*
 * Creates a procedure that removes all access-change events of one system with a single DELETE; a
 * system with no events deletes nothing and raises no error.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    [DBUpdateInformation(665, "Create the stored procedure [events].[DeleteAccessChangeEventsBySystem]")]
    public class DBUpdate_665 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[DeleteAccessChangeEventsBySystem]
    @s_id_system INT
AS
    DELETE FROM [events].[EventsAccessChange] WHERE [IDSystem] = @s_id_system;";

        public DBUpdate_665() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
