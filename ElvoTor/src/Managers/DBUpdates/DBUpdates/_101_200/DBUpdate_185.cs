using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(185, "Link the Super user with the first employee")]
    public class DBUpdate_185 : DBUpdateBase
    {
        public DBUpdate_185()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_185.DBUpdate_185).Execute();

        }

    }
}
