/*
 * Migration step 461, described as changing [configuration].[UpdateConfiguration] to handle the
 * UseJobListForDynamicKeys field; it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 461, _description: "Change the stored procedure [configuration].[UpdateConfiguration] to handle the UseJobListForDynamicKeys field")]
    public class DBUpdate_461 : DBUpdateBase
    {
        public DBUpdate_461()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_461 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_461).Execute();
        }
    }
}
