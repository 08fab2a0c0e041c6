/*
 * Migration step 465, described as dropping the main index of the Jobs table; it runs one stored
 * SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 465, _description: "Drop main index for the table Jobs")]
    public class DBUpdate_465 : DBUpdateBase
    {
        public DBUpdate_465()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_465 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_465).Execute();
        }
    }
}
