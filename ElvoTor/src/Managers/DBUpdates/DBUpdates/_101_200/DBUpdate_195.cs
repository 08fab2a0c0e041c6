using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(195, "Create index AESSYSTEMKEYS_IND_IDSYSTEM_IDSYSTEMKEY for the table AES_SystemKeys")]
    public class DBUpdate_195 : DBUpdateBase
    {
        public DBUpdate_195()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_195.DBUpdate_195).Execute();

        }

    }
}
