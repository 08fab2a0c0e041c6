/*
 * Defines a stored procedure that inserts one import-creation event and returns the new IDEvent as
 * a one-row result.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 642. It runs one statement with no parameters and defines a procedure over the table
    /// from step 638.
    /// </summary>
    [DBUpdateInformation(642, "Create the stored procedure [evetns].[CreateImportCreationEvent]")]
    public class DBUpdate_642 : DBUpdateBase
    {
        /// <summary>
        /// SET NOCOUNT ON keeps the INSERT's row-count message out of the results, so the SELECT is
        /// what the caller reads. SCOPE_IDENTITY() gives the identity created in this scope,
        /// ignoring any made by a trigger. Its decimal result is cast to INT. The six arguments
        /// fill every column except IDEvent.
        /// </summary>
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[CreateImportCreationEvent]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT, @d_datetime DATETIME, @s_id_ckey INT, @o_status TINYINT
AS
    SET NOCOUNT ON;
    INSERT INTO [events].[EventsImportCreation] ([IDSystem], [ElementType], [IDElement], [ImportCreationDateTime], [IDCKey], [ElementStatus])
    VALUES (@s_id_system, @o_element_type, @n_id_element, @d_datetime, @s_id_ckey, @o_status);
    SELECT CAST(SCOPE_IDENTITY() AS INT) AS [IDEvent];";

        public DBUpdate_642() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
