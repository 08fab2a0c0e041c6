/*
 * Update 2027 runs the script dbupdate_controllers_2027 once on the caller's connection, without
 * checking first whether the change is already in place.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2027, "Add new field UseCustomIP to the Controller")]
    public class DBUpdate_2027 : DBUpdateBase
    {
        public DBUpdate_2027()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SqlQueries.Queries.dbupdate_controllers_2027).Execute();
        }
    }
}
