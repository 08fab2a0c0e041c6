/*
 * Defines a stored procedure that deletes every import-creation event of one element, matched by
 * system, element type and element ID.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 643. It runs one statement with no parameters and defines a procedure over the table
    /// from step 638.
    /// </summary>
    [DBUpdateInformation(643, "Create the stored procedure [evetns].[DeleteImportCreationEventByID]")]
    public class DBUpdate_643 : DBUpdateBase
    {
        /// <summary>
        /// The three filters follow the column order of the step 639 index. Nothing makes this
        /// triple unique, so every matching event is removed. If no event matches, nothing is
        /// deleted and no error is raised.
        /// </summary>
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[DeleteImportCreationEventByID]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT
AS
    DELETE FROM [events].[EventsImportCreation] WHERE [IDSystem] = @s_id_system AND [ElementType] = @o_element_type AND [IDElement] = @n_id_element;";

        public DBUpdate_643() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
