/*
 * Migration step 428, described as changing [columns].[GetColumnsByUser] to handle IDSystem; it
 * runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 428, _description: "Change stored procedure [columns].[GetColumnsByUser] to handle IDSystem field")]
    public class DBUpdate_428 : DBUpdateBase
    {
        public DBUpdate_428()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_428 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_428).Execute();
        }
    }
}
