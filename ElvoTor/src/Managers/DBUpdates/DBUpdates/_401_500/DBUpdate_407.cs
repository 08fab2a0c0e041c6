/*
 * Update 407 applies the SQLUpdate407 resource script in one unparameterised call on the
 * connection it receives.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(407, "Change stored procedures [persons].[CreatePerson] to handle IDSystem and ID fields")]
    public class DBUpdate_407 : DBUpdateBase
    {
        public DBUpdate_407()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The entire script is sent through ExecuteQuery in one call, and the rows it returns
            // are not inspected by this method.
            var res = connection.CreateQuery(SQLUpdate407.res.Query).ExecuteQuery();
        }
    }
}
