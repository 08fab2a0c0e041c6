/*
 * Migration step 451, described as adding a Password field to the users table; it runs one stored
 * SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 451, _description: "Add the field Password for the users table")]
    public class DBUpdate_451 : DBUpdateBase
    {
        public DBUpdate_451()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_451 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_451).Execute();
        }
    }
}
