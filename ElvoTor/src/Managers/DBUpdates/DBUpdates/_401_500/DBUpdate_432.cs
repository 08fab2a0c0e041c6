/*
 * Migration step 432, described as deleting the UserConfiguration settings; it runs one stored SQL
 * script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 432, _description: "Delete the UserConfiguration settings")]
    public class DBUpdate_432 : DBUpdateBase
    {
        public DBUpdate_432()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_432 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_432).Execute();
        }
    }
}
