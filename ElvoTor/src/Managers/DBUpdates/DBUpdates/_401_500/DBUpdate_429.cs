/*
 * Migration step 429, described as changing [columns].[UpdateUserColumns] to handle IDSystem; it
 * runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 429, _description: "Change stored procedure [columns].[UpdateUserColumns] to handle IDSystem field")]
    public class DBUpdate_429 : DBUpdateBase
    {
        public DBUpdate_429()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_429 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_429).Execute();
        }
    }
}
