using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(1145, "Change update configuration to handle LicensedMKS")]
    public class DBUpdate_1145 : DBUpdateBase
    {
        public DBUpdate_1145()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsChanged = connection.CreateQuery("[configuration].[UpdateConfiguration]").Execute();
        }

    }
}
