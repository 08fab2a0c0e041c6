/*
 * Migration step 456, described as creating the main index of the UserConfiguration table; it runs
 * one SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 456, _description: "Create main index for the UserConfiguration Table")]
    public class DBUpdate_456 : DBUpdateBase
    {
        public DBUpdate_456()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_456 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_456).Execute();
        }
    }
}
