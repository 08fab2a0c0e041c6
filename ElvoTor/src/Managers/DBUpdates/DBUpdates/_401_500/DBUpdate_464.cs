/*
 * Migration step 464, described as changing [jobs].[GetJobsBySystem] to handle the element type
 * field; it runs one stored SQL script.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 464, _description: "Change stored procedure [jobs].[GetJobsBySystem] to handle the ElemtnType field")]
    public class DBUpdate_464 : DBUpdateBase
    {
        public DBUpdate_464()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script comes from the resource DBUpdate_464 and runs once on the given
            // connection, with no parameters bound.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_464).Execute();
        }
    }
}
