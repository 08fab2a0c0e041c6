/*
 * Migration step 470, described as changing [jobs].[GetJobsBySystem] to handle IDElement; it runs
 * one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 470, _description: "Change the stored procedure [jobs].[GetJobsBySystem] to handle IDElement")]
    public class DBUpdate_470 : DBUpdateBase
    {
        public DBUpdate_470()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_470 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_470).Execute();
        }
    }
}
