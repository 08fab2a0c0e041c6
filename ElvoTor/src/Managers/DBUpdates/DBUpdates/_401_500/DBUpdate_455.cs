/*
 * Migration step 455, described as dropping the main index of the UserConfiguration table; it runs
 * one SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 455, _description: "Drop main index for the UserConfiguration Table")]
    public class DBUpdate_455 : DBUpdateBase
    {
        public DBUpdate_455()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_455 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_455).Execute();
        }
    }
}
