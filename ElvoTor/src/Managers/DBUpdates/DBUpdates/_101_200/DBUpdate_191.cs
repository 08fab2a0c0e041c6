using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(191, "Create the stored procedure [counters].[UpdateCounters]")]
    public class DBUpdate_191 : DBUpdateBase
    {
        public DBUpdate_191()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_191.DBUpdate_191).Execute();

        }
    }
}
