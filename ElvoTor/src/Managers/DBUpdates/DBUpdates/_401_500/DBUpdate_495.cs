/*
 * Migration 495 creates [aesGroups].[GetGroup], a procedure that takes no parameters.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(495, "Create Stored Procedure [aesGroups].[GetGroup]")]
    public class DBUpdate_495 : DBUpdateBase
    {
        public DBUpdate_495()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            // With no WHERE clause, it returns every row and every column of
            // [aesGroups].[AESGroups]; an empty table yields an empty result set.
            int countRows = connection.CreateQuery(@"CREATE PROCEDURE [aesGroups].[GetGroup] AS SELECT * FROM [aesGroups].[AESGroups];").Execute();
        }
    }
}
