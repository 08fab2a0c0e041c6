/*
 * Database update 553 runs the embedded SQL script Properties.Resources.SP_CreateJob on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(553, "Change stored procedure [jobs].[CreateJob] to create the ExtraData field bigger")]
    public class DBUpdate_553 : DBUpdateBase
    {
        public DBUpdate_553() : base()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once without bound parameters, its return value is not read, and
            // errors propagate uncaught.
            var rs = connection.CreateQuery(Properties.Resources.SP_CreateJob).Execute();
        }
    }
}
