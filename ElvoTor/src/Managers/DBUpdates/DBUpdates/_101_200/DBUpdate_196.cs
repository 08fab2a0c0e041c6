using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(196, "Create Stored Procedure [users].[DeleteUserByID]")]
    public class DBUpdate_196 : DBUpdateBase
    {
        public DBUpdate_196()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_196.DBUpdate_196).Execute();
        }

    }
}
