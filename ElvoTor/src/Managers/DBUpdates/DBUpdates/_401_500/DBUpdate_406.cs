/*
 * Update 406 runs the script stored in the SQLUpdate406 resource once on the given connection,
 * without parameters.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(406, "Create stored procedures [persons].[DeletePersonsBySystem]")]
    public class DBUpdate_406 : DBUpdateBase
    {
        public DBUpdate_406()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs through ExecuteQuery as a single batch, and the returned row set is
            // not read here.
            var res = connection.CreateQuery(SQLUpdate406.res.Query).ExecuteQuery();
        }
    }
}
