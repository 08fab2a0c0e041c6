/*
 * Migration step 427, described as changing [columns].[DeleteColumnsByUser] to handle IDSystem; it
 * runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 427, _description: "Change stored procedure [columns].[DeleteColumnsByUser] to handle IDSystem field")]
    public class DBUpdate_427 : DBUpdateBase
    {
        public DBUpdate_427()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_427 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_427).Execute();
        }
    }
}
