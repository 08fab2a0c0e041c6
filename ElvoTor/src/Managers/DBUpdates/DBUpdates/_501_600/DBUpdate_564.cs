/*
 * Database update 564 runs the embedded SQL script Properties.Resources.SP_CreateKeyGroup on the
 * connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(564, "Change Stored Procedure [keyGroups].[CreateKeyGroup] to handle Status field")]
    public class DBUpdate_564 : DBUpdateBase
    {
        public DBUpdate_564() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is sent once without bound parameters, and any failure leaves this method
            // uncaught.
            var rs = connection.CreateQuery(Properties.Resources.SP_CreateKeyGroup).Execute();
        }
    }
}
