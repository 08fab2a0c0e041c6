/*
 * Creates the procedure that inserts one access-change event and returns its new IDEvent as a
 * one-row result set.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._601_700
{
    [DBUpdateInformation(668, "Create the stored procedure [events].[CreateAccessChangeEvent]")]
    public class DBUpdate_668 : DBUpdateBase
    {
        private const string SQL_PROCEDURE = @"CREATE PROCEDURE [events].[CreateAccessChangeEvent]
    @s_id_system INT, @o_element_type TINYINT, @n_id_element INT, @d_datetime DATETIME, @s_id_ckey INT, @s_id_element INT, @o_element_changed_type TINYINT, @o_changed_side TINYINT, @o_change_type TINYINT
AS
    SET NOCOUNT ON;
    INSERT INTO [events].[EventsAccessChange] ([IDSystem], [ElementType], [IDElement], [AccessChangeDateTime], [IDCKey], [IDElementChanged], [ElementChangedType], [ChangedSide], [ChangeType])
    VALUES (@s_id_system, @o_element_type, @n_id_element, @d_datetime, @s_id_ckey, @s_id_element, @o_element_changed_type, @o_changed_side, @o_change_type);
    SELECT CAST(SCOPE_IDENTITY() AS INT) AS [IDEvent];";

        public DBUpdate_668() { }

        public override void Execute(IDatabaseConnection connection)
        {
            int added = connection.CreateQuery(SQL_PROCEDURE).Execute();
        }
    }
}
