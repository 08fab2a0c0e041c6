/*
 * Returns every status-change event of one system, lowest IDEvent first.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 649. It runs one statement with no parameters and defines a procedure over the table
    /// from step 644.
    /// </summary>
    [DBUpdateInformation(649, "Create the stored procedure [events].[GetStatusChangeEventsBySystem]")]
    public class DBUpdate_649 : DBUpdateBase
    {
        /// <summary>
        /// The nine columns come back in the same order as the per-element query of step 645. The
        /// IDSystem filter matches the leading column of the step 650 index. A system with no
        /// events gives an empty set.
        /// </summary>
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[GetStatusChangeEventsBySystem]
    @s_id_system INT
AS
    SELECT [IDSystem], [IDEvent], [ElementType], [IDElement], [StatusChangeDateTime], [IDCKey], [ElementStatus], [IDKeyHolder], [Comments]
    FROM [events].[EventsStatusChange] WHERE [IDSystem] = @s_id_system ORDER BY [IDEvent];";

        public DBUpdate_649() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
