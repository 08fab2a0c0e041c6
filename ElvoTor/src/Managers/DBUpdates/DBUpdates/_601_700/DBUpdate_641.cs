/*
 * Creates a stored procedure that removes every import-creation event whose IDSystem equals its
 * single argument @s_id_system. A system with no events deletes nothing and is not an error. The
 * IDSystem filter matches the leading column of the index from update 639.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    [DBUpdateInformation(641, "Create the stored procedure [evetns].[DeleteImportCreationEventsBySystem]")]
    public class DBUpdate_641 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[DeleteImportCreationEventsBySystem]
    @s_id_system INT
AS
    DELETE FROM [events].[EventsImportCreation] WHERE [IDSystem] = @s_id_system;";

        public DBUpdate_641() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
