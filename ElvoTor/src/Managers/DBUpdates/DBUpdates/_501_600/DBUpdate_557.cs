/*
 * Database update 557 runs the embedded SQL script Properties.Resources.SP_CreateCryptoKey on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(557, "Change Stored Procedure [cKeys].[CreateCKey] to handle IDExternal field")]
    public class DBUpdate_557 : DBUpdateBase
    {
        public DBUpdate_557() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once with no bound parameters, its return value is ignored, and
            // exceptions propagate.
            var rs = connection.CreateQuery(Properties.Resources.SP_CreateCryptoKey).Execute();
        }
    }
}
