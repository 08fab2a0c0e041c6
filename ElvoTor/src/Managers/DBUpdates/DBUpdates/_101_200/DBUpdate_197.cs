using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(197, "Create Schema [userConfiguration]")]
    public class DBUpdate_197 : DBUpdateBase
    {
        public DBUpdate_197()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_197.DBUpdate_197).Execute();

        }

    }
}
