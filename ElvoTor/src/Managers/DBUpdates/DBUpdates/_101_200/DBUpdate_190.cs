using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(190, "Create the stored procedure [counters].[GetCounters]")]
    public class DBUpdate_190 : DBUpdateBase
    {
        public DBUpdate_190()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_190.DBUpdate_190).Execute();

        }

    }
}
