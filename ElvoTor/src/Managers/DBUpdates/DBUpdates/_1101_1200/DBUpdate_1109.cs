/*
 * Runs the stored procedure [locations].[UpdateGroupAndLinePositionOnKeygroupAssignments] once as
 * update 1109, unless update 1071 is already recorded as applied on the same connection, in which
 * case nothing happens.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1109, "Add key group position column")]
    public class DBUpdate_1109 : DBUpdateBase
    {
        public DBUpdate_1109()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {

            // Check if the update has been applied
            int targetPatch = 1071;
            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(targetPatch, connection))
            {
                return;
            }

            // The text is only a procedure name, which SQL Server runs as an EXEC when it opens
            // the batch; the procedure body decides which rows change.
            int rowsChanged = connection.CreateQuery("[locations].[UpdateGroupAndLinePositionOnKeygroupAssignments]").Execute();
        }

    }
}
