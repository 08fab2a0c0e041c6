/*
 * Database update 567 runs the embedded SQL script
 * Properties.Resources.DK_DeleteConfigurationColumns on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(567, "Delete Columns Configuration for the Dynamic Key Job List")]
    public class DBUpdate_567 : DBUpdateBase
    {
        public DBUpdate_567() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is executed once without parameters, and any exception reaches the caller
            // unchanged.
            var rs = connection.CreateQuery(Properties.Resources.DK_DeleteConfigurationColumns).Execute();
        }
    }
}
