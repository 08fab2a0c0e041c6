using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(193, "Update the stored procedure [systems].[GetSystemVersionByMKS] to handle already existing systems")]
    public class DBUpdate_193 : DBUpdateBase
    {
        public DBUpdate_193()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_193.DBUpdate_193).Execute();
        }

    }
}
