/*
 * Defines a stored procedure that deletes the status-change events of one element within a system.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 648. It runs one statement with no parameters; step 651 later replaces this procedure.
    /// </summary>
    [DBUpdateInformation(648, "Create the stored procedure [events].[DeleteStatusChangeEventsByElement]")]
    public class DBUpdate_648 : DBUpdateBase
    {
        /// <summary>
        /// The WHERE clause filters on IDSystem and IDElement. Step 651 redefines this procedure
        /// with ALTER PROCEDURE, which fails unless the procedure exists, so this step must run
        /// before that one.
        /// </summary>
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[DeleteStatusChangeEventsByElement]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT
AS
    DELETE FROM [events].[EventsStatusChange] WHERE [IDSystem] = @s_id_system AND [IDElement] = @n_id_element;";

        public DBUpdate_648() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
