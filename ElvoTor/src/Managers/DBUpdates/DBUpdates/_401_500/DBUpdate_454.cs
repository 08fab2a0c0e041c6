/*
 * Migration step 454, described as creating the stored procedure [users].[GetPassword]; it runs
 * one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 454, _description: "Create Stored Procedure [users].[GetPassword]")]
    public class DBUpdate_454 : DBUpdateBase
    {
        public DBUpdate_454()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_454 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_454).Execute();
        }
    }
}
