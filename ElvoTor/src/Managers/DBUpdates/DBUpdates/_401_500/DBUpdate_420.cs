/*
 * Update 420 executes the script from the SQLUpdate420 resource once against the supplied
 * connection, with no parameters bound.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(420, "Change stored procedure [users].[UpdateUser] to handle IDCKey field")]
    public class DBUpdate_420 : DBUpdateBase
    {
        public DBUpdate_420()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The entire script is sent through ExecuteQuery in one call, and its returned rows
            // are not read afterwards.
            var res = connection.CreateQuery(SQLUpdate420.res.Query).ExecuteQuery();
        }
    }
}
