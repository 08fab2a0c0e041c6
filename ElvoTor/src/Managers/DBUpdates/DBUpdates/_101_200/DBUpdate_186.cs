using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(186, "Change the stored procedure [cKeys_X_User].[GetCKeyUsersBySystem] to add the IDEmployee")]
    public class DBUpdate_186 : DBUpdateBase
    {
        public DBUpdate_186()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_186.DBUpdate_186).Execute();

        }

    }
}
