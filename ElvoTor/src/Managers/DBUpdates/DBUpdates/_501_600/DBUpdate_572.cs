/*
 * Database update 572 runs the embedded SQL script Properties.Resources.SP_GetCryptoKeysBySystem
 * on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(572, "Create Stored Procedure [aesCryptoKeys].[GetCryptoKeysBySystem]")]
    public class DBUpdate_572 : DBUpdateBase
    {
        public DBUpdate_572() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once without bound parameters, and nothing here catches a
            // failing statement.
            var rs = connection.CreateQuery(Properties.Resources.SP_GetCryptoKeysBySystem).Execute();
        }
    }
}
