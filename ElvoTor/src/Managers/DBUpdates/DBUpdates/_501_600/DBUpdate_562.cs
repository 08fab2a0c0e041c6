/*
 * Database update 562 runs the embedded SQL script Properties.Resources.DATA_UpdateKeyGroups on
 * the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(562, "Set all the KeyGroups status as None = 0")]
    public class DBUpdate_562 : DBUpdateBase
    {
        public DBUpdate_562() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once without parameters, and errors reach the caller uncaught.
            var rs = connection.CreateQuery(Properties.Resources.DATA_UpdateKeyGroups).Execute();
        }
    }
}
