/*
 * Database update 573 runs the embedded SQL script
 * Properties.Resources.SP_GetRandomModifiersBySystem on the connection it receives.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
    [DBUpdateInformation(573, "Create Stored Procedure [aesRandomModifiers].[GetRandomModifiersBySystem]")]
    public class DBUpdate_573 : DBUpdateBase
    {
        public DBUpdate_573() : base()
        {

        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The script is executed once with no parameters, and any exception propagates out of
            // this method.
            var rs = connection.CreateQuery(Properties.Resources.SP_GetRandomModifiersBySystem).Execute();
        }
    }
}
