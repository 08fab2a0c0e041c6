using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(1143, "Change Stored Procedure [electronicKeys].[UpdateElectronicKey] to update the IDKeyGroup and IDKeyLine")]
    public class DBUpdate_1143 : DBUpdateBase
    {
        public DBUpdate_1143()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int rowsChanged = connection.CreateQuery("[electronicKeys].[UpdateElectronicKey]").Execute();
        }

    }
}
