/*
 * Database update 541 runs the embedded SQL script
 * Properties.Resources.SP_UpdateCLIQSecInfoBySystem on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(541, "Create procedure [cliqSecInfo].[UpdateInfo]")]
    public class DBUpdate_541 : DBUpdateBase
    {
        public DBUpdate_541() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // No parameters are bound, and any exception from CreateQuery or Execute leaves this
            // method uncaught.
            var rs = connection.CreateQuery(Properties.Resources.SP_UpdateCLIQSecInfoBySystem).Execute();
        }
    }
}
