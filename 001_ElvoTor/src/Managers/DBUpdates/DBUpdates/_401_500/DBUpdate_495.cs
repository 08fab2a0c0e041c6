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
            // Returns the group of the system with the FCode and group number given.
            int countRows = connection.CreateQuery(@"CREATE PROCEDURE [aesGroups].[GetGroup] @RIDSystem INT, @GroupFCode TINYINT, @GroupNumber INT AS SELECT * FROM [aesGroups].[AESGroups] WHERE IDSystem = @RIDSystem AND FCode = @GroupFCode AND GR = @GroupNumber;").Execute();
        }
    }
}
