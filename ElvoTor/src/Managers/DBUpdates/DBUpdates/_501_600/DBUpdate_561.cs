/*
 * Database update 561 runs the embedded SQL script Properties.Resources.DATA_UpdateKeyLines on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(561, "Set all the KeyLines status as None = 0")]
    public class DBUpdate_561 : DBUpdateBase
    {
        public DBUpdate_561() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is executed once as plain text, and its return value is not read.
            var rs = connection.CreateQuery(Properties.Resources.DATA_UpdateKeyLines).Execute();
        }
    }
}
