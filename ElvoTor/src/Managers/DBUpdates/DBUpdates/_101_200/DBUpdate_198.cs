using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(198, "Create Table UserConfiguration")]
    public class DBUpdate_198 : DBUpdateBase
    {
        public DBUpdate_198()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_198.DBUpdate_198).Execute();

        }

    }
}
