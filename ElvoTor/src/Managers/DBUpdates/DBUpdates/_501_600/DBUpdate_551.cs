/*
 * Database update 551 runs the embedded SQL script Properties.Resources.ALT_Jobs_DeleteExtraData
 * on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(551, "Delete the field ExtraData from the Jobs table")]
    public class DBUpdate_551 : DBUpdateBase
    {
        public DBUpdate_551() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once without parameters, and any exception propagates out of
            // Execute.
            var rs = connection.CreateQuery(Properties.Resources.ALT_Jobs_DeleteExtraData).Execute();
        }
    }
}
