using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(1146, "Change create configuration to handle LicensedMKS")]
    public class DBUpdate_1146 : DBUpdateBase
    {
        public DBUpdate_1146()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsChanged = connection.CreateQuery("[configuration].[CreateConfiguration]").Execute();
        }

    }
}
