/*
 * Database update 539 runs one embedded SQL script,
 * Properties.Resources.SP_CreateCLIQSecInfoBySystem, on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(539, "Create procedure [cliqSecInfo].[CreateInfo]")]
    public class DBUpdate_539 : DBUpdateBase
    {
        public DBUpdate_539() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script text is sent with no parameters, and nothing here catches exceptions, so
            // any failure propagates to the caller.
            var rs = connection.CreateQuery(Properties.Resources.SP_CreateCLIQSecInfoBySystem).Execute();
        }
    }
}
