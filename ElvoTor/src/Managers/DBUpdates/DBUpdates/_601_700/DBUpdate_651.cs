/*
 * Redefines the element-level delete for status-change events in place, keeping its name and
 * three-parameter signature so existing callers still bind.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 651. It runs one statement with no parameters and replaces the procedure that step 648
    /// created.
    /// </summary>
    [DBUpdateInformation(651, "change the stored procedure [events].[DeleteStatusChangeEventsByElement] to fix it")]
    public class DBUpdate_651 : DBUpdateBase
    {
        /// <summary>
        /// ALTER keeps the procedure's permissions and fails if step 648 has not created it. The
        /// DELETE removes a row only when IDSystem, ElementType and IDElement all match; for
        /// example, system 3, type 1, element 42 leaves type-2 rows for element 42 untouched.
        /// </summary>
        private const string SQL_PROCEDURE = @"ALTER PROCEDURE [events].[DeleteStatusChangeEventsByElement]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT
AS
    DELETE FROM [events].[EventsStatusChange] WHERE [IDSystem] = @s_id_system AND [ElementType] = @o_element_type AND [IDElement] = @n_id_element;";

        public DBUpdate_651() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
