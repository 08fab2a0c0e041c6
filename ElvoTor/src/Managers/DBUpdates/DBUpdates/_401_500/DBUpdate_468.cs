/*
 * Migration step 468, described as creating the main index of the Jobs table; it runs one stored
 * SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 468, _description: "Create main index for the table Jobs")]
    public class DBUpdate_468 : DBUpdateBase
    {
        public DBUpdate_468()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_468 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_468).Execute();
        }
    }
}
