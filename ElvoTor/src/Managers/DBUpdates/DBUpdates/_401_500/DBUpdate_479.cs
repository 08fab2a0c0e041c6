/*
 * Migration step 479, described as changing [electronicKeys].[CreateElectornicKey] to handle the
 * LastDSTUpdate field; it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 479, _description: "Change stored procedure [electronicKeys].[CreateElectornicKey] to handle LastDSTUpdate field")]
    public class DBUpdate_479 : DBUpdateBase
    {
        public DBUpdate_479()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_479 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_479).Execute();
        }
    }
}
