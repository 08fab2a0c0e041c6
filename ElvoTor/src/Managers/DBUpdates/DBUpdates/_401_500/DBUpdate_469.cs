/*
 * Migration step 469, described as changing [jobs].[CreateJob] to handle IDElement; it runs one
 * stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 469, _description: "Change the stored procedure [jobs].[CreateJob] to handle IDElement")]
    public class DBUpdate_469 : DBUpdateBase
    {
        public DBUpdate_469()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_469 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_469).Execute();
        }
    }
}
