/*
 * Update 414 sends the script in the SQLUpdate414 resource to the database once, unparameterised.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(414, "Delete stored procedures [persons].[GetPersons]")]
    public class DBUpdate_414 : DBUpdateBase
    {
        public DBUpdate_414()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // ExecuteQuery runs the script as one batch, and the result held in res is not read.
            var res = connection.CreateQuery(SQLUpdate414.res.Query).ExecuteQuery();
        }
    }
}
