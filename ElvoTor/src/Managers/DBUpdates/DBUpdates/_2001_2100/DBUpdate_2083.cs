namespace ElvoTor.Managers.DBUpdates.DBUpdates._2001_2100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the procedure that step 2107 (or 2155 where 2107 is not applied) executes: it makes the
    /// procedure that gets the AES groups of a system by their F-code.
    /// </summary>
    [DBUpdateInformation(2083, "Create the stored procedure that steps 2107 and 2155 run on the AES groups")]
    public class DBUpdate_2083 : DBUpdateBase
    {
        private const string SP_CREATE_GET_GROUPS_BY_FCODE = @"CREATE PROCEDURE [aesGroups].[CreateStoredProcedure__GetGroupsByFCode] AS
    EXEC(N'CREATE PROCEDURE [aesGroups].[GetGroupsByFCode] @RIDSystem INT, @GroupFCode TINYINT AS SELECT * FROM [aesGroups].[AESGroups] WHERE [IDSystem] = @RIDSystem AND [FCode] = @GroupFCode;')";

        public DBUpdate_2083()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(SP_CREATE_GET_GROUPS_BY_FCODE).Execute();
        }
    }
}
