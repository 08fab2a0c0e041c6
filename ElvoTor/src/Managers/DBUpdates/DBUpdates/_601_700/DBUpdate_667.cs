/*
 * Creates a procedure that deletes the access-change events of one element, using the same
 * three-column filter that update 664 reads with and that update 663 indexes.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    [DBUpdateInformation(667, "Create the stored procedure [events].[DeleteAccessChangeEventsByElement]")]
    public class DBUpdate_667 : DBUpdateBase
    {
        /// <summary>
        /// The parameters use the same names and types as those of update 664's procedure.
        /// </summary>
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[DeleteAccessChangeEventsByElement]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT
AS
    DELETE FROM [events].[EventsAccessChange] WHERE [IDSystem] = @s_id_system AND [ElementType] = @o_element_type AND [IDElement] = @n_id_element;";

        public DBUpdate_667() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
