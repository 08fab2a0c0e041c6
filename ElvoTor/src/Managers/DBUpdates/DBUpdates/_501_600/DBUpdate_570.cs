/*
 * Database update 570 runs the embedded SQL script Properties.Resources.SP_GetSystemKeysBySystem
 * on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(570, "Create Stored Procedure [aesSystemKeys].[GetSystemKeysBySystem]")]
    public class DBUpdate_570 : DBUpdateBase
    {
        public DBUpdate_570() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is sent once as plain text, and exceptions from CreateQuery or Execute
            // propagate uncaught.
            var rs = connection.CreateQuery(Properties.Resources.SP_GetSystemKeysBySystem).Execute();
        }
    }
}
