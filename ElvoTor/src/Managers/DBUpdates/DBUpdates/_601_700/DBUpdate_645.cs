/*
 * Returns the status-change history of one element in IDEvent order.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 645. It runs one statement with no parameters and defines a procedure over the table
    /// from step 644.
    /// </summary>
    [DBUpdateInformation(645, "Create the stored procedure [events].[GetStatusChangeEventsByElement]")]
    public class DBUpdate_645 : DBUpdateBase
    {
        /// <summary>
        /// The filter on IDSystem, ElementType and IDElement follows the column order of the index
        /// created in step 650. All nine columns are returned with IDSystem first and IDEvent
        /// second, the same layout that step 649 uses. An element with no events returns an empty
        /// set.
        /// </summary>
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[GetStatusChangeEventsByElement]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT
AS
    SELECT [IDSystem], [IDEvent], [ElementType], [IDElement], [StatusChangeDateTime], [IDCKey], [ElementStatus], [IDKeyHolder], [Comments]
    FROM [events].[EventsStatusChange] WHERE [IDSystem] = @s_id_system AND [ElementType] = @o_element_type AND [IDElement] = @n_id_element ORDER BY [IDEvent];";

        public DBUpdate_645() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
