/*
 * Migration 496 creates [aesCryptoKeys].[GetCryptoKey], a procedure that takes no parameters.
 */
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
            // With no WHERE clause, it returns every row and every column of
            // [aesCryptoKeys].[AESCryptoKeys]; an empty table yields an empty result set.
            int countRows = connection.CreateQuery(@"CREATE PROCEDURE [aesCryptoKeys].[GetCryptoKey] AS SELECT * FROM [aesCryptoKeys].[AESCryptoKeys];").Execute();
        }
    }
}
