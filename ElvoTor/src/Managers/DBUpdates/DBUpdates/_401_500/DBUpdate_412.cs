/*
 * Update 412 executes the script from the SQLUpdate412 resource once on the supplied connection,
 * unparameterised.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(412, "Create stored procedures [persons].[GetVisitorsBySystem]")]
    public class DBUpdate_412 : DBUpdateBase
    {
        public DBUpdate_412()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is sent through ExecuteQuery in a single batch, and the returned row set
            // is not read.
            var res = connection.CreateQuery(SQLUpdate412.res.Query).ExecuteQuery();
        }
    }
}
