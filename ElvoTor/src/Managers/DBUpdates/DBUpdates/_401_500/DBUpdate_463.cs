/*
 * Migration step 463, described as changing [jobs].[CreateJob] to handle the element type field;
 * it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 463, _description: "Change stored procedure [jobs].[CreateJob] to handle the ElemtnType field")]
    public class DBUpdate_463 : DBUpdateBase
    {
        public DBUpdate_463()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_463 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_463).Execute();
        }
    }
}
