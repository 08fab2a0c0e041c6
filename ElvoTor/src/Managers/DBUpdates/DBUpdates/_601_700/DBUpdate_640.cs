/*
 * Returns all import-creation events of one system in IDEvent order, with IDSystem placed before
 * IDEvent in the column list.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    #region Database Updates

    /// <summary>
    /// Step 640. It runs one statement with no parameters and defines a procedure over the table
    /// from step 638.
    /// </summary>
    [DBUpdateInformation(640, "Create the stored procedure [events].[GetImportCreationEventsBySystem]")]
    public class DBUpdate_640 : DBUpdateBase
    {
        /// <summary>
        /// The filter is on IDSystem, the leading column of the step 639 index. Sorting by the
        /// identity IDEvent returns events in the order they were numbered. A system with no events
        /// yields an empty result set.
        /// </summary>
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[GetImportCreationEventsBySystem]
    @s_id_system INT
AS
    SELECT [IDSystem], [IDEvent], [ElementType], [IDElement], [ImportCreationDateTime], [IDCKey], [ElementStatus]
    FROM [events].[EventsImportCreation] WHERE [IDSystem] = @s_id_system ORDER BY [IDEvent];";

        public DBUpdate_640() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }

    #endregion
}
