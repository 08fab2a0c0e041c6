/*
 * Drops the index CK_SystemID_UserID from [cKeyTasks].[CurrentProject] only if sys.indexes lists
 * it by that name for that table's object ID, so the batch succeeds whether or not the index is
 * there.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(525, "Delete the main index for the CKeyTasks Table")]
    public class DBUpdate_525 : DBUpdateBase
    {
        public DBUpdate_525()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Update 526 recreates an index with the same name and has no check of its own, so it
            // depends on this drop having run first.
            string query = @"IF EXISTS (SELECT 1 FROM sys.indexes 
                                WHERE name='CK_SystemID_UserID' AND object_id = OBJECT_ID('cKeyTasks.CurrentProject'))
                BEGIN
                   DROP INDEX [CK_SystemID_UserID] ON [cKeyTasks].[CurrentProject]
                END";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
