/*
 * Migration step 435, described as changing [userConfiguration].[GetUserConfiguration] to handle
 * IDSystem; it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 435, _description: "Change the stored procedure [userConfiguration].[GetUserConfiguration] to handle IDSystem")]
    public class DBUpdate_435 : DBUpdateBase
    {
        public DBUpdate_435()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_435 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_435).Execute();
        }
    }
}
