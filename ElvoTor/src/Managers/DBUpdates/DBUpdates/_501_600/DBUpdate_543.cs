/*
 * Database update 543 runs the embedded SQL script
 * Properties.Resources.SP_DeleteCLIQSecInfoBySystem on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(543, "Create procedure [cliqSecInfo].[DeleteInfoBySystem]")]
    public class DBUpdate_543 : DBUpdateBase
    {
        public DBUpdate_543() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is executed once as plain text, and errors propagate out because nothing
            // here catches them.
            var rs = connection.CreateQuery(Properties.Resources.SP_DeleteCLIQSecInfoBySystem).Execute();
        }
    }
}
