/*
 * Migration step 460, described as adding a UseJobListForDynamicKeys field to the Configuration
 * table; it runs one SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 460, _description: "Add field UseJobListForDynamicKeys to Configuration Table")]
    public class DBUpdate_460 : DBUpdateBase
    {
        public DBUpdate_460()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_460 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_460).Execute();
        }
    }
}
