/*
 * Database update 542 runs the embedded SQL script Properties.Resources.SP_GetCLIQSecInfoBySystem
 * on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(542, "Create procedure [cliqSecInfo].[GetInfoBySystem]")]
    public class DBUpdate_542 : DBUpdateBase
    {
        public DBUpdate_542() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once, without parameters, and its return value is not read.
            var rs = connection.CreateQuery(Properties.Resources.SP_GetCLIQSecInfoBySystem).Execute();
        }
    }
}
