/*
 * Migration step 452, described as creating the stored procedure [users].[SetPassword]; it runs
 * one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 452, _description: "Create stored procedure [users].[SetPassword]")]
    public class DBUpdate_452 : DBUpdateBase
    {
        public DBUpdate_452()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_452 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_452).Execute();
        }
    }
}
