using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(1124, "Change Stored Procedure [systemCounters].[CreateSystemCounters] to support NextIDCKey field")]
    public class DBUpdate_1124 : DBUpdateBase
    {
        public DBUpdate_1124()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {

            // Check if the update has been applied
            int targetPatch = 1086;
            if (ServiceLocator.Current.GetService<IDatabaseManager>().IsDBUpdateApplied(targetPatch, connection))
            {
                return;
            }

            int rowsChanged = connection.CreateQuery("[systemCounters].[CreateSystemCounters]").Execute();
        }

    }
}
