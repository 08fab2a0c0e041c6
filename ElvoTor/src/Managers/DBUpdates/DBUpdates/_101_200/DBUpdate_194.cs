using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;


namespace ElvoTor.Managers.DBUpdates.DBUpdates._101_200
{
    [DBUpdateInformation(194, "Drop index AESSYSTEMKEYS_IND_IDSYSTEMKEY for the table AES_SystemKeys")]
    public class DBUpdate_194 : DBUpdateBase
    {
        public DBUpdate_194()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int result = connection.CreateQuery(Query_194.DBUpdate_194).Execute();

        }

    }
}
