/*
 * Migration 487 deletes the rows of [columns].[Columns] whose Context is 1 and whose Subcontext is
 * 13.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.FieldIndexers;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(487, "Delete the columns configuration for the Cylinder job list")]
    public class DBUpdate_487 : DBUpdateBase
    {
        public DBUpdate_487()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The condition has no Username test, so these settings are removed for all users at
            // once.
            int countRows = connection.CreateQuery("DELETE FROM [columns].[Columns] WHERE Context=1 AND Subcontext=13;").Execute();
        }
    }
}
