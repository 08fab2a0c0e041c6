/*
 * Migration step 437, described as deleting the stored procedure
 * [userConfiguration].[DeleteUserConfigurationBySystem]; it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 437, _description: "Delete the stored procedure [userConfiguration].[DeleteUserConfigurationBySystem]")]
    public class DBUpdate_437 : DBUpdateBase
    {
        public DBUpdate_437()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_437 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_437).Execute();
        }
    }
}
