/*
 * Migration step 433, described as changing [userConfiguration].[CreateUserConfiguration] to
 * handle IDSystem; it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 433, _description: "Change the stored procedure [userConfiguration].[CreateUserConfiguration] to handle IDSystem")]
    public class DBUpdate_433 : DBUpdateBase
    {
        public DBUpdate_433()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_433 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_433).Execute();
        }
    }
}
