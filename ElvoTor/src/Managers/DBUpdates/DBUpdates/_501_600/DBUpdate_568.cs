/*
 * Database update 568 runs the embedded SQL script Properties.Resources.SP_GetSoftware on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(568, "Create Stored Procedure [aesSoftware].[GetSoftware]")]
    public class DBUpdate_568 : DBUpdateBase
    {
        public DBUpdate_568() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no bound parameters, and nothing here catches its errors.
            var rs = connection.CreateQuery(Properties.Resources.SP_GetSoftware).Execute();
        }
    }
}
