/*
 * Migration step 1149 executes the text held in StoredProcedureNames.AesSystemKeys.CreateSystemKey
 * through CreateQuery on the given connection, in a single call with no parameters.
 */
using ElvoTor.Managers.Database.DBStoredProcedureNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1149, "Change Stored Procedure [aesSystemKeys].[CreateSystemKey] to support V2 Wall PDs")]
    public class DBUpdate_1149 : DBUpdateBase
    {
        public DBUpdate_1149()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // The statement comes entirely from the constant; no system or key values are passed
            // here.
            int r = connection.CreateQuery(StoredProcedureNames.AesSystemKeys.CreateSystemKey).Execute();
        }
    }
}
