using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(189, "Create the stored procedure [counters].[CreateCounters]")]
    public class DBUpdate_189 : DBUpdateBase
    {
        public DBUpdate_189()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_189.DBUpdate_189).Execute();
        }

    }
}
