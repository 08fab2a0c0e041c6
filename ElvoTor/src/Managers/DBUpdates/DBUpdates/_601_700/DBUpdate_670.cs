/*
 * Creates a procedure that deletes, within one system, the access-change events whose element type
 * is 2 and whose changed element is of type 1 with the given ID.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    [DBUpdateInformation(670, "Create the stored procedure [events].[DeleteChangesInCylindersByKeyLines]")]
    public class DBUpdate_670 : DBUpdateBase
    {
        /// <summary>
        /// Only IDElementChanged comes from a parameter; the element type code and the
        /// changed-element type code are fixed in the SQL.
        /// </summary>
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[DeleteChangesInCylindersByKeyLines]
    @s_id_system INT, @n_id_keyline INT
AS
    DELETE FROM [events].[EventsAccessChange] WHERE [IDSystem] = @s_id_system AND [ElementType] = 2 AND [ElementChangedType] = 1 AND [IDElementChanged] = @n_id_keyline;";

        public DBUpdate_670() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
