/*
 * Migration step 426, described as changing [columns].[CreateUserColumns] to handle IDSystem; it
 * runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 426, _description: "Change stored procedure [columns].[CreateUserColumns] to handle IDSystem field")]
    public class DBUpdate_426 : DBUpdateBase
    {
        public DBUpdate_426()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_426 and runs once on the connection
            // passed in, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_426).Execute();
        }
    }
}
