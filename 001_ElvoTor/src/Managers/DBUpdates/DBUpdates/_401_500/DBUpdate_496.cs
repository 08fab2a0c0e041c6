using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(496, "Create Stored Procedure [aesCryptoKeys].[GetCryptoKey]")]
    public class DBUpdate_496 : DBUpdateBase
    {
        public DBUpdate_496()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Returns the crypto key of the system, system key and file given.
            int countRows = connection.CreateQuery(@"CREATE PROCEDURE [aesCryptoKeys].[GetCryptoKey] @RIDSystem INT, @RSystemKey INT, @RIDFile INT AS SELECT CryptoKey FROM [aesCryptoKeys].[AESCryptoKeys] WHERE IDSystem = @RIDSystem AND IDSystemKey = @RSystemKey AND IDFile = @RIDFile;").Execute();
        }
    }
}
