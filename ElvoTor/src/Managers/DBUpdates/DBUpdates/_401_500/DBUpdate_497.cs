/*
 * Migration 497 creates [aesRandomModifiers].[GetRandomModifier], a procedure that takes no
 * parameters.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(497, "Create Stored Procedure [aesRandomModifiers].[GetRandomModifier]")]
    public class DBUpdate_497 : DBUpdateBase
    {
        public DBUpdate_497()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // With no WHERE clause, it returns every row and every column of
            // [aesRandomModifiers].[AESRandomModifiers]; an empty table yields an empty result
            // set.
            int countRows = connection.CreateQuery(@"CREATE PROCEDURE [aesRandomModifiers].[GetRandomModifier] AS SELECT * FROM [aesRandomModifiers].[AESRandomModifiers];").Execute();
        }
    }
}
