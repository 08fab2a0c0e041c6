/*
 * Migration step 449, described as dropping the stored procedure [persons].[GetEmployeesBySystem];
 * it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 449, _description: "DROP stored procedure [persons].[GetEmployeesBySystem] ")]
    public class DBUpdate_449 : DBUpdateBase
    {
        public DBUpdate_449()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_449 and runs once on the given
            // connection, with no parameters.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_449).Execute();
        }
    }
}
