/*
 * Update 2039 runs the script dbupdate_configuration_2039 once on the caller's connection and
 * performs no check of its own first.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    [DBUpdateInformation(2039, "Add GenericServerThumbprint and SystemServerThumbprint in configuration table")]
    public class DBUpdate_2039 : DBUpdateBase
    {
        public DBUpdate_2039()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // Exceptions from building or running the query are not handled here and reach the
            // caller.
            connection.CreateQuery(SqlQueries.Queries.dbupdate_configuration_2039).Execute();
        }
    }
}
