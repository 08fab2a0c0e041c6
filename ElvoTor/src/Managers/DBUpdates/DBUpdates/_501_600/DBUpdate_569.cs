/*
 * Database update 569 runs the embedded SQL script Properties.Resources.SP_GetSystem on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(569, "Create Stored Procedure [aesSystems].[GetSystem]")]
    public class DBUpdate_569 : DBUpdateBase
    {
        public DBUpdate_569() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script executes once without parameters, and its return value is not inspected.
            var rs = connection.CreateQuery(Properties.Resources.SP_GetSystem).Execute();
        }
    }
}
