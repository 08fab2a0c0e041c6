/*
 * Database update 544 runs the embedded SQL script Properties.Resources.ALT_CLIQSecInfo_Index on
 * the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(544, "Create main index for the SecInfo table")]
    public class DBUpdate_544 : DBUpdateBase
    {
        public DBUpdate_544() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no parameters, and any exception reaches the caller
            // unchanged.
            var rs = connection.CreateQuery(Properties.Resources.ALT_CLIQSecInfo_Index).Execute();
        }
    }
}
