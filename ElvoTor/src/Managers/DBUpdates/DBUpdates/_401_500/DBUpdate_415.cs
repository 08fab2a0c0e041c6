/*
 * Update 415 runs the SQLUpdate415 resource script once on the connection it is given, with no
 * parameters and no checks.
 */
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(415, "Change stored procedures [persons].[UpdatePerson] to handle IDSystem")]
    public class DBUpdate_415 : DBUpdateBase
    {
        public DBUpdate_415()
            : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is sent in one ExecuteQuery call, and any returned rows are not read
            // afterwards.
            var res = connection.CreateQuery(SQLUpdate415.res.Query).ExecuteQuery();
        }
    }
}
