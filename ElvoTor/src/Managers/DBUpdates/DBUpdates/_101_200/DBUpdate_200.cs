using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(200, "Create storedProcedure [userConfiguration].[CreateUserConfiguration]")]
    public class DBUpdate_200 : DBUpdateBase
    {
        public DBUpdate_200()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_200.DBUpdate_200).Execute();

        }

    }
}
