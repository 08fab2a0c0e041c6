/*
 * Defines a stored procedure that inserts one status-change event and returns its new IDEvent as a
 * single-row result.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 647. It runs one statement with no parameters and defines a procedure over the table
    /// from step 644.
    /// </summary>
    [DBUpdateInformation(647, "Create the stored procedure [events].[CreateStatusChangeEvent]")]
    public class DBUpdate_647 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[CreateStatusChangeEvent]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT, @d_datetime DATETIME, @s_id_ckey INT, @o_status TINYINT, @n_id_holder INT, @s_comments NVARCHAR(MAX)
AS
    SET NOCOUNT ON;
    INSERT INTO [events].[EventsStatusChange] ([IDSystem], [ElementType], [IDElement], [StatusChangeDateTime], [IDCKey], [ElementStatus], [IDKeyHolder], [Comments])
    VALUES (@s_id_system, @o_element_type, @n_id_element, @d_datetime, @s_id_ckey, @o_status, @n_id_holder, @s_comments);
    SELECT CAST(SCOPE_IDENTITY() AS INT) AS [IDEvent];";

        public DBUpdate_647() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
