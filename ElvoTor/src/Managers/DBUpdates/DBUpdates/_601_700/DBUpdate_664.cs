/*
 * Creates a read procedure that returns every access-change event for one element of one system,
 * in ascending IDEvent order, which follows the order in which the identity was assigned.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    [DBUpdateInformation(664, "Create the stored procedure [events].[GetAccessChangeEventsByElement]")]
    public class DBUpdate_664 : DBUpdateBase
    {
        /// <summary>
        /// CREATE PROCEDURE fails if a procedure of this name already exists, so this statement
        /// succeeds only once against a given database.
        /// </summary>
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[GetAccessChangeEventsByElement]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT
AS
    SELECT [IDSystem], [IDEvent], [ElementType], [IDElement], [AccessChangeDateTime], [IDCKey], [ElementChangedType], [IDElementChanged], [ChangedSide], [ChangeType]
    FROM [events].[EventsAccessChange] WHERE [IDSystem] = @s_id_system AND [ElementType] = @o_element_type AND [IDElement] = @n_id_element ORDER BY [IDEvent];";

        public DBUpdate_664() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
