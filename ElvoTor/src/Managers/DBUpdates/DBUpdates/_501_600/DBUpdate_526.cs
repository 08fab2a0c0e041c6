/*
 * Creates the nonclustered index CK_SystemID_UserID on [cKeyTasks].[CurrentProject] over
 * (fnSystemID, fnUserID). It has no existence check and relies on update 525 having removed any
 * index with that name.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(526, "Create the main index for the CKeyTasks Table")]
    public class DBUpdate_526 : DBUpdateBase
    {
        public DBUpdate_526()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            string query = @"CREATE NONCLUSTERED INDEX [CK_SystemID_UserID]
                ON [cKeyTasks].[CurrentProject]([fnSystemID] ASC, [fnUserID] ASC);";
            IDatabaseRows r = connection
                .CreateQuery(query)
                .ExecuteQuery();
        }
    }
}
