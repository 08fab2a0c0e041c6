/*
 * Database update 552 runs the embedded SQL script Properties.Resources.ALT_Jobs_ExtraData on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(552, "Add the field ExtraData to the Jobs table")]
    public class DBUpdate_552 : DBUpdateBase
    {
        public DBUpdate_552() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is sent once with no parameters, and nothing here catches a failure.
            var rs = connection.CreateQuery(Properties.Resources.ALT_Jobs_ExtraData).Execute();
        }
    }
}
