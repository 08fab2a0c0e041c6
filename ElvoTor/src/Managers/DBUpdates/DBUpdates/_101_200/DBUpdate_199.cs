using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(199, "Create main index for the Table UserConfiguration")]
    public class DBUpdate_199 : DBUpdateBase
    {
        public DBUpdate_199()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_199.DBUpdate_199).Execute();

        }

    }
}
