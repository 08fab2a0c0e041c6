/*
 * Database update 571 runs the embedded SQL script Properties.Resources.SP_GetGroupsBySystem on
 * the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(571, "Create Stored Procedure [aesGroups].[GetGroupsBySystem]")]
    public class DBUpdate_571 : DBUpdateBase
    {
        public DBUpdate_571() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script runs once with no parameters, its return value is ignored, and failures
            // reach the caller.
            var rs = connection.CreateQuery(Properties.Resources.SP_GetGroupsBySystem).Execute();
        }
    }
}
