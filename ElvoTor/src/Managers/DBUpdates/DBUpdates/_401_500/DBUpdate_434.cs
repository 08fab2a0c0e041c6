/*
 * Migration step 434, described as changing [userConfiguration].[DeleteUserConfigurationByUser] to
 * handle IDSystem; it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 434, _description: "Change the stored procedure [userConfiguration].[DeleteUserConfigurationByUser] to handle IDSystem")]
    public class DBUpdate_434 : DBUpdateBase
    {
        public DBUpdate_434()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_434 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_434).Execute();
        }
    }
}
