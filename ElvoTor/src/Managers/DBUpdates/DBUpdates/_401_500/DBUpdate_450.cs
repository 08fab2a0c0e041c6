/*
 * Migration step 450, described as dropping the stored procedure [persons].[GetVisitorsBySystem];
 * it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 450, _description: "DROP stored procedure [persons].[GetVisitorsBySystem] ")]
    public class DBUpdate_450 : DBUpdateBase
    {
        public DBUpdate_450()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_450 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_450).Execute();
        }
    }
}
