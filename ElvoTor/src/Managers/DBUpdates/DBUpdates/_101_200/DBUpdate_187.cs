using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(187, "Create the schema [counters]")]
    public class DBUpdate_187 : DBUpdateBase
    {
        public DBUpdate_187()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_187.DBUpdate_187).Execute();
        }

    }
}
