/*
 * Migration step 430, described as creating the stored procedure
 * [columns].[DeleteUserColumnsBySystem]; it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 430, _description: "Create stored procedure [columns].[DeleteUserColumnsBySystem]")]
    public class DBUpdate_430 : DBUpdateBase
    {
        public DBUpdate_430()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_430 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_430).Execute();
        }
    }
}
