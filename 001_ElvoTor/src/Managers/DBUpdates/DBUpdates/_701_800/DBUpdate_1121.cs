using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(1121, "Change Stored Procedure [systemCounters].[UpdateSystemCounters] to support NextIDElectronicKey field")]
    public class DBUpdate_1121 : DBUpdateBase
    {
        public DBUpdate_1121()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {

            // Check if the update has been applied
            int targetPatch = 1083;
            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(targetPatch, connection))
            {
                return;
            }

            int rowsChanged = connection.CreateQuery("[systemCounters].[UpdateSystemCounters]").Execute();
        }

    }
}
