/*
 * Update 409 executes the script held in the SQLUpdate409 resource once, unparameterised, on the
 * given connection.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(409, "Create stored procedures [persons].[GetEmployeesBySystem]")]
    public class DBUpdate_409 : DBUpdateBase
    {
        public DBUpdate_409()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // ExecuteQuery carries the whole script in one call, and the result in res is not read
            // afterwards.
            var res = connection.CreateQuery(SQLUpdate409.res.Query).ExecuteQuery();
        }
    }
}
